// Stand-in for the Unity player: starts the stand-in servers, points Define's settings at them, loads the first
// scene, "Login", and runs frames at Application.targetFrameRate until Application.Quit or --seconds N.
//   --account NAME:PW  creates the account in the stand-in store (the operator's part)
//   --login NAME:PW    types them on the login screen once it has started and presses Login (the user's part)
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
                default:
                    return Usage();
            }
        }

        StandInServers servers = StandInServers.Start();
        foreach (string[] account in accounts)
        {
            Debug.Log("Player: account " + account[0] + (servers.Accounts.Create(account[0], account[1]) != null ? " created" : " not created (taken)"));
        }
        // The operator's accounts start with a welcome mail.
        foreach (string[] account in accounts)
        {
            servers.Accounts.Find(account[0]).Mails.Add(Mail.Welcome());
        }
        Connect(servers);

        // The scripts' assembly, which AddComponent searches by class name.
        System.Reflection.Assembly.Load("Game");
        EngineLoop.SceneHook = Scenes.Build;
        Resources.Provider = Prefabs.Build;
        Application.LoadLevel("Login");
        Stopwatch clock = Stopwatch.StartNew();
        while (!EngineLoop.QuitRequested && (seconds < 0 || clock.Elapsed.TotalSeconds < seconds))
        {
            float step = 1f / Math.Max(1, Application.targetFrameRate);
            TimeSpan start = clock.Elapsed;
            EngineLoop.RunFrame(step);
            if (login != null && Scenes.TypeLogin(login[0], login[1]))
            {
                login = null;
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
        Console.Error.WriteLine("usage: Player [--seconds N] [--account NAME:PW]... [--login NAME:PW]");
        return 2;
    }
}
