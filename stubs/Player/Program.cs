// Stand-in for the Unity player: starts the stand-in servers, points Define's settings at them, loads the first
// scene, "Login", and runs frames at Application.targetFrameRate until Application.Quit or --seconds N.
//   --account NAME:PW[:SCORE[:INGOTS[:TICKETS]]]  creates the account in the stand-in store, with its coins,
//                      元宝 and 奖券 (the operator's part)
//   --login NAME:PW    types them on the login screen once it has started and presses Login (the user's part)
//   --version VER[:FORCE[:URL]]  the version the web service offers, FORCE 1 when updating is forced, and its
//                      download address (the operator's part)
//   --input FILE       plays the user's taps, keys and the device's callbacks from FILE (InputScript)
using System;
using System.Collections.Generic;
using System.Threading;
using Server;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;

public static class Program
{
    public static int Main(string[] args)
    {
        double seconds = -1;
        List<string[]> accounts = new List<string[]>();
        string[] login = null;
        string input = null;
        string[] version = null;
        if (args.Length % 2 != 0)
        {
            return Usage();
        }
        for (int i = 0; i < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--seconds":
                    seconds = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "--account":
                    accounts.Add(NameAndPassword(args[i + 1]));
                    break;
                case "--login":
                    login = NameAndPassword(args[i + 1]);
                    break;
                case "--version":
                    version = args[i + 1].Split(new[] { ':' }, 3);
                    break;
                case "--input":
                    input = args[i + 1];
                    break;
                default:
                    return Usage();
            }
        }

        StandInServers servers = StandInServers.Start();
        foreach (string[] account in accounts)
        {
            // PW[:SCORE[:INGOTS[:TICKETS]]]
            string[] money = account[1].Split(':');
            Account created = servers.Accounts.Create(account[0], money[0]);
            Debug.Log("Player: account " + account[0] + (created != null ? " created" : " not created (taken)"));
            if (created != null)
            {
                created.Score = money.Length > 1 ? long.Parse(money[1]) : created.Score;
                created.GamePoint = money.Length > 2 ? long.Parse(money[2]) : created.GamePoint;
                created.Tickets = money.Length > 3 ? int.Parse(money[3]) : created.Tickets;
                // an account named by a phone number was registered with that phone (TelToeReg)
                if (System.Text.RegularExpressions.Regex.IsMatch(account[0], "^1[0-9]{10}$"))
                {
                    created.Phone = account[0];
                }
                // The operator's accounts start with a welcome mail.
                created.Mails.Add(Mail.Welcome());
            }
        }
        if (version != null)
        {
            servers.Web.Version = version[0];
            servers.Web.Force = version.Length > 1 ? version[1] : servers.Web.Force;
            servers.Web.UpdateUrl = version.Length > 2 ? version[2] : servers.Web.UpdateUrl;
        }
        Connect(servers);

        // The scripts' assembly, which AddComponent searches by class name.
        System.Reflection.Assembly.Load("Game");
        EngineLoop.SceneHook = Scenes.Build;
        Resources.Provider = Prefabs.Build;
        InputScript script = input != null ? new InputScript(input, servers) : null;
        Application.LoadLevel("Login");
        Stopwatch clock = Stopwatch.StartNew();
        while (!EngineLoop.QuitRequested && (seconds < 0 || clock.Elapsed.TotalSeconds < seconds))
        {
            float step = 1f / Math.Max(1, Application.targetFrameRate);
            TimeSpan start = clock.Elapsed;
            if (script == null || !script.Paused)
            {
                EngineLoop.RunFrame(step);
                // what the frame made starts before the taps reach it
                EngineLoop.RunStarts();
            }
            if (login != null && Scenes.TypeLogin(login[0], login[1]))
            {
                login = null;
            }
            if (script != null)
            {
                script.Step();
            }
            TimeSpan left = TimeSpan.FromSeconds(step) - (clock.Elapsed - start);
            if (left > TimeSpan.Zero)
            {
                Thread.Sleep(left);
            }
        }
        Debug.Log("Player: stopped after " + clock.Elapsed.TotalSeconds.ToString("0.0") + " s");
        servers.Dispose();
        Console.Out.Flush();
        // Socket threads of the scripts must not keep the process alive.
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Points the client's settings at the stand-in servers.</summary>
    public static void Connect(StandInServers servers)
    {
        Define.LOGIN_SERVER_HOST = "127.0.0.1";
        Define.LOGIN_SERVER_PORT = servers.Login.Port;
        Define.Web_server = servers.Web.Url;
        Define.AVATAR_SERVER = servers.Web.Url + "/";
    }

    static string[] NameAndPassword(string arg)
    {
        int colon = arg.IndexOf(':');
        if (colon <= 0)
        {
            Environment.Exit(Usage());
        }
        return new[] { arg.Substring(0, colon), arg.Substring(colon + 1) };
    }

    static int Usage()
    {
        Console.Error.WriteLine("usage: Player [--seconds N] [--account NAME:PW[:SCORE[:INGOTS[:TICKETS]]]]... [--login NAME:PW] [--version VER[:FORCE[:URL]]] [--input FILE]");
        return 2;
    }
}
