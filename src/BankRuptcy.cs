/*
 * Runs the bankruptcy-subsidy panel. SetLowPInfo receives the subsidy amount, a countdown in
 * seconds and the game type, and starts TimeEnd once per second. TimeEnd renders the countdown as
 * mm:ss and, when it reaches 00:00, swaps the free-room panel for the claim panel. Claiming
 * reconnects to the login server and sends a request; the reply comes back through EventDispatcher
 * to EventGetLowProResurt, which shows either the amount or the server's message. The other
 * buttons open payment, enter the free room for the stored game type, or hide the panel.
 */
using UnityEngine;
using LitJson;

public class BankRuptcy : MonoBehaviour
{
    public GameObject btn_Gold;
    public GameObject btn_Coin;
    public GameObject btn_FreeCoin;
    public GameObject btn_EnterFreeRoom;
    public GameObject TitleRuptcy;
    public UILabel CoinCount;
    public GameObject btn_Exit;
    public GameObject FreeRoomPanel;
    public GameObject GetFreeCoinPanel;


    /// <summary>
    /// Picks which game manager handles the free-room button.
    /// </summary>
    GameType mGameType;
    /// <summary>
    /// Seconds left on the countdown, decremented once per TimeEnd tick.
    /// </summary>
    int BankTime;
    /// <summary>
    /// Subsidy amount shown after a successful claim.
    /// </summary>
    int GetCoinFree;

    // Use this for initialization
    void Start()
    {
        if (btn_Gold != null)
        {
            UIEventListener.Get(btn_Gold).onClick = GoldEvent;
        }

        if (btn_FreeCoin != null)
        {
            UIEventListener.Get(btn_FreeCoin).onClick = FreeCoinEvent;
        }
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitEvent;
        }
        if (btn_EnterFreeRoom != null)
        {
            UIEventListener.Get(btn_EnterFreeRoom).onClick = FreeRoomEvent;
        }
        // Registered here and removed in OnDestroy; the two calls must stay paired so a destroyed
        // panel gets no replies.
        EventDispatcher.addGetLowProEventHandler(EventGetLowProResurt);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Both longs are cast to int. A time of 0 only blanks the labels and leaves the panels as they
    /// were. Otherwise InvokeRepeating with a delay of 0 draws the first value at once, then one
    /// every second.
    /// </summary>
    public void SetLowPInfo(long Coin, long time, GameType type)
    {
        mGameType = type;
        BankTime = (int)time;
        GetCoinFree = (int)Coin;

        if (time == 0)
        {
            TitleRuptcy.GetComponent<UILabel>().text = string.Empty;
            CoinCount.text = string.Empty;
        }
        else
        {
            TitleRuptcy.GetComponent<UILabel>().text = "破产补助倒计时：";
            InvokeRepeating("TimeEnd", 0, 1.0f);

            GetFreeCoinPanel.SetActive(false);
            FreeRoomPanel.SetActive(true);
        }

    }


    void TimeEnd()
    {
        // Formats BankTime as mm:ss. Minutes from 1 to 9 get a leading zero, 0 becomes "00", and
        // 10 or more are printed as they are; seconds under 10 get a leading zero. For example,
        // 125 gives 2 and 5, shown as "02:05"; 725 gives "12:05"; 45 gives "00:45".
        if (BankTime / 60 < 10 && BankTime / 60 >= 1)
        {
            if (BankTime % 60 >= 0 && BankTime % 60 < 10)
            {
                CoinCount.text = "0" + (BankTime / 60).ToString() + ":0" + (BankTime % 60).ToString();
            }
            else
            {
                CoinCount.text = "0" + (BankTime / 60).ToString() + ":" + (BankTime % 60).ToString();
            }
        }
        else if (BankTime / 60 <= 0)
        {
            if (BankTime % 60 >= 0 && BankTime % 60 < 10)
            {
                CoinCount.text = "00:0" + (BankTime % 60).ToString();
            }
            else
            {
                CoinCount.text = "00:" + (BankTime % 60).ToString();
            }
        }
        else if (BankTime / 60 >= 10)
        {
            if (BankTime % 60 >= 0 && BankTime % 60 < 10)
            {
                CoinCount.text = (BankTime / 60).ToString() + ":0" + (BankTime % 60).ToString();
            }
            else
            {
                CoinCount.text = (BankTime / 60).ToString() + ":" + (BankTime % 60).ToString();
            }
        }

        // The end is detected from the rendered text. After the 00:00 tick, CancelInvoke stops
        // further ticks, and BankTime still drops to -1 below.
        if (CoinCount.text == "00:00")
        {
            GetFreeCoinPanel.SetActive(true);
            FreeRoomPanel.SetActive(false);
            TitleRuptcy.GetComponent<UILabel>().text = string.Empty;
            CoinCount.text = string.Empty;
            CancelInvoke();
        }
        BankTime--;
    }

    void GoldEvent(GameObject btn)
    {
        Debug.Log("充值元宝");
        MatchManager.Instance.LoadMainAndShowPay();
    }

    void OnDestroy()
    {
        //移除事件
        EventDispatcher.removeGetLowProEventHandler(EventGetLowProResurt);

        // Destroying this panel closes the socket and reloads the main scene through Loading,
        // even when ExitEvent only hides it; not on the way to the free room, whose link is new.
        if (Global.isGotoFreeRoom) return;
        SocketManage.Instance.CloseSoket();
        Global.loadSceneName = "Main";
        Application.LoadLevel("Loading");
    }

    void FreeCoinEvent(GameObject btn)
    {
        // A claim is sent only while the button shows the "com_btnbg_0" sprite. The socket is
        // closed and reconnected to the login server before the request goes out.
        if (btn_FreeCoin.GetComponent<UISprite>().spriteName == "com_btnbg_0")
        {
            SocketManage.Instance.CloseSoket();
            SocketManage.Instance.ConnectLoginServer();
            SendUtilsPlatform.SendGetLowPor();
        }
        else if (btn_FreeCoin.GetComponent<UISprite>().spriteName == "com_btnbg_4")
        {

        }

    }

    void FreeRoomEvent(GameObject btn)
    {
        // Game types without a case leave the button doing nothing.
        switch (mGameType)
        {
            case GameType.MELRATOR3A:
                GameMELRATORManager.Instance.IGotoFreeRoom();
                break;
            case GameType.SDRSBG:
                GameSBGManager.Instance.IGotoFreeRoom();
                break;
            case GameType.SDRSDZ:
                GameMultiManager.Instance.IGotoFreeRoom();
                break;
            default:
                break;
        }
    }

    void ExitEvent(GameObject btn)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }

    void EventGetLowProResurt(CMD_GP_LowPro_Return result)
    {
        // A return value of 0 is success and shows the amount stored by SetLowPInfo. Any other
        // value clears the labels and shows the server's describe string, decoded by Utility, in
        // an alert.
        if (result.cbReturnValue == 0)
        {
            TitleRuptcy.GetComponent<UILabel>().text = "恭喜你获得免费金币";
            CoinCount.text = GetCoinFree.ToString();
        }
        else
        {
            TitleRuptcy.GetComponent<UILabel>().text = string.Empty;
            CoinCount.text = string.Empty;
            UIManage.Instance.ShowAlert(string.Empty, Utility.GetPlatfromEncodingString(result.szDescribeString), true, "确定");
        }
    }
}
