// Stand-in for NGUI's UILabel (Unity UI plug-in): a text widget that holds its text and font settings.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public Font trueTypeFont;
}
