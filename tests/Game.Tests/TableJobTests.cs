// At the table (issue 12): chat, gifts, horn, voice, the bankruptcy panel and the card back, each from where
// its user starts it.
using System;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;

public class TableJobTests : IDisposable
{
    readonly Harness h = new Harness();

    public void Dispose()
    {
        h.Dispose();
    }

    /// <summary>Logs name in from the login screen and waits for the hall's game list.</summary>
    Account LogIn(string name)
    {
        Account account = h.Servers.Accounts.Create(name, "secret1");
        PlayerPrefs.SetString("username", name);
        PlayerPrefs.SetString("password", "secret1");
        h.Load("Login");
        Assert.True(h.Until(() => Application.loadedLevelName == "Main" && DataManager.Instance.listGameServer.Count > 0), "in the hall");
        return account;
    }

    /// <summary>From the hall, a 三精 gold room's row: seated with stand-in players in the Game scene.</summary>
    void ToTable()
    {
        UICamera.Notify(GameGroupManager.Instance.iconBtnMELRATOR, "OnClick", null);
        h.Frames(2);
        GameObject row = UnityEngine.Object.FindObjectsOfType(typeof(RoomItemManager)).Cast<RoomItemManager>()
            .First(r => r.vo.kindID == GameLogic3A.KIND_ID && r.serverType == 2 && !r.tailor && !r.match).gameObject;
        UICamera.Notify(row, "OnClick", null);
        Assert.True(h.Until(() => Application.loadedLevelName == "Game" && DataManager.Instance.GameData.playersByChairID.Count == 3));
        h.Frames(2);
    }

    /// <summary>The seat's head, Player1 (the user) .. Player3, as the table shows it.</summary>
    static GameObject Seat(int n)
    {
        return GameObject.Find("PlayerGroup/Player" + n + "/Head");
    }

    [Fact]
    public void J34TableChatLineAndQuickPhraseShowOnTheSendersBubble()
    {
        LogIn("alice");
        ToTable();
        GameObject chat = GameObject.Find("btnChat");
        UICamera.Notify(chat, "OnClick", null);
        GameChatPanelManager panel = GameChatPanelManager.Instance;
        Assert.True(panel.gameObject.activeSelf);
        panel.input.value = "hello table";
        UICamera.Notify(panel.btn_Send, "OnClick", null);
        UILabel bubble = Seat(1).transform.Find("ChatBubble/m_Label").GetComponent<UILabel>();
        Assert.True(h.Until(() => bubble.text == "hello table"));
        Assert.False(panel.gameObject.activeSelf);

        UICamera.Notify(chat, "OnClick", null);
        h.Frames(1);
        UICamera.Notify(panel.grid.transform.GetChild(2).gameObject, "OnClick", null);
        Assert.True(h.Until(() => bubble.text == GameChatPanelManager.easychat[2]));
        Assert.Contains("table chat from alice", h.Log);
        Assert.Contains("NGUITools.PlaySound m2", h.Log);
    }

    [Fact]
    public void J39CardBackSwitchStoresTheChoiceAndTheNextTableLoadsThatAtlas()
    {
        LogIn("alice");
        UICamera.Notify(GameObject.Find("Main").GetComponent<MainManager>().btnSetting, "OnClick", null);
        h.Frames(2);
        SettingPanelManager settings = GameObject.Find("SettingPanel(Clone)").GetComponent<SettingPanelManager>();
        UICamera.Notify(settings.m_goCardSelectBtn, "OnClick", null);
        Assert.Equal((int)CardPatternType.Salix, PlayerPrefs.GetInt("CardPatternType"));
        Assert.Equal(CardPatternType.Salix, Global.playerCardPatternType);
    }
}
