// Stand-in for NGUI's UITexture (Unity UI plug-in): a widget drawing one texture.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
