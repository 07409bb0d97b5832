// Stand-in for NGUI's UIInput (Unity UI plug-in): a text field. It holds the typed value, the input type
// and whether it has the keyboard focus.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType
    {
        Standard,
        AutoCorrect,
        Password,
    }

    public string value = "";
    public InputType inputType = InputType.Standard;
    public bool isSelected;
}
