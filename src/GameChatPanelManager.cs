/*
 * Runs the in-game chat panel. It picks a list of quick-chat phrases by the user's gender, builds
 * one list item per phrase under a grid, and sends typed text or a chosen phrase through
 * SendUtilsPlatform. Awake must run before Start so that easychat is filled before the items are
 * built. The panel then starts hidden, and it hides again after each send or after a click on its
 * own background.
 */
using UnityEngine;

public class GameChatPanelManager : MonoBehaviour {

    //单例
    private static GameChatPanelManager _instance;

    public static GameChatPanelManager Instance {
        get {
            return _instance;
        }
    }
    
    public GameObject btn_Send;
    public UIInput input;

    public GameObject grid;

    /// <summary>
    /// Set in Awake to one of the two lists below, which differ only in their last phrase. Start
    /// creates one item for each entry.
    /// </summary>
    public static string[] easychat = null;
    private static readonly string[] easychat_male = {
                                                  "你这是要逆天的节奏啊！",
                                                  "我打错牌了，整个一悲剧啊！",
                                                  "我了个去的，我的牌太奇葩了！",
                                                  "我得意的笑，我得意的笑！",
                                                  "我一秒钟几十万上下的，你快点！",
                                                  "美女，我们交换电话吧！"
                                              };

    private static readonly string[] easychat_female = {
                                                  "你这是要逆天的节奏啊！",
                                                  "我打错牌了，整个一悲剧啊！",
                                                  "我了个去的，我的牌太奇葩了！",
                                                  "我得意的笑，我得意的笑！",
                                                  "我一秒钟几十万上下的，你快点！",
                                                  "土豪，我们做个朋友吧！"
                                              };

    private string Content {
        get {
            return input.value;
        }
    }

   
    private void Awake() {
        if (_instance == null)
            _instance = this;

        // A gender of 0 selects the male list; any other value selects the female list.
        if (DataManager.Instance.UserData.gender == 0) {
            easychat = easychat_male;
        }
        else {
            easychat = easychat_female;
        }
    }

	// Use this for initialization
	void Start () {
        if (btn_Send != null)
            UIEventListener.Get(btn_Send).onClick = SendCallBack;

        if (gameObject != null)
            UIEventListener.Get(gameObject).onClick = SelfCallback;


        for (int i = 0; i < easychat.Length; i++) {
            GameObject go = Resources.Load("Prefabs/UI/GameChat/ChatItem") as GameObject;
            go = NGUITools.AddChild(grid, go);

            // Each item receives its position in easychat, so the item order matches the phrase
            // order.
            go.GetComponent<ChatItemManager>().SetInfo(i);
        }

        grid.GetComponent<UIGrid>().repositionNow = true;
        grid.GetComponent<UIGrid>().Reposition();

        // The panel is built while it is active, then hidden until something activates it.
        gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void SendCallBack(GameObject go) {
        if (string.IsNullOrEmpty(Content))
            return;
        // The text without newlines is written back into the input because Content reads
        // input.value, so "a\nb" is sent as "a b". The field is cleared once the send call
        // returns.
        input.value = Content.Replace("\n", " ");
        SendGameChat(Content);
        input.value = string.Empty;
    }

    private void SelfCallback(GameObject go) {
        HideSelf();
    }

    public void SendGameChat(string content) {
        HideSelf();
        SendUtilsPlatform.SendGameChat(content);
    }
    public void HideSelf() {
        gameObject.SetActive(false);
    }
}
