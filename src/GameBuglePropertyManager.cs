/*
 * A panel for sending a bugle message, either typed into input or picked from up to four preset
 * labels. The first instance to run Awake becomes Instance, which items call back into. Every send
 * path ends in SendGameChat, which hands the text to SendUtilsPlatform.SendBugleProperty only
 * while the socket is connected and then destroys the panel found by the name
 * GameBuglePropertyPanel(Clone), whether or not anything was sent. Clicking the panel's own object
 * also closes it.
 */
using GamePlatform.Entities.Enums;
using System.Collections.Generic;
using UnityEngine;
public class GameBuglePropertyManager : MonoBehaviour
{
    public GameObject btn_Send;
    public GameObject grid;
    public static string[] easychat;
    private string Content = string.Empty;
    private GameObject mUIRoot;
    /// <summary>
    /// Found by name on first use and cached; the lookup runs again while it returns null.
    /// </summary>
    public GameObject UIRoot
    {
        get
        {
            if (mUIRoot == null)
            {
                mUIRoot = GameObject.Find("UI Root");
            }
            return mUIRoot;
        }
    }
    private static Dictionary<string, int> ck;
    private static GameBuglePropertyManager _instance = null; //定义内部静态变量
    public GameObject Content1;
    public GameObject Content2;
    public GameObject Content3;
    public GameObject Content4;
    public UIInput input;
    //更改只读属性
    public static GameBuglePropertyManager Instance
    {
        get
        {
            return _instance;
        }
    }

    string ServerContent
    {
        get { return input.value; }
    }

    //在Awack()方法里实现赋值与初始化！
    void Awake()
    {
        // Later instances leave Instance pointing at the first one.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (btn_Send != null)
        {
            UIEventListener.Get(btn_Send).onClick = SendCallBack;
        }

        if (this.gameObject != null)
        {
            UIEventListener.Get(this.gameObject).onClick = SelfCallback;
        }

        if (Content1 != null)
        {
            UIEventListener.Get(Content1).onClick = ContentEvent;
        }

        if (Content2 != null)
        {
            UIEventListener.Get(Content2).onClick = ContentEvent;
        }

        if (Content3 != null)
        {
            UIEventListener.Get(Content3).onClick = ContentEvent;
        }

        if (Content4 != null)
        {
            UIEventListener.Get(Content4).onClick = ContentEvent;
        }

        // Every branch applies the same halving of x and y scale with z set to 0, so all that
        // matters is whether any of the four managers exists.
        if (GameMELRATORManager.Instance != null)
        {
            transform.localScale = new Vector3(transform.localScale.x * 0.5f, transform.localScale.y * 0.5f, 0);
        }
        else if (GameSBGManager.Instance != null)
        {
            transform.localScale = new Vector3(transform.localScale.x * 0.5f, transform.localScale.y * 0.5f, 0);
        }
        else if (GameMatchManager.Instance != null)
        {
            transform.localScale = new Vector3(transform.localScale.x * 0.5f, transform.localScale.y * 0.5f, 0);
        }
        else if (GameMultiManager.Instance != null)
        {
            transform.localScale = new Vector3(transform.localScale.x * 0.5f, transform.localScale.y * 0.5f, 0);
        }
    }
    #region Mono
    void Update()
    {

    }
    #endregion

    #region Function
    void SendCallBack(GameObject go)
    {

        // Null or empty input sends nothing and leaves the panel open.
        if (string.IsNullOrEmpty(ServerContent))
        {
            return;
        }
        Content.Replace("\n", " ");
        SendGameChat(ServerContent);
    }

    void SelfCallback(GameObject go)
    {
        HideSelf();
    }

    public void SendGameChat(string content)
    {
        // When disconnected nothing is sent, but the panel still closes.
        if (SocketManage.Instance.GetConnected())
            SendUtilsPlatform.SendBugleProperty(content);
        HideSelf();
    }

    public void HideSelf()
    {
        // Finds only the instance named with the (Clone) suffix that Instantiate adds, and
        // destroys the first match.
        if (GameObject.Find("GameBuglePropertyPanel(Clone)") != null)
            NGUITools.Destroy(GameObject.Find("GameBuglePropertyPanel(Clone)"));
    }

    void ContentEvent(GameObject btn)
    {
        // Reads the clicked GameObject's name through its UILabel. A name other than Content1 to
        // Content4 leaves Content as it was (empty at first), and that value is still sent.
        string str = btn.GetComponent<UILabel>().name;
        switch (str)
        {
            case "Content1":
                Content = btn.GetComponent<UILabel>().text;
                break;
            case "Content2":
                Content = btn.GetComponent<UILabel>().text;
                break;
            case "Content3":
                Content = btn.GetComponent<UILabel>().text;
                break;
            case "Content4":
                Content = btn.GetComponent<UILabel>().text;
                break;
            default:
                break;

        }
        SendGameChat(Content);
    }
    #endregion
}
