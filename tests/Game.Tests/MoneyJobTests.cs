// Money and shop (issue 14): the safe box, top-up, 元宝 to coins, shop props, VIP, prizes and the invite reward,
// each from the hall's button its user taps, with the stand-in servers running.
using System;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MoneyJobTests : IDisposable
{
    readonly Harness h = new Harness();
    Account alice;

    public void Dispose()
    {
        h.Dispose();
    }

    /// <summary>alice with her coins, 元宝 and 奖券, logged in from the login screen and in the hall.</summary>
    void Hall(long score, long ingots, int tickets = 0, Action<Account> more = null)
    {
        alice = h.Servers.Accounts.Create("alice", "secret1");
        alice.Score = score;
        alice.GamePoint = ingots;
        alice.Tickets = tickets;
        if (more != null)
        {
            more(alice);
        }
        h.Load("Login");
        Assert.True(h.Until(() => GameObject.Find("LoadRes") == null));
        LoginManager.Instance.iptLoginUsername.GetComponent<UIInput>().value = "alice";
        LoginManager.Instance.iptLoginPassword.GetComponent<UIInput>().value = "secret1";
        Click(LoginManager.Instance.btnLogin);
        Assert.True(h.Until(() => Application.loadedLevelName == "Main" && DataManager.Instance.listGameServer.Count > 0));
    }

    static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnClick", null);
    }

    static T Find<T>() where T : Component
    {
        return All<T>().FirstOrDefault();
    }

    static T[] All<T>() where T : Component
    {
        return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }

    bool Alert(string text)
    {
        return h.Until(() => All<AlertController>().Any(a => a.alertContent.text == text));
    }

    UIMessagebox MessageBox(string text)
    {
        UIMessagebox box = null;
        Assert.True(h.Until(() => (box = All<UIMessagebox>().FirstOrDefault(b => b.LabelContent.GetComponent<UILabel>().text == text)) != null), text);
        return box;
    }

    string HallCoins()
    {
        return MainManager.Instance.uiPlayerCoin.GetComponent<UILabel>().text;
    }

    /// <summary>Drags the safe box's knob to the right end (a touch, as on the device).</summary>
    void DragKnobRight(SafeBoxManager safe)
    {
        UICamera.hoveredObject = safe.btn_Bar;
        Input.SetMouseButtonDown(0);
        Input.SetTouches(new Touch(0, new Vector2(Screen.width, Screen.height / 2f), TouchPhase.Moved));
        h.Frames(1);
        Input.SetMouseButtonUp(0);
        Input.SetTouches();
        h.Frames(1);
    }

    [Fact]
    public void J40SafeBoxIsBoughtWithIngotsAndTakesAndGivesBackTheCoins()
    {
        Hall(10000, 25, 0, a => a.UserRight = 0);
        Click(MainManager.Instance.btnSafeBox);
        Click(MessageBox("是否花费" + WebService.SafeBoxPrice + "元宝购买保险箱").BtnOk);
        Assert.True(Alert("购买成功！"));
        SafeBoxManager safe = null;
        Assert.True(h.Until(() => (safe = Find<SafeBoxManager>()) != null && DataManager.Instance.UserData.gameGold == 15));
        Assert.Equal(32, alice.UserRight);

        DragKnobRight(safe);
        Assert.Equal("10000", safe.lb_SafeCoin.text);
        Click(safe.btn_OK);
        Assert.True(Alert("存款成功"));
        Assert.True(h.Until(() => HallCoins() == "0" && DataManager.Instance.UserData.BankGold == 10000));
        Assert.Equal(10000, alice.BankGold);

        Click(safe.btn_Reset);
        Click(safe.btn_OK);
        Assert.True(Alert("取款成功"));
        Assert.True(h.Until(() => HallCoins() == "10000" && DataManager.Instance.UserData.BankGold == 0));
        Assert.Equal(0, alice.BankGold);
    }

    [Fact]
    public void J40AWithdrawalBeyondTheBoxIsRefused()
    {
        Hall(1000, 0, 0, a => a.BankGold = 5000);
        Click(MainManager.Instance.btnSafeBox);
        SafeBoxManager safe = null;
        Assert.True(h.Until(() => (safe = Find<SafeBoxManager>()) != null));
        h.Frames(1);
        // The box was emptied elsewhere since the login.
        alice.BankGold = 1000;
        Click(safe.btn_Reset);
        Click(safe.btn_OK);
        Assert.True(Alert("操作失败，请重试重试：保险箱金币不足"));
        Assert.True(h.Until(() => DataManager.Instance.UserData.BankGold == 1000));
        Assert.Equal(1000, alice.Score);
    }
}
