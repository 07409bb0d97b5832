using UnityEngine;

/// <summary>
/// Counter label. label is only set in Start, so SetLable before Start fails unless label was set
/// in the inspector.
/// </summary>
public class CangNum : MonoBehaviour
{

    public UILabel label;
    // Use this for initialization   
    void Start()
    {
        label = transform.FindChild("Label").gameObject.GetComponent<UILabel>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetLable(int num)
    {
        label.text = num.ToString();
    }
    
}
