using UnityEngine;

public class EasyScore : MonoBehaviour
{
    public UILabel label;

    void Awake()
    {    
        label = GetComponent<UILabel>();

    }

    void Start()
    {
        // GameControl writes this key as dificulty + "bestScore". GetInt gives 0 until a best
        // score exists.
        int EASYint = PlayerPrefs.GetInt("EASYbestScore");
        string EASYstring = string.Format("{0}", EASYint);
        label.text = EASYstring;


    }
    void Update()
    {

    }
}
