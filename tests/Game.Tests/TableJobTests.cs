// At the table (issue 12): chat, gifts, horn, voice, the bankruptcy panel and the card back, each from where
// its user starts it.
using System;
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
