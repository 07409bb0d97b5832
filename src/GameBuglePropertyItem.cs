/*
 * One preset entry in the bugle panel. SetInfo shows GameBuglePropertyManager.easychat[type],
 * which must be filled first, and a click sends the bare index, for example "2", through the
 * manager, which then closes the panel.
 */
using UnityEngine;

using GamePlatform.Entities.Enums;
public class GameBuglePropertyItem : MonoBehaviour
{

    public int chattype;
    private string Content;
    public UILabel lable;
    #region Mono

    // Use this for initialization
    void Start()
    {
        if (this.gameObject != null)
        {
            UIEventListener.Get(this.gameObject).onClick = Callback;
        }

        if (GameSBGManager.Instance != null)
        {
            // Halves x and y and sets the z scale to 0 when a GameSBGManager instance exists.
            transform.localScale = new Vector3(transform.localScale.x * 0.5f, transform.localScale.y * 0.5f, 0);
        }
    }

    #endregion
    public void SetInfo(int type)
    {
        this.chattype = type;
        this.Content = GameBuglePropertyManager.easychat[chattype];
        this.lable.text = Content;
    }


    #region Function
    void Callback(GameObject go)
    {
        GameBuglePropertyManager.Instance.SendGameChat(this.chattype.ToString());
    }
    #endregion
}
