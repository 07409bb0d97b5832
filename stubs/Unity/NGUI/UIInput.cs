// Stand-in for NGUI's UIInput (Unity UI plug-in): a text field. It holds the typed value, the input type,
// whether it has the keyboard focus, and the label that shows the value.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType
    {
        Standard,
        AutoCorrect,
        Password,
    }

    // The label showing the value, as NGUI keeps it up to date.
    public UILabel label;
    string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            if (label != null)
            {
                label.text = mValue;
            }
        }
    }

    public InputType inputType = InputType.Standard;
    public bool isSelected;
}
