// Stand-in for NGUI's UI2DSprite (Unity UI plug-in): a widget drawing a Unity 2D sprite.
public class UI2DSprite : UIWidget
{
}
