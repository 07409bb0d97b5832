using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class RealName : MonoBehaviour
{
    public GameObject btn_Exit;
    public GameObject btn_Ok;
    public UIInput input_ID;
    public UIInput input_name;
    private string IDCard;
    private string Name;

    void Start()
    {
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = OnBtnCloseClick;
        }
        if (btn_Ok != null)
        {
            UIEventListener.Get(btn_Ok).onClick = OnBtnOkClick;
        }
    }

    void OnBtnOkClick(GameObject button)
    {
        if (input_ID.value == string.Empty || input_ID == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入身份证", true, "确定", null);
            return;
        }
        IDCard = input_ID.value;

        if (input_name.value == string.Empty || input_name == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入名字", true, "确定", null);
            return;
        }
        Name = input_name.value;

        try
        {
            string url = Define.Web_server + "/webservice/changeinfo.aspx";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // A form in the body, which encodes the values itself: the password and the ID card
            // stay out of the URL.
            dictionary.Add("name", Name);
            dictionary.Add("id", IDCard);
            dictionary.Add("accounts", DataManager.Instance.UserData.username);
            dictionary.Add("pwd", DataManager.Instance.UserData.dtp_user_pass);
            Debug.Log(DataManager.Instance.UserData.userID);
            EventDispatcher.addHttpFinishEventHandler(HttpSendFinish);
            HttpManage.Instance.Post(url, dictionary);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    void OnBtnCloseClick(GameObject button)
    {
        UIManage.Instance.HidePanel(gameObject);
    }

    void HttpSendFinish(string content)
    {
        Log.Debug(content);
        JsonData jsonData = JsonMapper.ToObject(content);
        if ((int)jsonData["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)jsonData["msg"], true, "确定", null);
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)jsonData["msg"], true, "确定", null);
            DataManager.Instance.UserData.realname = 1;
            DataManager.Instance.RequestUserInfo();
            IDManager.Instance.logo.SetActive(true);
            UIManage.Instance.HidePanel(gameObject);
        }
    }
}
