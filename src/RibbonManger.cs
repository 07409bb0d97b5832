/*
 * Ribbon panel shown after a match. On Start it sets the end-of-match message, asks DataManager to
 * refresh user info, and wires three buttons. SetNum, called by MatchManager.ShowRibbon, shows the
 * medal count for rank 1 and picks a random background for ranks 2 and 3. Starting another match
 * compares Global.MatchFee with the player's coins before sending a sit request; leaving sends a
 * command and goes through the Loading scene to Main.
 */
using System;
using UnityEngine;

public class RibbonManger : MonoBehaviour {

    public GameObject lb_Ticket;

    public GameObject btn_Exit;
    public GameObject btn_StartMatch;
    public GameObject btn_ExitMatch;
    public UISprite BG;
    #region 静态属性
    private static RibbonManger _instance;

    public static RibbonManger Instance {
        get {
            return _instance;
        }
    }
    #endregion


    void Awake() {

        if (_instance == null) {

            _instance = this;

        }
    }

    void Start() {
        Global.MatchMsg = "比赛结束，点击退出可返回大厅";

        DataManager.Instance.RequestUserInfoWeb();
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = CallBack_Exit;
        }
        if (btn_StartMatch != null)
        {
            UIEventListener.Get(btn_StartMatch).onClick = CallBack_StartMatch;
        }
        if (btn_ExitMatch != null)
        {
            UIEventListener.Get(btn_ExitMatch).onClick = CallBack_ExitMatch;
        }

    }

    public void  SetNum(CMD_GR_MatchResult2 Result)
    {
        Debug.Log("颁发奖状");
        if (Result.wRank == 1)
        {
            if (lb_Ticket != null)
            {
                lb_Ticket.GetComponent<UILabel>().text = Result.dwMedal.ToString();
            }
        }
        else if(Result.wRank==2)
        {
            // Range(0, 2) gives 0 or 1, so rank 2 uses match_ribbon_20 or match_ribbon_21 and rank
            // 3 uses the matching 30 or 31 sprite. Other ranks keep the prefab's sprite.
            int num = UnityEngine.Random.Range(0, 2);
            if (BG != null)
            {
                BG.spriteName = "match_ribbon_2"+num.ToString();
            }
            
        }
        else if (Result.wRank == 3)
        {
            int num = UnityEngine.Random.Range(0, 2);
            if (BG != null)
            {
                BG.spriteName = "match_ribbon_3" + num.ToString();
            }
        }
    }

    private void CallBack_Exit(GameObject bt)
    {
        // Only destroys this panel; the connection and scene stay as they are.
        NGUITools.Destroy(this.gameObject);
    }

    private void CallBack_StartMatch(GameObject bt)
    {
        if (Global.MatchFee > DataManager.Instance.UserData.gameScore)
        {
            // Both message box buttons lead to CallBack_ExitMatch, so not having enough coins ends
            // in leaving the match.
            UIManage.Instance.ShowMessageBox("提示", "抱歉,金币不够报名比赛,可从保险箱中取出或用元宝购买金币！", CallBack_ExitMatch, CallBack_ExitMatch);
        }
        else
        {
            SendUtilsPlatform.SendSitRequest();
        }
        
    }

    private void CallBack_ExitMatch(GameObject bt)
    {
        SocketManage.Instance.SendCmd(202, 104, true);
        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading");
    }
}
