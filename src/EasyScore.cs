/*
 * Shows the best score saved for easy difficulty in this object's label.
 */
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
        label.text = string.Format("{0}", PlayerPrefs.GetInt("EASYbestScore"));


    }
    void Update()
    {

    }
}
