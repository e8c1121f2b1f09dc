// A plain stand-in for the NGUI widgets that the scripts use: a label, a popup list and the
// localisation of a label. No localisation table ships, so a key stands for its own text.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIPopupList : MonoBehaviour
{
    public string value;
}

public class UILocalize : MonoBehaviour
{
    public string key;

    private void Start()
    {
        GetComponent<UILabel>().text = key;
    }
}
