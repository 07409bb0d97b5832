// Stand-in for NGUI's UIAtlas (Unity UI plug-in): the sprite sheet a UISprite draws from, kept on a prefab.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
