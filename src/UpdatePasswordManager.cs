/*
 * Change-password panel that requires old, new and confirm inputs and MD5-hashes each one. Once
 * the new and confirm hashes match, it sends the old and confirm hashes over the login-server
 * socket. Start registers OnChangeResult and closes the socket, and OnDestroy unregisters the
 * handler. On success the plain confirm text kept in password replaces UserData.password and the
 * "password" pref, and the Mask(Clone) object is destroyed.
 */
using UnityEngine;
using System;
using sysUtility;

public class UpdatePasswordManager : MonoBehaviour
{

    //按钮
    public GameObject btncancel;
    public GameObject btnok;
    //文本框
    public UIInput iptOldpassword;
    public UIInput iptNewpassword;
    public UIInput iptOkpassword;

    string password;
    string oldps;
    string newps;
    string okps;



    void Start()
    {
        if (btncancel != null) { UIEventListener.Get(btncancel).onClick = BtnCancel; }
        if (btnok != null) { UIEventListener.Get(btnok).onClick = BtnOk; }
        EventDispatcher.addEventModifyPwdResult(OnChangeResult);
        SocketManage.Instance.CloseSoket();
    }

    // a closed panel stops answering the password result (it was never removed: a later change showed its alert twice)
    void OnDestroy()
    {
        EventDispatcher.removeEventModifyPwdResult(OnChangeResult);
    }


    //修改密码
    void BtnOk(GameObject go)
    {
        Log.Debug("OK");

        // A missing input reference ends the click silently, before any alert is shown.
        if (iptOldpassword == null)
        {
            return;
        }

        if (iptNewpassword == null)
        {
            return;
        }

        if (iptOkpassword == null)
        {
            return;
        }

        //判断文本框是否为空
        //判断3个空
        if (iptOldpassword.value == string.Empty || iptOldpassword == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入旧密码", true, "确定", null);
            return;
        }
        oldps = MD5Tool.Encrypt(iptOldpassword.value).ToString();

        if (iptNewpassword.value == string.Empty || iptNewpassword == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入新密码", true, "确定", null);
            return;
        }
        newps = MD5Tool.Encrypt(iptNewpassword.value).ToString();

        if (iptOkpassword.value == string.Empty || iptOkpassword == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入确认密码", true, "确定", null);
            return;
        }
        // The plain confirm text is kept in a field because OnChangeResult runs later and stores
        // it.
        password = iptOkpassword.value;
        okps = MD5Tool.Encrypt(iptOkpassword.value).ToString();

        if (newps != okps)
        {
            UIManage.Instance.ShowAlert("错误", "两次密码不一致！", true, "确定", null);
            return;
        }
        SocketManage.Instance.ConnectLoginServer();
        // The old password is sent as the hash of what was typed, not of the stored
        // UserData.password.
        SendUtilsPlatform.SendUpdatePwd(oldps, okps);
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
            // GameObject.Find returns only an active object named Mask(Clone).
            NGUITools.Destroy(GameObject.Find("Mask(Clone)"));
            UIManage.Instance.ShowAlert("正确", "修改成功!", true, "确定", null);
            DataManager.Instance.UserData.password = password;
            PlayerPrefs.SetString("password", password);
            Debug.Log("修改成功！");
        }
        else
        {
            // A failed result converts to false only when cbOperateSuccess is 0, so the number
            // shown is 0.
            UIManage.Instance.ShowAlert(string.Empty, "修改失败！错误码：" + Convert.ToInt32(result.cbOperateSuccess).ToString(), true, "确定", null);
        }
    }
}
