// Stand-in for NGUI's UIToggle (Unity UI plug-in): a check box. A click flips its value.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public bool value;

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
