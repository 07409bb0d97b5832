/*
 * Handles match sub-commands that arrive as raw byte arrays. Most handlers pass the payload
 * through CmdStruct.PolishingStruct with the expected structure size, fill the structure with
 * Init, and then log fields, open a prefab under the UI Root, or raise an EventDispatcher event.
 * The fee handler keeps the received fee in matchFee and asks the player to confirm, and the
 * confirm callback sends that stored structure back. A result with a nonzero rank waits in Result
 * until ShowRibbon, polled by the loading panel, creates a ribbon and hands the result to
 * RibbonManger.
 */
using System;
using System.Linq;
using UnityEngine;
using sysUtility;

public class MatchManager : MonoBehaviour {

    #region 静态属性
    private static MatchManager _instance;

    public static MatchManager Instance {
        get {
            return  _instance;
        }
    }
    #endregion

    /// <summary>
    /// Written only by On_MATCH_T_SUB_GR_MATCH_FEE and read by EventMatchFeeOK, so a confirmation
    /// sends the most recently received fee structure.
    /// </summary>
    private CMD_GR_Match_FEE matchFee;

    void Awake() {

        // Only the first instance is stored; later instances leave _instance unchanged.
        if (_instance == null) {

            _instance = this;

        }
    }


    // Use this for initialization
    void Start() {
        Log.Debug("Match Manager Start");
        // Status bytes raised by On_MATCH_T_SUB_GR_MATCH_STATUS go out through EventDispatcher and
        // come back into EventOnMatchStatus through this subscription.
        EventDispatcher.addMatchStatusEventHandler(EventOnMatchStatus);

    }

    // Update is called once per frame

    void Update() {

    }

    #region 协议处理

    //重置用户状态
    public void On_MATCH_SUB_GR_MATCH_REQUEST(byte[] data) {

    }

    //重新安排桌子
    public void On_MATCH_SUB_GF_MATCH_ARRANGE(byte[] data) {
        Debug.Log("data[0]:" + data[0]);
        // A first byte of 0 hides the loading indicator, opens the wait panel and sets
        // Global.MatchMsg, which the wait and loading panels show each frame. Any other value is
        // only logged above.
        if (data[0] == 0)//报名完成,进入等待界面
        {
            UIManage.Instance.HideLoading();
            GameObject waitPanel = Resources.Load("Prefabs/UI/Match/MatchWaitPanel") as GameObject;
            waitPanel = NGUITools.AddChild(GameObject.Find("UI Root"), waitPanel);
            Global.MatchMsg = "报名成功，报名人数满20人才会开赛，请耐心等待!";
        }
    }

    //报名费用
    public void On_MATCH_T_SUB_GR_MATCH_FEE(byte[] data) {
        Log.Debug("data.Length:" + data.Length);
        // The payload goes through PolishingStruct with CMD_GR_Match_FEE.Size before Init reads
        // it; each parsing handler below follows the same order.
        data = CmdStruct.PolishingStruct(data, CMD_GR_Match_FEE.Size);

        CMD_GR_Match_FEE fee = new CMD_GR_Match_FEE();
        fee.Init(data);
        Global.MatchFee = (int)fee.dwFEE;
        // Both IDs are reset to UInt16.MaxValue, 65535, as soon as a fee notice arrives, before
        // the player has confirmed anything.
        DataManager.Instance.GameData.meChairID = UInt16.MaxValue;
        DataManager.Instance.GameData.meTableID = UInt16.MaxValue;
        matchFee = fee;
        // While a RibbonManger exists, CheckEnterCoin is skipped and the prompt always appears.
        // Otherwise a failed check returns with no prompt, but matchFee and Global.MatchFee are
        // already updated.
        if (RibbonManger.Instance == null)
        {
            if (!RoomManager.Instance.CheckEnterCoin(fee.dwFEE))
            {
                return;
            }
        }
        // EventMatchFeeOK runs only on confirmation. It sends matchFee rather than this local fee,
        // so a newer fee message replaces what gets sent.
        UIManage.Instance.ShowMessageBox("提示", "参赛将扣除报名费" + fee.dwFEE + "金币，确认要参赛吗？", EventMatchFeeOK);


    }

    //比赛人数
    public void On_MATCH_T_SUB_GR_MATCH_NUM(byte[] data) {
        data = CmdStruct.PolishingStruct(data, CMD_GR_Match_Num.Size);

        CMD_GR_Match_Num matchNum = new CMD_GR_Match_Num();
        matchNum.Init(data);


        // The parsed counts are only logged; no state or UI changes.
        Log.Debug("matchNum.dwMatchTotal:" + matchNum.dwMatchTotal);

        Log.Debug("matchNum.dwTotal:" + matchNum.dwTotal);

        Log.Debug("matchNum.dwWaitting:" + matchNum.dwWaitting);
    }

    //离开比赛
    public void On_MATCH_T_SUB_GR_LEAVE_MATCH(byte[] data) {

    }

    //比赛信息
    public void On_MATCH_T_SUB_GR_MATCH_INFO(byte[] data) {
        data = CmdStruct.PolishingStruct(data, CMD_GR_Match_Info.Size);
        CMD_GR_Match_Info info = new CMD_GR_Match_Info();
        info.Init(data);
        Log.Debug("***************CMD_GR_Match_Info*****************");
        Log.Debug(Utility.GetPlatfromEncodingString(info.szTitle));
        Log.Debug("info.wGameCount:" + info.wGameCount);
        Log.Debug("***************CMD_GR_Match_Info*****************");


    }

    //等待提示
    public void On_MATCH_T_SUB_GR_MATCH_WAIT_TIP(byte[] data) {
        data = CmdStruct.PolishingStruct(data, CMD_GR_Match_Wait_Tip.Size);
        CMD_GR_Match_Wait_Tip waitTip = new CMD_GR_Match_Wait_Tip();
        waitTip.Init(data);

        Log.Debug("******************CMD_GR_Match_Wait_Tip********************");
        Log.Debug("waitTip.szMatchName:" + Utility.GetPlatfromEncodingString(waitTip.szMatchName));

        Log.Debug("waitTip.lScore:"+waitTip.lScore);

        Log.Debug("waitTip.wCurTableRank:" + waitTip.wCurTableRank);

        Log.Debug("waitTip.wPlayingTable:" + waitTip.wPlayingTable);

        Log.Debug("waitTip.wRank:" + waitTip.wRank);

        Log.Debug("waitTip.wUserCount:" + waitTip.wUserCount);
        Log.Debug("******************CMD_GR_Match_Wait_Tip********************");

    }

    //比赛结果（发放奖励）
    public void On_MATCH_T_SUB_GR_MATCH_RESULT2(byte[] data) {
        Debug.Log("比赛结果数据包大小：" + data.Length);
        data = CmdStruct.PolishingStruct(data, CMD_GR_MatchResult2.Size);

        CMD_GR_MatchResult2 result = new CMD_GR_MatchResult2();
        result.Init(data);
        Debug.Log("比赛结果，名次：" + result.wRank);
        Debug.Log("比赛结果，金币：" + result.dwGold);
        Debug.Log("比赛结果，奖券：" + result.dwMedal);
        Debug.Log("比赛结果，经验：" + result.dwExperience);
        // A rank of 0 counts as no result and leaves Result unchanged, but EventMatchResult2 below
        // is raised for every result, including rank 0.
        if (result.wRank != 0)
        {
            SetResult(result);
        }
        else {
            Debug.Log("比赛结果为空");
        }
        EventDispatcher.EventMatchResult2(result);
    }

    //比赛状态
    public void On_MATCH_T_SUB_GR_MATCH_STATUS(byte[] data) {

        string str = "On_MATCH_T_SUB_GR_MATCH_STATUS=";
        // Each byte is widened to int and appended in decimal with no separator, so bytes 1 and 12
        // log as 112, the same as bytes 11 and 2.
        foreach (int i in data)
        {
            str += i.ToString();
        }
        Log.Debug(str);
        //状态号
        byte matchstatus = data[0];

        // Only data[0] is forwarded, as an int, to EventOnMatchStatus; the remaining bytes appear
        // only in the log line above.
        EventDispatcher.EventMatchStatus(matchstatus);

    }

    //比赛人数
    public void On_MATCH_T_SUB_GR_MATCH_USER_COUNT(byte[] data) {


    }

    //比赛描述
    public void On_MATCH_T_SUB_GR_MATCH_DESC(byte[] data) {
        Debug.Log("数据长度：" + data.Length);
        data = CmdStruct.PolishingStruct(data, CMD_GR_MatchDesc.Size);
        CMD_GR_MatchDesc desc = new CMD_GR_MatchDesc();
        desc.Init(data);

        string desc0="";
        string desc1="";
        string desc2="";
        string desc3="";
        // szTitle and szDescribe each hold four fixed slots of 16 and 64 bytes; slot i starts at
        // i*16 and i*64, so slot 2 of the description starts at byte 128.
        for (int i = 0; i < 4; i++)
        {
            byte[] tmp = new byte[16];
            Memory.CopyMemory(desc.szTitle, i * 16, tmp, 0, 16);

            byte[] tmp1 = new byte[64];
            Memory.CopyMemory(desc.szDescribe, i * 64, tmp1, 0, 64);
            Debug.Log("desc:" + Utility.GetPlatfromEncodingString(tmp) + "|" + Utility.GetPlatfromEncodingString(tmp1));
           
            // Titles are only logged; the four description strings are kept in slot order for
            // MatchDescribe_js.SetInfo.
            if (i == 0)
            {
                desc0 = Utility.GetPlatfromEncodingString(tmp1);
            }
            if (i == 1)
            {
                desc1 = Utility.GetPlatfromEncodingString(tmp1);
            }
            if (i == 2)
            {
                desc2 = Utility.GetPlatfromEncodingString(tmp1);
            }
            if (i == 3)
            {
                desc3 = Utility.GetPlatfromEncodingString(tmp1);
            }
        }

        // The cert panel is instantiated before MatchDescribe_js.Instance is read; if Instance is
        // null, the four texts are dropped.
        GameObject certPanel = Resources.Load("Prefabs/UI/Match/MatchCertPanel") as GameObject;
        certPanel = NGUITools.AddChild(GameObject.Find("UI Root"), certPanel);

        UIManage.Instance.HideLoading();
        if (MatchDescribe_js.Instance != null)
        {
            MatchDescribe_js.Instance.SetInfo(desc0, desc1, desc2, desc3);
        }
    }
   
   
    #endregion


    #region 事件方法
    void Event_MATCH_REQUEST(GameObject go) {
        UIManage.Instance.HideMessageBox();


    }
    void EventMatchFeeOK(GameObject bt) {
        Debug.Log("确认报名，费用:" + matchFee.dwFEE);
        UIManage.Instance.HideMessageBox();

        // Sends the stored fee structure back, serialized by ToArray, to confirm entry.
        SocketManage.Instance.SendData(209, 400, matchFee.ToArray(), true);

    }
    #endregion

    #region 自有方法


    /// <summary>
    /// Pending result set by SetResult; ShowRibbon clears it only after RibbonManger.Instance has
    /// received it.
    /// </summary>
    public CMD_GR_MatchResult2 Result;
    public void ShowRibbon() {
        // Called every frame by the loading panel. The Find checks stop a second ribbon from being
        // created while either variant exists.
        if (Result!=null&&GameObject.Find("Ribbon_0(Clone)") == null && GameObject.Find("Ribbon_1(Clone)") == null)
        {
            // Rank 1 loads Ribbon_1 and every other rank loads Ribbon_0; for example, rank 3 gives
            // Ribbon_0.
            string num = Result.wRank == 1 ? "1" : "0";
            GameObject Ribbon = Resources.Load("Prefabs/UI/Match/Ribbon_" + num) as GameObject;
            Ribbon = NGUITools.AddChild(GameObject.Find("UI Root"), Ribbon);
            // When Instance is null, Result stays set, and the ribbon now found by name keeps
            // later calls from creating another.
            if (RibbonManger.Instance != null)
            {
                RibbonManger.Instance.SetNum(Result);
                Result = null;
            }
        }
    }

    public void SetResult(CMD_GR_MatchResult2 res) { 
        Result=res;
    }

    private void EventOnMatchStatus(int status) {
        Debug.Log("状态号：" + status);
		// Statuses 0, 2 and 3 are only logged; status 1 is the only case that changes the UI.
		switch (status) {
            case 0:
                Debug.Log("没有状态");
                break;
            case 2:
                Debug.Log("比赛状态");
                break;
            case 1:
                Debug.Log("报名状态");
                // Only for serverType 16 is a wait panel opened, before the leftover panels below
                // are destroyed.
                if (Global.serverType == 16)//顶级赛
                {
                    GameObject waitPanel = Resources.Load("Prefabs/UI/Match/MatchWaitPanel") as GameObject;
                    waitPanel = NGUITools.AddChild(GameObject.Find("UI Root"), waitPanel);
                }
                // Removes the mask, the description panel from On_MATCH_T_SUB_GR_MATCH_DESC and
                // both ribbon variants, each found by its clone name. Find returns one object, so
                // a second object with the same name survives.
                if (GameObject.Find("Mask(Clone)") != null)
                {
                    NGUITools.Destroy(GameObject.Find("Mask(Clone)"));
                }
                if (GameObject.Find("MatchCertPanel(Clone)") != null)
                {
                    NGUITools.Destroy(GameObject.Find("MatchCertPanel(Clone)"));
                }
                if (GameObject.Find("Ribbon_0(Clone)") != null)
                {
                    NGUITools.Destroy(GameObject.Find("Ribbon_0(Clone)"));
                }
                if (GameObject.Find("Ribbon_1(Clone)") != null)
                {
                    NGUITools.Destroy(GameObject.Find("Ribbon_1(Clone)"));
                }
                break;
            case 3:
                Debug.Log("淘汰状态");
                break;
            default:
                break;
        }
    }





    #region 提示框响应事件
    //提示框确定回调

    private void FeeCallBack(GameObject bt)
    {
        SocketManage.Instance.CloseSoket();

        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading");
        StartCoroutine(Utility.Wait(0.1f, ShowPayPanel));
    }
    #endregion

    #region 其他响应事件
    //带入大厅界面并打开支付界面，用于报名费元宝不够的情况
    public void LoadMainAndShowPay()
    {
        // The delay coroutine starts on this component after LoadLevel is requested; Utility.Wait
        // calls ShowPayPanel 0.1 seconds later.
        SocketManage.Instance.CloseSoket();

        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading");
        StartCoroutine(Utility.Wait(0.1f, ShowPayPanel));
    }

    //带入大厅界面并打开保险箱界面，用于报名费金币不够的情况
    public void LoadMainAndShowSafeBox()
    {
        // Same sequence as LoadMainAndShowPay, except the delayed callback opens the safe box
        // scene.
        SocketManage.Instance.CloseSoket();

        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading");
        StartCoroutine(Utility.Wait(0.1f, ShowSafeBox));
    }

    //打开支付界面
    public void ShowPayPanel()
    {
        UIManage.Instance.ShowScene("Prefabs/UI/Pay/PayPanel");        
    }

    //打开保险箱界面
    public void ShowSafeBox()
    {
        UIManage.Instance.ShowScene("Prefabs/UI/SafeBox/SafeBox");              
    }
    #endregion
    #endregion

}
