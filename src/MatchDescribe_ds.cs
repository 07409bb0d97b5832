/*
 * Shows a match description in two views, a full panel and a compact one, and fills both from a
 * web query. Start wires the buttons, then sends a GET to the match web service with type 3,
 * ServerID 0 and KindID 0. It registers HttpFinish for the reply before sending. HttpFinish copies
 * fields from the first record into the labels. Back and MiniDescrib swap which panel and which of
 * those two buttons is visible, and Exit and Close both hide the whole panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchDescribe_ds : MonoBehaviour
{
    public GameObject btn_Back, btn_Exit, btn_Close, btn_MiniDescrib;
    public GameObject panel_desc, panel_minidesc;

    public UILabel StartTime, Fee, Reword1, Reword2, Reword3, TimeLength;
    public UILabel mn_Reword1, mn_Reword2, mn_Reword3, mn_Reword4_6, mn_Reword7_10, mn_StartUserCount, mn_GameCount, mn_WinCount;

    #region 公有方法   
    /// <summary>
    /// The first instance to wake becomes Instance and later copies leave it unchanged. Instance
    /// stays null until some Awake has run.
    /// </summary>
    private static MatchDescribe_ds _instance;
    public static MatchDescribe_ds Instance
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
    #endregion

    // Use this for initialization
    void Start()
    {
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = CallBack_btn_Exit;
        }
        if (btn_Back != null)
        {
            UIEventListener.Get(btn_Back).onClick = CallBack_btn_Back;
        }
        if (btn_MiniDescrib != null)
        {
            UIEventListener.Get(btn_MiniDescrib).onClick = CallBack_btn_MiniDescrib;
        }
        if (btn_Close != null)
        {
            // Close shares the Exit handler, so both buttons just hide this panel.
            UIEventListener.Get(btn_Close).onClick = CallBack_btn_Exit;
        }
        string url = Define.Web_server + "/webservice/match.aspx";
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "3");
        dic.Add("ServerID", "0");
        dic.Add("KindID", "0");
        // The handler is added before the request is sent, so it is in place when the reply comes
        // back.
        EventDispatcher.addHttpFinishEventHandler(HttpFinish);
        HttpManage.Instance.Get(url, dic);
    }

    void CallBack_btn_Exit(GameObject bt)
    {
        UIManage.Instance.HidePanel(gameObject);
    }

    /// <summary>
    /// Switches to the compact view. CallBack_btn_Back mirrors it exactly, and each sets all four
    /// objects, so one panel and one of the two buttons are left showing.
    /// </summary>
    void CallBack_btn_MiniDescrib(GameObject bt)
    {
        panel_desc.SetActive(false);
        panel_minidesc.SetActive(true);

        btn_MiniDescrib.SetActive(false);
        btn_Back.SetActive(true);
    }

    void CallBack_btn_Back(GameObject bt)
    {
        panel_desc.SetActive(true);
        panel_minidesc.SetActive(false);

        btn_MiniDescrib.SetActive(true);
        btn_Back.SetActive(false);
    }

    void HttpFinish(string content)
    {
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(content);
        // A non-zero code is an error. Its msg is shown in an alert and no label is touched.
        if ((int)jd["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)jd["msg"], true, "确定");
            return;
        }
        // Every value comes from the first element of arrays, and the full and compact views share
        // NO1 to NO3. A missing key or failed cast is caught and only logged, so labels filled
        // before it keep their new text. The method then reaches the final log line either way.
        try
        {
            StartTime.text = (string)jd["arrays"][0]["MatchStarTime"] + "开始";
            Fee.text = (string)jd["arrays"][0]["MatchFlee"];
            Reword1.text = (string)jd["arrays"][0]["NO1"];
            Reword2.text = (string)jd["arrays"][0]["NO2"];
            Reword3.text = (string)jd["arrays"][0]["NO3"];
            TimeLength.text = (string)jd["arrays"][0]["TimeLength"];

            mn_Reword1.text = (string)jd["arrays"][0]["NO1"];
            mn_Reword2.text = (string)jd["arrays"][0]["NO2"];
            mn_Reword3.text = (string)jd["arrays"][0]["NO3"];
            mn_Reword4_6.text = (string)jd["arrays"][0]["NO4To6"];
            mn_Reword7_10.text = (string)jd["arrays"][0]["NO7To10"];
            mn_StartUserCount.text = (string)jd["arrays"][0]["MinPlayer"];
            mn_GameCount.text = (string)jd["arrays"][0]["GameCount"];
            mn_WinCount.text = (string)jd["arrays"][0]["WinCount"];
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        Debug.Log("提取信息成功");

    }
}
