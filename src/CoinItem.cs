/*
 * One row of the coin exchange list. CoinManager calls SetInfo, which fills the labels and keeps
 * the item id and ingot price. PayEvent copies these into Global for the confirm step. If gameGold
 * is below the price, it offers to jump to the recharge tab; otherwise it opens a message box
 * whose confirm button runs CertainPayGoldToCoin.Instance.SureEvent.
 */
using UnityEngine;

public class CoinItem : MonoBehaviour {

    public GameObject btnPay;
    public UILabel Pic;
    public UILabel CoinNumber;
    public UILabel Money;
    private GameObject Btn;
    private string arrays;
    private string ID;
    //改变
    public string AddCoinNumber;
    public int RemoveGold;

    // Use this for initialization
    void Start()
    {
        if (btnPay != null)
        {
            UIEventListener.Get(btnPay).onClick = PayEvent;
        }
    }

    // Update is called once per frame
    void Update()
    { }
    //设置信息
    public void SetInfo(string gift, string gold,string id,string  Count)
    {
        CoinNumber.text = gift;
        Money.text = gold;
        ID = id;
        // This is integer division, and the row set last decides the value: a Count of 5000 and
        // gold of 2 give 2500. A gold of "0" throws, which CoinManager's catch logs, so the
        // remaining rows are not built.
        Global.Coinration = System.Convert.ToInt32(Count) / System.Convert.ToInt32(gold);

        AddCoinNumber = gift;
        RemoveGold = System.Convert.ToInt32(gold);
    }

    /// <summary>
    /// 充值金币(打开确定兑换金币窗口)
    /// </summary>
    /// <param name="btn"></param>
    private void PayEvent(GameObject btn)
    {
        Global.GoldToCoinID = ID;
        Global.CoinCount = AddCoinNumber;
        Global.GoldDir = RemoveGold.ToString();
        // The price is compared with gameGold (the ingot balance), not with gameScore.
        if (DataManager.Instance.UserData.gameGold < RemoveGold)
        {
            UIManage.Instance.ShowCommonTip("您的元宝不足", "如何获得元宝?", "可以通过商城充值元宝", "前往充值", EventOK);
        }
        else 
        {
            // Global.GoldDir and Global.CoinCount were set just above, so the prompt shows this
            // row's price and coin amount.
            UIManage.Instance.ShowMessageBox(string.Empty, "你确定要用" + Global.GoldDir + "元宝兑换" + Global.CoinCount + "吗？", SureGoldExchangeToCoin, null);
        }

    }

    private void SureGoldExchangeToCoin(GameObject btn) 
    {
        CertainPayGoldToCoin.Instance.SureEvent(btn);
    }

    private void EventOK(GameObject go)
    {
        UIManage.Instance.HideCommonTip();
        PayManager.Instance.ChangeToPay();
    }
 
}
