/*
 * Password-setting panel. It takes a new password twice, compares their MD5 strings, and over the
 * login-server socket sends the MD5 of the stored UserData.password together with the new MD5.
 * Start closes the socket and registers OnChangeResult. On success the plain new password replaces
 * UserData.password and the saved "password" pref, and a tourist value of 10 becomes 1.
 */
using UnityEngine;
using System;
using sysUtility;

public class SetPassword : MonoBehaviour
{
    //按钮
    public GameObject btncancel;
    public GameObject btnok;
    //文本框
    public UIInput iptNewpassword;
    public UIInput iptOkpassword;


    // Use this for initialization
    void Start()
    {
        //按钮事件
        if (btncancel != null) { UIEventListener.Get(btncancel).onClick = BtnCancel; }
        if (btnok != null) { UIEventListener.Get(btnok).onClick = BtnOk; }
        // The socket is closed when the panel opens and reconnected in BtnOk just before sending.
        SocketManage.Instance.CloseSoket();
        EventDispatcher.addEventModifyPwdResult(OnChangeResult);
    }

    // a closed panel stops answering the password result (it was never removed: a later change showed its alert twice)
    void OnDestroy()
    {
        EventDispatcher.removeEventModifyPwdResult(OnChangeResult);
    }


    //修改密码
    void BtnOk(GameObject go)
    {
        //判断文本框是否为空
        if (iptNewpassword.value == string.Empty || iptNewpassword == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入新密码", true, "确定", null);
            return;
        }
        // Comparing the two hashes gives the same answer as comparing the plain texts.
        string mdnewpassword = MD5Tool.Encrypt(iptNewpassword.value).ToString();

        if (iptOkpassword.value == string.Empty || iptOkpassword == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入确认密码", true, "确定", null);
            return;
        }
        string mdokpassword = MD5Tool.Encrypt(iptOkpassword.value).ToString();

        if (mdnewpassword != mdokpassword)
        {
            UIManage.Instance.ShowAlert("错误", "新密码两次输入不同", true, "确定", null);
            return;
        }
        SocketManage.Instance.ConnectLoginServer();
        // The old password is hashed here from the plain UserData.password, so that field must
        // hold the unhashed text.
        SendUtilsPlatform.SendUpdatePwd(MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString(), mdokpassword);
    }

    //取消
    void BtnCancel(GameObject go)
    {
        UIManage.Instance.HidePanel(this.gameObject);

    }

    //事件
    public void OnChangeResult(CMD_GP_ModifyLogonPwdResult result)
    {
        if (Convert.ToBoolean(result.cbOperateSuccess))
        {
            if (DataManager.Instance.UserData.tourist == 10)
            {
                DataManager.Instance.UserData.tourist = 1;
            }
            // Reads the input field again when the result arrives, so the panel must still exist
            // and the text is whatever it holds at that moment.
            DataManager.Instance.UserData.password = iptOkpassword.value;
            PlayerPrefs.SetString("password", iptOkpassword.value);
            UIManage.Instance.ShowAlert(string.Empty, "修改成功!", true, "确定", null);
            UIManage.Instance.HidePanel(this.gameObject);
        }
        else
        {
            // A failed result converts to false only when cbOperateSuccess is 0, so the number
            // shown here is 0.
            UIManage.Instance.ShowAlert(string.Empty, "修改失败！错误码：" + Convert.ToInt32(result.cbOperateSuccess).ToString(), true, "确定", null);
        }
    }
}
