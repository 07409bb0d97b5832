/*
 * Collects a phone number, a problem category and a feedback text from the feedback form and
 * submits them to the web server. It also switches between the history and game sub-panels. Start
 * wires each assigned button, and the four category buttons share callback_ProblemType, which
 * picks the category from the clicked object's name. ButtonOk blocks repeat submits with isButton,
 * checks both inputs, then sends a GET whose headers carry the fields. HttpSendFinish shows the
 * server's message and unlocks the button.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class FeedbackManager : MonoBehaviour
{

    public GameObject btnok;
    public GameObject btnhstory;
    public GameObject btngame;
    public GameObject hstorypanel;
    public GameObject gamepanel;
    public GameObject iptTel;
    public GameObject iptRemak;

    public GameObject btn_plm_pay;
    public GameObject btn_plm_coin;
    public GameObject btn_plm_game;
    public GameObject btn_plm_other;

    /// <summary>
    /// Category sent in the "type" header; it stays 0 if the player never picks a category.
    /// </summary>
    private int problemType=0;
    private string Tel;
    private string Remak;


    private void Start()
    {
        if (btnok != null)
        {
            UIEventListener.Get(btnok).onClick = ButtonOk;
        }
        if (btnhstory != null)
        {
            UIEventListener.Get(btnhstory).onClick = ButtonHstory;
        }
        if (btngame != null)
        {
            UIEventListener.Get(btngame).onClick = ButtonGame;
        }
        if (btn_plm_pay != null)
        {
            UIEventListener.Get(btn_plm_pay).onClick = callback_ProblemType;
        }
        if (btn_plm_coin != null)
        {
            UIEventListener.Get(btn_plm_coin).onClick = callback_ProblemType;
        }
        if (btn_plm_game != null)
        {
            UIEventListener.Get(btn_plm_game).onClick = callback_ProblemType;
        }
        if (btn_plm_other != null)
        {
            UIEventListener.Get(btn_plm_other).onClick = callback_ProblemType;
        }
    }


    void callback_ProblemType(GameObject bt)
    {
        // The case labels must match the button GameObject names exactly; any other name leaves
        // problemType unchanged.
        switch (bt.name)
        {
            case "plm_pay":
                problemType = 1;
                break;
            case "plm_coin":
                problemType = 2;
                break;
            case "plm_game":
                problemType = 3;
                break;
            case "plm_other":
                problemType = 4;
                break;
            default:
                break;
        }
    }


    private void ButtonGame(GameObject go)
    {
        hstorypanel.SetActive(false);
        gamepanel.SetActive(true);
    }


    private void ButtonHstory(GameObject go)
    {
        hstorypanel.SetActive(true);
        gamepanel.SetActive(false);
    }

    /// <summary>
    /// Set to false while a submission is pending. ButtonOk refuses further clicks until a
    /// validation failure or HttpSendFinish sets it back to true.
    /// </summary>
    private bool isButton = true;

    private void ButtonOk(GameObject go)
    {
        if (iptTel == null)
        {
            return;
        }
        if (iptRemak == null)
        {
            return;
        }

        // The button is locked and its sprite changed before the inputs are checked, so every
        // early return below must restore both the flag and the "com_btnbg_2" sprite, as the two
        // empty-input branches do.
        if (isButton)
        {
            isButton = false;
            btnok.GetComponent<UISprite>().spriteName = "com_btnbg_4";
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "问题已经提交，请不要重复提交", true, "确定", null);
            return;
        }


        UIInput Tmp_Tel = iptTel.GetComponent<UIInput>();
        // An empty or null phone field shows an alert and unlocks the button without sending
        // anything.
        if (Tmp_Tel.value == string.Empty || Tmp_Tel.value == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入联系电话", true, "确定", null);
            Tmp_Tel = null;
            isButton = true;
            btnok.GetComponent<UISprite>().spriteName = "com_btnbg_2";
            return;
        }
        this.Tel = Tmp_Tel.value;


        UIInput Tmp_Reamk = iptRemak.GetComponent<UIInput>();
        if (Tmp_Reamk.value == string.Empty || Tmp_Reamk.value == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入反馈问题", true, "确定", null);
            Tmp_Reamk = null;
            isButton = true;
            btnok.GetComponent<UISprite>().spriteName = "com_btnbg_2";
            return;
        }
        Remak = Tmp_Reamk.value;

        Debug.Log(Tel + "  " + Remak);

        var url = Define.Web_server + "/webservice/Feedback.aspx";
      
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("accounts", DataManager.Instance.UserData.userID.ToString());
        headers.Add("tel", Tel);
        headers.Add("type", problemType.ToString());
        // Only the feedback text is URL-encoded; the phone number is sent as entered.
        headers.Add("feedback", Utility.UrlEncode(Remak));
        headers.Add("token", DataManager.Instance.UserData.token);
        EventDispatcher.addHttpFinishEventHandler(HttpSendFinish);
        HttpManage.Instance.Get(url, headers);
    }

    private void Update()
    {
     
    }

   
    private void HttpSendFinish(string content)
    {
        Log.Debug(content);
        JsonData ht = JsonMapper.ToObject(content);
        int code = (int)ht["code"];
        // Both branches show the server's "msg" and reset the submit button, so the player can
        // submit again after any reply.
        if ((int)ht["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)ht["msg"], true, "确定", null);
            isButton = true;
            btnok.GetComponent<UISprite>().spriteName = "com_btnbg_2";
        }
        else
        { try
            {
                UIManage.Instance.ShowAlert(string.Empty, (string)ht["msg"], true, "确定", null);

                isButton = true;
                btnok.GetComponent<UISprite>().spriteName = "com_btnbg_2";
                Debug.Log("提取信息成功,返回消息:" + (string)ht["msg"]);
            }catch(System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        
    }

}
