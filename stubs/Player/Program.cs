// Stand-in for the Unity player: loads the first scene, "Login", and runs frames at Application.targetFrameRate
// until Application.Quit or --seconds N.
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        double seconds = -1;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seconds" && i + 1 < args.Length)
            {
                seconds = double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                Console.Error.WriteLine("usage: Player [--seconds N]");
                return 2;
            }
        }

        // The scripts' assembly, which AddComponent searches by class name.
        System.Reflection.Assembly.Load("Game");
        EngineLoop.SceneHook = Scenes.Build;
        Application.LoadLevel("Login");
        Stopwatch clock = Stopwatch.StartNew();
        while (!EngineLoop.QuitRequested && (seconds < 0 || clock.Elapsed.TotalSeconds < seconds))
        {
            float step = 1f / Math.Max(1, Application.targetFrameRate);
            TimeSpan start = clock.Elapsed;
            EngineLoop.RunFrame(step);
            TimeSpan left = TimeSpan.FromSeconds(step) - (clock.Elapsed - start);
            if (left > TimeSpan.Zero)
            {
                Thread.Sleep(left);
            }
        }
        Debug.Log("Player: stopped after " + clock.Elapsed.TotalSeconds.ToString("0.0") + " s");
        Console.Out.Flush();
        // Socket threads of the scripts must not keep the process alive.
        Environment.Exit(0);
        return 0;
    }
}
