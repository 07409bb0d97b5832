/*
 * One quick-chat entry. SetInfo stores an index into GameChatPanelManager.easychat and shows that
 * text, and a click sends the index in braces, for example "{2}", which is the form
 * ChatBubbleManager turns back into preset text and sound.
 */
using UnityEngine;

using GamePlatform.Entities.Enums;
public class ChatItemManager : MonoBehaviour
{

    public int chattype;
    private string Content;
    public UILabel lable;
    #region Mono

    // Use this for initialization
    void Start()
    {
        if (this.gameObject!=null)
        {
            UIEventListener.Get(this.gameObject).onClick = Callback;
        }
    }

    #endregion
    public void SetInfo(int type)
    {
        this.chattype = type;
        this.Content = GameChatPanelManager.easychat[chattype];
        this.lable.text =Content;
    }

    #region Function
    void Callback(GameObject go)
    {
        GameChatPanelManager.Instance.SendGameChat("{"+this.chattype.ToString()+"}");
	}
    #endregion
}
