using UnityEngine;

public class Difficulty : MonoBehaviour {
	public UIPopupList list;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Runs every frame, so the stored choice follows the list at once. Any other list value
        // leaves the previous setting. The "dificulty" key must match the readers.
        if (list.value == "EASY")
        {
            PlayerPrefs.SetString("dificulty", "EASY");
        }
		if (list.value == "NORMAL")
        {
            PlayerPrefs.SetString("dificulty", "NORMAL");
        }
		if (list.value == "HARD")
        {
            PlayerPrefs.SetString("dificulty", "HARD");
        }
       
	}
}
