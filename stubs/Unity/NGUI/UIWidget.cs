// Stand-in for NGUI's UIWidget (Unity UI plug-in): base of every drawn widget. It holds size, colour and
// depth; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = new Color(1f, 1f, 1f, 1f);
    public int depth;
}
