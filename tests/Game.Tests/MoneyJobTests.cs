// Money and shop: the safe box, top-up, 元宝 to coins, shop props, VIP, prizes and the invite reward,
// each from the hall's button its user taps, with the stand-in servers running.
using System;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// xUnit builds a new instance for each test and disposes it afterwards, so each test gets its own
/// Harness, servers and scene. alice is set only by Hall, which every test here calls first.
/// </summary>
public class MoneyJobTests : IDisposable
{
    readonly Harness h = new Harness();
    /// <summary>
    /// The server's own record of the account. Tests change it behind the client's back to play
    /// changes made elsewhere, and read it to check what the server kept.
    /// </summary>
    Account alice;

    public void Dispose()
    {
        h.Dispose();
    }

    /// <summary>alice with her coins, 元宝 and 奖券, logged in from the login screen and in the hall.</summary>
    void Hall(long score, long ingots, int tickets = 0, Action<Account> more = null)
    {
        // The fields are set before ToHall so that the login hands these values to the client.
        // more runs after them, for fields a test needs at login such as the safe box right, the
        // box coins or the phone.
        alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.Score = score;
        alice.GamePoint = ingots;
        alice.Tickets = tickets;
        if (more != null)
        {
            more(alice);
        }
        h.ToHall("alice", "secret1");
    }

    static T Find<T>() where T : Component
    {
        // Null when none exists, which the Until loops below treat as not yet there.
        return All<T>().FirstOrDefault();
    }

    static T[] All<T>() where T : Component
    {
        // Unity's FindObjectsOfType skips inactive objects, so a hidden panel counts as absent.
        return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }

    bool Alert(string text)
    {
        // Matches any alert with this text on screen, so it can't tell a new alert from an earlier
        // one with the same text. Where that matters, a test counts them instead.
        return h.Until(() => All<AlertController>().Any(a => a.alertContent.text == text));
    }

    UIMessagebox MessageBox(string text)
    {
        UIMessagebox box = null;
        // Fails, with the text as its message, unless a box with exactly this label appears before
        // Until gives up. The assignment inside the lambda keeps the box that was found.
        Assert.True(h.Until(() => (box = All<UIMessagebox>().FirstOrDefault(b => b.LabelContent.GetComponent<UILabel>().text == text)) != null), text);
        return box;
    }

    string HallCoins()
    {
        // The hall's coin label as text, so checks compare strings such as "5000".
        return MainManager.Instance.uiPlayerCoin.GetComponent<UILabel>().text;
    }

    /// <summary>Drags the safe box's knob halfway along its 760-pixel track (a touch, as on the device).</summary>
    void DragKnobHalfway(SafeBoxManager safe)
    {
        // NGUI takes the press on the hovered object, so the bar is made hovered before the button
        // goes down.
        UICamera.hoveredObject = safe.btn_Bar;
        Input.SetMouseButtonDown(0);
        // The touch moves 380 pixels right of the screen centre, half of the 760-pixel track. With
        // 10000 coins that sets 5000 for the box.
        Input.SetTouches(new Touch(0, new Vector2(Screen.width / 2f + 380, Screen.height / 2f), TouchPhase.Moved));
        h.Frames(1);
        // Releasing the button and clearing the touches keeps the next frames from reading a held
        // press.
        Input.SetMouseButtonUp(0);
        Input.SetTouches();
        h.Frames(1);
    }

    /// <summary>Opens the shop from the hall and waits for the named rows its tab fills.</summary>
    GameObject[] Shop(Func<PayManager, GameObject> tab, string rows, int count)
    {
        Harness.Click(MainManager.Instance.iconBtnShop);
        PayManager pay = null;
        // Waits for the shop's PayManager, then gives it one frame before its tab buttons are
        // clicked. With a null tab the shop stays on the tab it opens on, which the top-up tests
        // read as the top-up rows.
        Assert.True(h.Until(() => (pay = Find<PayManager>()) != null));
        h.Frames(1);
        if (tab != null)
        {
            Harness.Click(tab(pay));
        }
        return Rows(rows, count);
    }

    GameObject[] Rows(string name, int count)
    {
        GameObject[] rows = null;
        // Waits until exactly count active objects carry the name, so a half-filled list is never
        // returned. The names are the "(Clone)" names that Instantiate gives.
        Assert.True(h.Until(() => (rows = All<Transform>().Where(t => t.gameObject.name == name && t.gameObject.activeInHierarchy)
            .Select(t => t.gameObject).ToArray()).Length == count), name);
        // One more frame before the caller reads or clicks the rows.
        h.Frames(1);
        return rows;
    }

    [Fact]
    public void SafeBoxIsBoughtWithIngotsAndTakesAndGivesBackTheCoins()
    {
        // 25 ingots buy the box and 15 are left, so the price in this run is 10. UserRight 32 is
        // what the server then holds for alice, the same right the other box tests set up front.
        Hall(10000, 25);
        Harness.Click(MainManager.Instance.btnSafeBox);
        Harness.Click(MessageBox("是否花费" + WebService.SafeBoxPrice + "元宝购买保险箱").BtnOk);
        Assert.True(Alert("购买成功！"));
        SafeBoxManager safe = null;
        Assert.True(h.Until(() => (safe = Find<SafeBoxManager>()) != null && DataManager.Instance.UserData.gameGold == 15));
        Assert.Equal(32, alice.UserRight);

        // Half the track of 10000 coins: 5000 go into the box, leaving 5000 in the hall.
        DragKnobHalfway(safe);
        Assert.Equal("5000", safe.lb_SafeCoin.text);
        Harness.Click(safe.btn_OK);
        Assert.True(Alert("存款成功"));
        Assert.True(h.Until(() => HallCoins() == "5000" && DataManager.Instance.UserData.BankGold == 5000));
        Assert.Equal(5000, alice.BankGold);

        // Reset and OK take the whole box back: 5000 + 5000 = 10000 in the hall and 0 in the box.
        Harness.Click(safe.btn_Reset);
        Harness.Click(safe.btn_OK);
        Assert.True(Alert("取款成功"));
        Assert.True(h.Until(() => HallCoins() == "10000" && DataManager.Instance.UserData.BankGold == 0));
        Assert.Equal(0, alice.BankGold);
    }

    [Fact]
    public void AWithdrawalBeyondTheBoxIsRefused()
    {
        // The client logs in seeing 5000 coins in the box and 1000 in the hall.
        Hall(1000, 0, 0, a => { a.UserRight = 32; a.BankGold = 5000; });
        Harness.Click(MainManager.Instance.btnSafeBox);
        SafeBoxManager safe = null;
        Assert.True(h.Until(() => (safe = Find<SafeBoxManager>()) != null));
        h.Frames(1);
        // The box was emptied elsewhere since the login.
        alice.BankGold = 1000;
        // Reset and OK ask for the 5000 the client still shows, more than the server's 1000, so
        // the server refuses. The client's box is then brought down to the server's 1000, and the
        // coins stay at 1000.
        Harness.Click(safe.btn_Reset);
        Harness.Click(safe.btn_OK);
        Assert.True(Alert("操作失败，请重试重试：保险箱金币不足"));
        Assert.True(h.Until(() => DataManager.Instance.UserData.BankGold == 1000));
        Assert.Equal(1000, alice.Score);
    }
    [Fact]
    public void ATopUpIsOrderedAndTheBillingAnswersUnpaid()
    {
        Hall(10000, 5);
        // The shop opens on the top-up tab, with one row per WebService.TopUps entry; the first
        // row is the 60 one.
        GameObject[] rows = Shop(null, "PanelItem(Clone)", WebService.TopUps.Length);
        Assert.Equal("60", rows[0].GetComponent<PayItemManager>().GoldNumber.text);
        Harness.Click(rows[0].GetComponent<PayItemManager>().btnPay);
        ChoosePayMethod choose = null;
        Assert.True(h.Until(() => (choose = Find<ChoosePayMethod>()) != null));
        h.Frames(1);
        Harness.Click(choose.btn_AIPay);
        // Each pay method orders item 1 and the billing answers unpaid, so each one ends in the
        // failure alert.
        Assert.True(Alert("充值失败"));
        Harness.Click(choose.btn_IAPay);
        // Counting to 2 is needed here: Alert alone would already be true from the first failure.
        Assert.True(h.Until(() => All<AlertController>().Count(a => a.alertContent.text == "充值失败") == 2));
        Assert.Contains("onPayment(", h.Log);
        // Both orders stay unpaid on the web service, and the 5 ingots are untouched.
        Assert.Equal(2, h.Servers.Web.PayOrders("alice").Count(o => o.Item == "1" && !o.Paid));
        Assert.Equal(5, alice.GamePoint);
    }

    [Fact]
    public void ACardOrReceiptCountsOnceAndOnlyWhenCreated()
    {
        Hall(10000, 5);
        // A 60-ingot card and a 300-ingot receipt exist on the server before they are used. Each
        // counts only once: 5 + 60 + 300 = 365.
        h.Servers.Accounts.CreateCard("8800123", "4321", 60);
        h.Servers.Accounts.CreateReceipt("receipt-1", 300);
        Harness.Click(Shop(null, "PanelItem(Clone)", WebService.TopUps.Length)[0].GetComponent<PayItemManager>().btnPay);
        ChoosePayMethod choose = null;
        Assert.True(h.Until(() => (choose = Find<ChoosePayMethod>()) != null));
        h.Frames(1);
        Harness.Click(choose.btn_CardPay);
        CardsPay card = null;
        Assert.True(h.Until(() => (card = Find<CardsPay>()) != null));
        h.Frames(1);
        card.label_CardID.value = "8800123";
        card.label_CardPwd.value = "4321";
        Harness.Click(card.btn_Sure);
        Assert.True(Alert("充值成功，获得60元宝"));
        Assert.True(h.Until(() => DataManager.Instance.UserData.gameGold == 65));
        // The same card used a second time is refused.
        Harness.Click(card.btn_Sure);
        Assert.True(Alert("卡号或密码错误"));

        // Unity's SendMessage calls IOSIAPCallBack on PayObject with the receipt id. The second
        // call with the same receipt is refused.
        GameObject.Find("PayObject").SendMessage("IOSIAPCallBack", "receipt-1");
        Assert.True(Alert("充值成功"));
        GameObject.Find("PayObject").SendMessage("IOSIAPCallBack", "receipt-1");
        Assert.True(Alert("支付凭证无效"));
        Assert.Equal(365, alice.GamePoint);
    }
    [Fact]
    public void IngotsBuyACoinPackAndTooFewLeadToTheTopUpTab()
    {
        // With 20 ingots, the third pack costs more than alice has; the second costs 10 ingots for
        // 25000 coins.
        Hall(10000, 20);
        GameObject[] packs = Shop(p => p.btnCoin, "PanelCoinItem(Clone)", WebService.CoinPacks.Length);
        PayManager pay = Find<PayManager>();
        Harness.Click(packs[2].GetComponent<CoinItem>().btnPay);
        CommonTipManager tip = null;
        Assert.True(h.Until(() => (tip = Find<CommonTipManager>()) != null));
        Assert.Equal("您的元宝不足", tip.Title.text);
        // The tip's Sure button switches the shop to the top-up panel and hides the coin panel.
        Harness.Click(tip.btn_Sure);
        Assert.True(pay.panels[0].activeSelf);
        Assert.False(pay.panels[1].activeSelf);

        // Returns to the coin tab before buying the second pack.
        Harness.Click(pay.btnCoin);
        Harness.Click(packs[1].GetComponent<CoinItem>().btnPay);
        Harness.Click(MessageBox("你确定要用10元宝兑换25000金币吗？").BtnOk);
        Assert.True(Alert("兑换成功"));
        // 10000 + 25000 = 35000 coins and 20 - 10 = 10 ingots, the same on the client and on the
        // server.
        Assert.True(h.Until(() => HallCoins() == "35000" && DataManager.Instance.UserData.gameGold == 10));
        Assert.Equal(35000, alice.Score);
        Assert.Equal(10, alice.GamePoint);
    }

    [Fact]
    public void ShopPropsAreBoughtWithCoins()
    {
        Hall(10000, 0);
        // The props tab lists five items. The first, at 500 coins, is the rose, kept as prop 1001.
        GameObject[] props = Shop(p => p.btnProp, "ShopPropItem(Clone)", 5);
        Assert.Equal("500", props[0].GetComponent<ShopPropItem>().GoldCount.text);
        Harness.Click(props[0].GetComponent<ShopPropItem>().btn);
        PropCount count = null;
        Assert.True(h.Until(() => (count = Find<PropCount>()) != null));
        h.Frames(1);
        // Add raises the count to two, so the buy costs 1000: 10000 - 1000 = 9000.
        Harness.Click(count.btn_add);
        Harness.Click(count.btn_buy);
        Assert.True(Alert("恭喜你!道具购买成功"));
        Assert.True(h.Until(() => Global.RoseCount == 2 && HallCoins() == "9000"));
        Assert.Equal(2, alice.Props[1001]);
    }

    [Fact]
    public void APurchaseWithTooFewCoinsIsRefused()
    {
        // 700 coins cover one 500 prop but not two, so the client's own check passes for one and
        // fails for two.
        Hall(700, 0);
        GameObject[] props = Shop(p => p.btnProp, "ShopPropItem(Clone)", 5);
        Harness.Click(props[0].GetComponent<ShopPropItem>().btn);
        PropCount count = null;
        Assert.True(h.Until(() => (count = Find<PropCount>()) != null));
        h.Frames(1);
        // The coins were spent elsewhere since the login: the server refuses.
        alice.Score = 400;
        Harness.Click(count.btn_buy);
        Assert.True(Alert("你的道具购买失败了！"));
        Assert.False(alice.Props.ContainsKey(1001));
        // Two cost more than the client knows of: it offers the top-up tab.
        Harness.Click(count.btn_add);
        Harness.Click(count.btn_buy);
        Harness.Click(MessageBox("对不起！你的金币不足快去充值吧").BtnOk);
        Assert.True(Find<PayManager>().panels[0].activeSelf);
        Assert.Equal(400, alice.Score);
    }

    [Fact]
    public void VipIsBoughtWithIngotsAndShownInTheHall()
    {
        // The month card is the second of three. 40 - 10 left means it cost 30 ingots, and the VIP
        // mark shows in the hall by the time of the alert.
        Hall(10000, 40);
        GameObject[] cards = Shop(p => p.btnVIP, "ShopVIPItem(Clone)", 3);
        vipitem month = cards[1].GetComponent<vipitem>();
        Assert.Equal("有效期一个月", month.VIPDes.text);
        Harness.Click(month.btn);
        Assert.True(Alert("恭喜你道具购买成功"));
        Assert.True(MainManager.Instance.VIPSprite.gameObject.activeSelf);
        Assert.True(h.Until(() => DataManager.Instance.UserData.gameGold == 10));
        // The server ends VIP a month from today, and the client's Mouth field carries that
        // month's number.
        Assert.Equal(DateTime.Today.AddMonths(1), alice.VipDate);
        UserData user = DataManager.Instance.UserData;
        Assert.Equal(DateTime.Today.AddMonths(1).Month, (int)user.Mouth);
    }
    [Fact]
    public void TicketsBuyAPrizeWhichTheRecordsList()
    {
        // 300 tickets and a bound phone: the first prize costs 100, leaving 200 both on the
        // exchange panel and on the server.
        Hall(10000, 0, 300, a => a.Phone = "13800000000");
        Harness.Click(MainManager.Instance.iconBtnConversion);
        GameObject[] prizes = Rows("ExangeObjectManager(Clone)", WebService.Prizes.Length);
        Harness.Click(prizes[0].GetComponent<ExchangeEntryItem>().ExchangeButton);
        Harness.Click(MessageBox("你确定要用100奖券兑换10元话费吗？").BtnOk);
        Assert.True(Alert("恭喜你兑换成功"));
        ExchangeManager exchange = Find<ExchangeManager>();
        Assert.True(h.Until(() => exchange.GoldNumber.text == "200"));
        Assert.Equal(200, alice.Tickets);

        // The record tab then lists this one exchange under the prize's title.
        Harness.Click(exchange.btnRecord);
        GameObject record = Rows("ExchangeRecordItem(Clone)", 1)[0];
        Assert.Equal("10元话费", record.GetComponent<ExchangeRecordItem>().TitleLabel.text);
    }

    [Fact]
    public void APrizeNeedsTheTicketsAndABoundPhone()
    {
        // No phone is set here. The third prize costs more than 300 tickets and gets a tip; the
        // first is affordable but needs the phone. No tickets are taken in either case.
        Hall(10000, 0, 300);
        Harness.Click(MainManager.Instance.iconBtnConversion);
        GameObject[] prizes = Rows("ExangeObjectManager(Clone)", WebService.Prizes.Length);
        Harness.Click(prizes[2].GetComponent<ExchangeEntryItem>().ExchangeButton);
        CommonTipManager tip = null;
        Assert.True(h.Until(() => (tip = Find<CommonTipManager>()) != null));
        Assert.Equal("您的奖券不足", tip.Title.text);
        Harness.Click(prizes[0].GetComponent<ExchangeEntryItem>().ExchangeButton);
        MessageBox("你还没有绑定手机,赶紧去绑定吧");
        Assert.Equal(300, alice.Tickets);
    }

    [Fact]
    public void AnInviteCodeRewardsOnceAndOnlyWhenCreated()
    {
        Hall(10000, 0);
        // A code worth 5000 coins, usable only once.
        h.Servers.Accounts.CreateInviteCode("INV2024", 5000);
        // The profile panel, whose button opens the invite reward.
        InfomationManager profile = (InfomationManager)Scenes.Add(new GameObject("UserPanel"), "InfomationManager");
        h.Frames(1);
        Harness.Click(profile.btn_InviteReward);
        Invatereward invite = null;
        Assert.True(h.Until(() => (invite = Find<Invatereward>()) != null));
        h.Frames(1);
        invite.lb_CardNumber.GetComponent<UIInput>().value = "INV2024";
        Harness.Click(invite.btn_Bind);
        Assert.True(Alert("领取成功，获得5000金币"));
        // 10000 + 5000 = 15000. A second bind with the same code is refused, and the score stays
        // at 15000.
        Assert.True(h.Until(() => HallCoins() == "15000"));
        Harness.Click(invite.btn_Bind);
        Assert.True(Alert("邀请码无效"));
        Assert.Equal(15000, alice.Score);
    }
    [Fact]
    public void PropsAreBoughtAtTheTableFromTheSafeBox()
    {
        // The account starts with a box holding 5000 coins.
        Hall(10000, 0, 0, a => { a.UserRight = 32; a.BankGold = 5000; });
        // The game group icon is clicked through UICamera.Notify, then two frames pass for its
        // rooms to list.
        UICamera.Notify(GameGroupManager.Instance.iconBtnMELRATOR, "OnClick", null);
        h.Frames(2);
        // Picks a room of GameLogic3A's kind with serverType 2 that is neither tailor nor match,
        // then waits for the Game scene with three players seated.
        Harness.Click(All<RoomItemManager>().First(r => r.vo.kindID == GameLogic3A.KIND_ID && r.serverType == 2 && !r.tailor && !r.match).gameObject);
        Assert.True(h.Until(() => Application.loadedLevelName == "Game" && DataManager.Instance.GameData.playersByChairID.Count == 3));
        h.Frames(2);
        // The counts are taken before the table purchases, so the checks below test the change.
        int roses = Global.RoseCount;
        int bombs = Global.BombCount;
        // Two roses, then a bomb: each from a tablemate's gift panel, its buy button and the prop's slot.
        foreach (bool rose in new[] { true, false })
        {
            // Player2's head opens the gift panel for that tablemate.
            Harness.Click(GameObject.Find("PlayerGroup/Player2/Head/HeadImg/btnHeadImage"));
            PropManager gifts = null;
            Assert.True(h.Until(() => (gifts = Find<PropManager>()) != null));
            h.Frames(1);
            Harness.Click(gifts.btn_BuyProp);
            GameBuyProp shop = null;
            Assert.True(h.Until(() => (shop = Find<GameBuyProp>()) != null));
            h.Frames(1);
            Harness.Click(rose ? shop.btn_Prop1 : shop.btn_Prop4);
            SurePropCount count = null;
            Assert.True(h.Until(() => (count = Find<SurePropCount>()) != null));
            h.Frames(1);
            if (rose)
            {
                Harness.Click(count.btn_add);
            }
            Harness.Click(count.btn_buy);
            // Unity's == on a destroyed component is true, so this waits for the count panel to
            // close before the next round or the checks.
            Assert.True(h.Until(() => count == null));
        }
        Assert.Equal("恭喜你道具购买成功", Harness.AlertText());
        Assert.Equal(roses + 2, Global.RoseCount);
        Assert.Equal(bombs + 1, Global.BombCount);
        // Props 1001 and 1004, two roses and one bomb, are now held on the server.
        Assert.Equal(2, alice.Props[1001]);
        Assert.Equal(1, alice.Props[1004]);
        // the box shown is the box in the store
        Assert.Equal(3000, alice.BankGold);
        Assert.Equal(alice.BankGold, DataManager.Instance.UserData.BankGold);
    }
}
