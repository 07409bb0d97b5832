// Stand-in for the prefabs of the shop, the exchange and the invite reward (not in the project): what they hold
// beyond their scripts' references, as the scripts read it.
using UnityEngine;

public static partial class Prefabs
{
    // SafeBoxManager: the slider's track runs from LPoint to RPoint, 760 units (pixels) long
    static void FillSafeBox(GameObject go)
    {
        go.GetComponent<SafeBoxManager>().RPoint.transform.localPosition = new Vector3(760, 0, 0);
    }

    // PayManager: the tab buttons are told apart by their own caption; panels and highlights in Pay, Coin, Prop,
    // VIP order, the 元宝 tab shown first
    static void FillPayPanel(GameObject go)
    {
        PayManager pay = go.GetComponent<PayManager>();
        string[] captions = { "元 宝", "金 币", "道 具", "VIP" };
        GameObject[] buttons = { pay.btnPay, pay.btnCoin, pay.btnProp, pay.btnVIP };
        string[] scripts = { "YuanBaoManager", "CoinManager", "ShopPropManager", "VIPManager" };
        pay.panels = new GameObject[4];
        pay.btnGroup = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            buttons[i].AddComponent<UILabel>().text = captions[i];
            pay.panels[i] = Scenes.Child(go, scripts[i], null);
            Scenes.Add(pay.panels[i], scripts[i]);
            pay.btnGroup[i] = Scenes.Child(go, scripts[i] + "On", null);
            pay.panels[i].SetActive(i == 0);
            pay.btnGroup[i].SetActive(i == 0);
        }
    }

    // ChoosePayMethod shows the pay mask while an order is out; AndroidCallback hides it by its name, "mask"
    static void FillChoosePayMethod(GameObject go)
    {
        GameObject mask = go.GetComponent<ChoosePayMethod>().PayMask;
        mask.name = "mask";
        mask.SetActive(false);
    }

    // ExchangeManager: the prizes and the records, shown by its Start
    static void FillExchangePanel(GameObject go)
    {
        ExchangeManager exchange = go.GetComponent<ExchangeManager>();
        string[] scripts = { "ExchangeEntityManager", "ExchangeRecordManager" };
        exchange.panels = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            exchange.panels[i] = Scenes.Child(go, scripts[i], null);
            Scenes.Add(exchange.panels[i], scripts[i]);
            exchange.panels[i].SetActive(false);
        }
    }

    // Invatereward reads the card number off the label of the input the user types in
    static void FillInvateReward(GameObject go)
    {
        Invatereward invite = go.GetComponent<Invatereward>();
        invite.lb_CardNumber.gameObject.AddComponent<UIInput>().label = invite.lb_CardNumber;
    }
}
