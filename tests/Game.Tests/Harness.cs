// What the tests share: a fresh engine and persistent-data folder, the stand-in servers with Define pointed at
// them, and frame stepping. Tests run one at a time, since the engine and the scripts' singletons are static.
using System;
using System.IO;
using System.Threading;
using Server;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class Harness : IDisposable
{
    public readonly StandInServers Servers;
    public readonly string DataPath;
    static readonly StringWriter _log = new StringWriter();
    static readonly TextWriter _out = Capture();

    public Harness(bool servers = true)
    {
        EngineLoop.Reset();
        // this test's output only: a log kept from every test before it made each read copy hundreds of MB
        lock (_out)
        {
            _log.GetStringBuilder().Clear();
        }
        // A fresh process: a test that left a table before the hall came up left this set, and the hall would open on the rooms.
        Global.isExitRoom = false;
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", DataPath);
        EngineLoop.SceneHook = Scenes.Build;
        Resources.Provider = Prefabs.Build;
        if (servers)
        {
            Servers = StandInServers.Start();
            Program.Connect(Servers);
        }
    }

    /// <summary>What the scripts and stand-ins printed since this harness was made.</summary>
    public string Log
    {
        get
        {
            lock (_out)
            {
                return _log.ToString();
            }
        }
    }

    static TextWriter Capture()
    {
        // Synchronized writers lock on themselves, so reading under lock (_out) sees whole lines.
        TextWriter output = TextWriter.Synchronized(_log);
        Console.SetOut(output);
        return output;
    }

    /// <summary>Runs n frames of 1/30 s.</summary>
    public void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineLoop.RunFrame(1f / 30);
        }
    }

    /// <summary>Runs frames, letting sockets and HTTP work in real time, until done() or the seconds run out.</summary>
    public bool Until(Func<bool> done, float seconds = 10)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.UtcNow > end)
            {
                return false;
            }
            EngineLoop.RunFrame(1f / 30);
            Thread.Sleep(5);
        }
        return true;
    }

    /// <summary>Runs frames of 1/30 s, pausing now and then for the links (a round's many frames), until done() or the seconds run out.</summary>
    public bool Play(Func<bool> done, float seconds = 30)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        for (int i = 0; !done(); i++)
        {
            if (DateTime.UtcNow > end)
            {
                return false;
            }
            EngineLoop.RunFrame(1f / 30);
            if (i % 4 == 0)
            {
                Thread.Sleep(1);
            }
        }
        return true;
    }

    /// <summary>Loads a scene as the Player does and runs frames until it is built.</summary>
    public void Load(string level)
    {
        Application.LoadLevel(level);
        Frames(1);
    }

    /// <summary>Boots the Login scene until the version check has taken LoadRes away.</summary>
    public void Boot()
    {
        Load("Login");
        Assert.True(Until(() => GameObject.Find("LoadRes") == null), "the boot checks and the version check end");
    }

    /// <summary>Types the name and password on the login screen and taps its login button.</summary>
    public static void TypeLogin(string name, string password)
    {
        LoginManager.Instance.iptLoginUsername.GetComponent<UIInput>().value = name;
        LoginManager.Instance.iptLoginPassword.GetComponent<UIInput>().value = password;
        Click(LoginManager.Instance.btnLogin);
    }

    /// <summary>Runs frames until the hall has its game list (and what more asks), then one for its pages to start.</summary>
    public bool InHall(Func<bool> more = null)
    {
        bool inHall = Until(() => Application.loadedLevelName == "Main" && DataManager.Instance.listGameServer.Count > 0
            && (more == null || more()));
        // the hall's pages have started (wired their buttons)
        Frames(1);
        return inHall;
    }

    /// <summary>Boots, logs the account in from the login screen and waits in the hall.</summary>
    public void ToHall(string name, string password, Func<bool> more = null)
    {
        Boot();
        TypeLogin(name, password);
        Assert.True(InHall(more), "in the hall");
    }

    /// <summary>Taps a button as NGUI's camera does.</summary>
    public static void Click(GameObject button)
    {
        UICamera.Notify(button, "OnClick", null);
    }

    /// <summary>The text of the alert shown, or null.</summary>
    public static string AlertText()
    {
        GameObject alert = GameObject.Find("AlertPrefab(Clone)");
        return alert == null ? null : alert.GetComponent<AlertController>().alertContent.text;
    }

    public void Dispose()
    {
        if (SocketManage.Instance != null)
        {
            SocketManage.Instance.CloseSoket();
        }
        EngineLoop.Reset();
        // A fresh process starts with empty packet queues.
        SendHandler.Clear();
        ReceiveHandler.Clear();
        gotye.GotyeAPI.Reset();
        if (Servers != null)
        {
            Servers.Dispose();
        }
        try
        {
            Directory.Delete(DataPath, true);
        }
        catch (IOException)
        {
        }
    }
}
