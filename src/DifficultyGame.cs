/*
 * Shows the stored difficulty by using it as the localization key.
 */
using UnityEngine;

public class DifficultyGame : MonoBehaviour {
    
	public UILabel label;

	void Awake () {
		GetComponent<UILocalize>().key=PlayerPrefs.GetString("dificulty");
	}
	
	void Start () {

	}
    void Update()
    {
       
	}
}
