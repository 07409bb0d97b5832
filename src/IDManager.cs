/*
 * Handles the account panel's real-name and password buttons, choosing a panel or an alert from
 * the user data held by DataManager.
 */
using UnityEngine;

public class IDManager : MonoBehaviour {
    public GameObject btn_RealName;
    public GameObject btn_PassWord;
    public GameObject logo;
    static IDManager _instance;
    public static IDManager Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        if (_instance == null)
            _instance = this;
    }
	// Use this for initialization
	void Start () {
        if (btn_RealName != null)
        {
            UIEventListener.Get(btn_RealName).onClick = CallBack_btn_RealName;
        }
        if (btn_PassWord != null)
        {
            UIEventListener.Get(btn_PassWord).onClick = CallBack_btn_PassWord;
        }
        // The verified logo is only switched on here, once at start.
        if (DataManager.Instance.UserData.realname == 1)
        {
            logo.SetActive(true);
        }
        if (System.Convert.ToInt32(Global.VersionContral) < Global.ServerContral)
        {
        }
	}
    /// <summary>
    /// 实名认证
    /// </summary>
    void CallBack_btn_RealName(GameObject bt)
    {
        // A realname of 1 counts as verified; any other value opens the verification panel.
        if (DataManager.Instance.UserData.realname != 1)
        {
            UIManage.Instance.ShowPanel("Prefabs/UI/RealName/RealName");
        }
        else
        {
            UIManage.Instance.ShowAlert("", "您已经成功认证过了，不需要再认证啦！",true,"确定", null);
        }

    }
    /// <summary>
    /// 修改密码
    /// </summary>
    void CallBack_btn_PassWord(GameObject bt)
    {
        // There are three routes. A tourist value of 1 opens ChangePassword. Otherwise a bound
        // phone opens SetPassword, and an empty number shows an alert asking to bind a phone
        // first. The check compares against the empty string, so a null number also reaches
        // SetPassword.
        if (DataManager.Instance.UserData.tourist == 1)
        {
            UIManage.Instance.ShowPanel("Prefabs/UI/ChangePassword/ChangePassword");
        }
        else
        {
            if (DataManager.Instance.UserData.dtp_user_tel == string.Empty)
            {
                UIManage.Instance.ShowAlert("提示", "您是试玩账号，若需要修改密码，请先绑定手机",true,"确定", null);
            }
            else
            {
                UIManage.Instance.ShowPanel("Prefabs/UI/ChangePassword/SetPassword");
            }
        }
        
    }
}
