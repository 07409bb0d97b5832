// Stand-in for NGUI's UISprite (Unity UI plug-in): a widget showing one sprite of an atlas, by name.
public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = "";
}
