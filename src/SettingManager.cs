/*
 * Drives the settings window: the left-side button group chooses which right-side panel is
 * visible, and Update chains five help-text downloads into Global. Each Load method sends its
 * help.aspx request at most once, and only after the previous text has arrived, in the order
 * problem, explain, privacy, agreement, declaration. A text counts as loaded once its Global field
 * no longer equals the placeholder "请稍等"; the matching Finish handler replaces it with the first
 * entry's "newsdetail". A failed response leaves the placeholder in place and the request flag
 * set, so the chain stops at that text.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SettingManager : MonoBehaviour
{
    //左边按钮组
    public GameObject[] btnGroup;
    //右边panel组
    public GameObject[] panleGroup;
    public GameObject btn_close;
    public GameObject msg_g_setting;
    public GameObject msg_g_problem;
    public GameObject msg_g_feedback;
    public GameObject msg_g_about;
    public GameObject aboutpanel;
    public GameObject settingcontent;
    public GameObject problempanel;
    public GameObject feedbackpanel;
    private void Start()
    {
        if (btn_close!=null)
        {
            UIEventListener.Get(btn_close).onClick = MsgBtnClose;
        }
        if (msg_g_setting != null)
        {
            UIEventListener.Get(msg_g_setting).onClick = MsgButton;
        }
        if (msg_g_problem != null)
        {
            UIEventListener.Get(msg_g_problem).onClick = MsgButton;
        }
        if (msg_g_feedback != null)
        {
            UIEventListener.Get(msg_g_feedback).onClick = MsgButton;
        }
        if (msg_g_about != null)
        {
            UIEventListener.Get(msg_g_about).onClick = MsgButton;
        }
        Log.Debug("我是开始");
    }
    private void Update()
    {
        // Each call starts its own request when due and reports whether its text is present.
        // Returning at the first false holds back every later request until that text arrives.
        if (!LoadproblemText())
        {
            return;
        }
        if (!LoadexplainText())
        {
            return;
        }
        if (!LoadprivacyText())
        {
            return;
        }
        if (!LoadagreementText())
        {
            return;
        }
        if (!LoaddeclarationText())
        {
            return;
        }
    }
    /// <summary>
    /// Closing hides the whole settings window through UIManage, not only the active panel.
    /// </summary>
    private void MsgBtnClose(GameObject go)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }
    /// <summary>
    /// Every group button is first reset to "com_btnbg_4" and every panel hidden. The clicked
    /// button then gets "com_btnbg_5", and only the panel matching its GameObject name is shown; an
    /// unmatched name leaves all panels hidden.
    /// </summary>
    private void MsgButton(GameObject go)
    {
        AboutSetAllBtnDisable();
        UISprite sp = go.GetComponent<UISprite>();
        sp.spriteName = "com_btnbg_5";
        switch (go.name)
        {
            case "Common_Btn_Gray_About":
                aboutpanel.SetActive(true);
                AboutManager about = aboutpanel.GetComponent<AboutManager>();
                about.AboutSetAllBtnDisable();
                about.AboutHttp();                      //关于界面开启之后，向免责申明等五处发送请求数据
                break;

            case "Common_Btn_Gray_Setting":
                settingcontent.SetActive(true); 
               break;
                
            case "Common_Btn_Gray_Problem":
                problempanel.SetActive(true);
                 break;
               
            case "Common_Btn_Gray_Feedback":
                feedbackpanel.SetActive(true);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Either array may be null or empty, in which case that half is skipped.
    /// </summary>
    public void AboutSetAllBtnDisable()
    {
            if(btnGroup != null&& btnGroup.Length > 0)
            {
                foreach( var go in btnGroup)
                {
                    UISprite btn = go.GetComponent<UISprite>();
                    btn.spriteName = "com_btnbg_4";
                }
            }
            if (panleGroup != null && panleGroup.Length > 0)
            {
                foreach (var go in panleGroup)
                {
                    go.SetActive(false);
                }
            }
    }





    #region 控制数据请求

    /// <summary>
    /// The _isLoad flags record that a text is present, and the isRequest flags record that its
    /// request has been sent. Together they keep a text from being requested twice, even while its
    /// reply is still outstanding.
    /// </summary>
    private bool Problem_isLoad = false;//常见问题初始加载
    private bool Explain_isLoad = false; //游戏说明初始加载
    private bool Privacy_isLoad = false; //个人隐私初始加载
    private bool Agreement_isLoad = false; //服务协议初始加载
    private bool Declaration_isLoad = false; //免责申明初始加载

    private bool isRequest_Problem = false;
    private bool isRequest_Explain = false;
    private bool isRequest_Privacy = false;
    private bool isRequest_Agreement = false;
    private bool isRequest_Declaration = false;

    #endregion



    #region 常见问题




    private bool LoadproblemText()
    {
        

        // Sends a request only when the text is not loaded, has not been requested, and Global
        // still holds the placeholder. A text already filled earlier in the session skips the
        // request entirely.
        if (!Problem_isLoad && !isRequest_Problem)
        {
            if (Global.problemText == "请稍等")
            {
                isRequest_Problem = true;
                var url = Define.Web_server + "/webservice/help.aspx";
              
                Dictionary<string, string> headers = new Dictionary<string, string>();
                // Each Load method sends a different id, 493 to 497, and its handler writes a
                // different Global text.
                headers.Add("id", "493");
                EventDispatcher.addHttpFinishEventHandler(problemFinish);
                HttpManage.Instance.Get(url, headers);
            }
        }
        // This check runs on every call, whatever path was taken above, so it returns true on the
        // first frame after problemFinish stores the text.
        if (Global.problemText != "请稍等")
        {
            Problem_isLoad = true;
            return true;
        }
        return false;
    }

    #endregion


    #region 游戏说明

    private bool LoadexplainText()
    {

        // Gated on Problem_isLoad, so this request starts only after the previous text has
        // arrived. The privacy, agreement and declaration loaders follow the same pattern, each
        // gated on the flag of the text before it.
        if (Problem_isLoad)
        {
            if (!Explain_isLoad && !isRequest_Explain)
            {
                if (Global.explainText == "请稍等")
                {
                    isRequest_Explain = true;
                    var url = Define.Web_server + "/webservice/help.aspx";
                  
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("id", "494");
                    EventDispatcher.addHttpFinishEventHandler(explainFinish);
                    HttpManage.Instance.Get(url, headers);
                }
            }
        }
        if (Global.explainText != "请稍等")
        {
            Explain_isLoad = true;
            return true;
        }
        return false;
    }



    #endregion


    #region 个人隐私



    private bool LoadprivacyText()
    {
        if (Explain_isLoad)
        {
            if (!Privacy_isLoad && !isRequest_Privacy)
            {
                if (Global.privacyText == "请稍等")
                {
                    isRequest_Privacy = true;
                    var url = Define.Web_server + "/webservice/help.aspx";
                   
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("id", "495");
                    EventDispatcher.addHttpFinishEventHandler(privacyFinish);
                    HttpManage.Instance.Get(url, headers);
                }
            }
        }
        if (Global.privacyText != "请稍等")
        {
            Privacy_isLoad = true;
            return true;
        }
        return false;
    }




    #endregion

    #region 服务协议



    private bool LoadagreementText()
    {
        if (Privacy_isLoad)
        {
            if (!Agreement_isLoad && !isRequest_Agreement)
            {
                if (Global.agreementText == "请稍等")
                {
                    isRequest_Agreement = true;
                    var url = Define.Web_server + "/webservice/help.aspx";
                  
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("id", "496");
                    EventDispatcher.addHttpFinishEventHandler(agreementFinish);
                    HttpManage.Instance.Get(url, headers);
                }
            }
        }
        if (Global.agreementText != "请稍等")
        {
            Agreement_isLoad = true;
            return true;
        }
        return false;
    }






    



    #endregion

    #region 免责申明


    private bool LoaddeclarationText()
    {
        if (Agreement_isLoad)
        {
            if (!Declaration_isLoad && !isRequest_Declaration)
            {
                if (Global.declarationText == "请稍等")
                {
                    isRequest_Declaration = true;
                    var url = Define.Web_server + "/webservice/help.aspx";
                    
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("id", "497");
                    EventDispatcher.addHttpFinishEventHandler(declarationFinish);
                    HttpManage.Instance.Get(url, headers);
                }
            }
        }
        if (Global.declarationText != "请稍等")
        {
            Declaration_isLoad = true;
            return true;
        }
        return false;
    }



    #endregion


    /// <summary>
    /// A non-zero code shows "msg" in an alert and returns, leaving Global.problemText at the
    /// placeholder and isRequest_Problem true. This component therefore never requests it again.
    /// Only the first "arrays" entry's "newsdetail" is read; a missing entry or a non-string value
    /// is caught and logged. The other four handlers differ only in the Global field and flag they
    /// set.
    /// </summary>
    private void problemFinish(string content)
    {
        Log.Debug(content);
        JsonData ht = JsonMapper.ToObject(content);

        if ((int)ht["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)ht["msg"], true, "确定", null);
            return;
        }
        else
        { try
            {
                // Storing the text and setting the flag together lets the next Update move
                // straight on to the next request in the chain.
                Global.problemText = (string)ht["arrays"][0]["newsdetail"];
                Problem_isLoad = true;
            }catch(System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        Debug.Log("提取信息成功493");
    }
    private void explainFinish(string content)
    {
        Log.Debug(content);
        JsonData ht = JsonMapper.ToObject(content);

        if ((int)ht["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)ht["msg"], true, "确定", null);
            return;
        }
        else
        { try
            {
                Global.explainText = (string)ht["arrays"][0]["newsdetail"];
                Explain_isLoad = true;
            }catch(System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        Debug.Log("提取信息成功494");
    }
    private void privacyFinish(string content)
    {
        Log.Debug(content);
        JsonData ht = JsonMapper.ToObject(content);

        if ((int)ht["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)ht["msg"], true, "确定", null);
            return;
        }
        else
        {try
            {
                Global.privacyText = (string)ht["arrays"][0]["newsdetail"];
                Privacy_isLoad = true;
            }catch(System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        Debug.Log("提取信息成功495");
    }
    private void agreementFinish(string content)
    {
        Log.Debug(content);
        JsonData ht = JsonMapper.ToObject(content);

        if ((int)ht["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)ht["msg"], true, "确定", null);
            return;
        }
        else
        {try
            {
                Global.agreementText = (string)ht["arrays"][0]["newsdetail"];
                Agreement_isLoad = true;
            }catch(System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        Debug.Log("提取信息成功496");
    }
    private void declarationFinish(string content)
    {
        Log.Debug(content);
        JsonData ht = JsonMapper.ToObject(content);

        if ((int)ht["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)ht["msg"], true, "确定", null);
            return;
        }
        else
        {try
            {
                Global.declarationText = (string)ht["arrays"][0]["newsdetail"];
                Declaration_isLoad = true;
            }catch(System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        Debug.Log("提取信息成功497");
    }

}
