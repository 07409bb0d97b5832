/*
 * Update prompt: SetUrl stores the download address. The update button opens that address and
 * quits the app, or shows an alert when no address was set. Skipping hides the panel and goes on
 * to the login check. Instance is the first copy to wake.
 */
using UnityEngine;

public class UpdateVersion1 : MonoBehaviour {

    public GameObject UpdateNow;
    public GameObject DontUpdate;

    string addrUrl = string.Empty;
    private static UpdateVersion1 _instance;
    public static UpdateVersion1 Instance
    {
        get { return _instance; }
    }
    void Awake()
    {
        if (_instance == null)
            _instance = this;

    }

	void Start () {
	    if (UpdateNow != null) { UIEventListener.Get(UpdateNow).onClick = CallBackUpdate; } ;
        if (DontUpdate != null) { UIEventListener.Get(DontUpdate).onClick = CallBackDontUpdate; } ;
	}

    public void SetUrl(string url)
    {
        addrUrl = url;
    }

    void CallBackUpdate(GameObject bt)
    {
        // If SetUrl is never called, addrUrl stays string.Empty and only the alert is shown.
        if (addrUrl != string.Empty)
        {
            Application.OpenURL(addrUrl);
            Application.Quit();
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "数据提取出错，请重启游戏", true, "确定", null);
        }
        
    }
    void CallBackDontUpdate(GameObject bt) {
        UIManage.Instance.HidePanel(this.gameObject);
        LoginManager.Instance.CheckLogin();
    }

}
