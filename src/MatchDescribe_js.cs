/*
 * Drives a match description panel whose values are pushed in through SetInfo, and which lets the
 * player apply. Start wires Exit, Back, MiniDescrib and Apply. Back and MiniDescrib swap the full
 * and compact panels. Exit closes the socket before hiding the panel, and Apply sends a sit
 * request through SendUtilsPlatform.
 */
using UnityEngine;

public class MatchDescribe_js : MonoBehaviour
{
    public GameObject btn_Back, btn_Exit, btn_MiniDescrib, btn_Apply, lb_Fee, lb_startTK, lb_maxTK;
    public GameObject lbm_UserCount, lbm_Fee, lbm_startTK, lbm_everyTK, lbm_maxTK;
    public GameObject panel_desc, panel_minidesc;

    /// <summary>
    /// These hold the last values given to SetInfo and stay empty until it is called.
    /// </summary>
    private string info_count = string.Empty, info_startTK = string.Empty, info_maxTK = string.Empty, info_fee = string.Empty;

    #region 公有方法   
    private static MatchDescribe_js _instance;
    public static MatchDescribe_js Instance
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
        if (btn_Apply != null)
        {
            UIEventListener.Get(btn_Apply).onClick = CallBack_btn_Apply;
        }
    }
    void OnDestroy()
    {
    }

    void CallBack_btn_Exit(GameObject bt)
    {
        // The socket is closed before hiding, so leaving this panel also ends the current server
        // connection.
        SocketManage.Instance.CloseSoket();
        UIManage.Instance.HidePanel(gameObject);
    }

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

    void CallBack_btn_Apply(GameObject bt)
    {
        SendUtilsPlatform.SendSitRequest();
    }
    #region 公有方法
    /// <summary>
    /// Stores the four values and writes them to both views. Fee, start and max go to the full
    /// panel, and the compact panel also gets the count. lbm_everyTK is given starttk as well. Each
    /// target object must carry a UILabel, or GetComponent returns null and the assignment throws.
    /// </summary>
    public void SetInfo(string count, string starttk, string maxtk, string fee)
    {
        info_count = count;
        info_startTK = starttk;
        info_maxTK = maxtk;
        info_fee = fee;
        lb_Fee.GetComponent<UILabel>().text = info_fee;
        lb_startTK.GetComponent<UILabel>().text = info_startTK;
        lb_maxTK.GetComponent<UILabel>().text = info_maxTK;
        lbm_UserCount.GetComponent<UILabel>().text = info_count;
        lbm_Fee.GetComponent<UILabel>().text = info_fee;
        lbm_startTK.GetComponent<UILabel>().text = info_startTK;
        lbm_everyTK.GetComponent<UILabel>().text = info_startTK;
        lbm_maxTK.GetComponent<UILabel>().text = info_maxTK;
    }
    #endregion
}
