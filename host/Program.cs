using System;
using UnityEngine;

/// <summary>
/// The start: builds the first scene, then runs frames at 60 per second until the game quits (or --frames N, or Ctrl-C);
/// the Escape key is the device's back key. At the end the game is paused and quit, as the device would do it.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int frames = -1;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; Application.Quit(); };
        Host.Boot(null);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        string shown = "";
        for (int n = 0; n != frames && !Application.quitRequested; n++)
        {
            if (!Console.IsInputRedirected && Console.KeyAvailable && Console.ReadKey(true).Key == ConsoleKey.Escape) Input.keysDown.Add(KeyCode.Escape);
            Engine.Frame();
            shown = Report(shown);
            if (frames < 0)
            {
                var wait = TimeSpan.FromSeconds((n + 1) * Engine.FrameTime) - clock.Elapsed;
                if (wait > TimeSpan.Zero) System.Threading.Thread.Sleep(wait);
            }
        }
        Engine.Quit();
    }

    /// <summary>Prints what a player would see change: the splash percentage, then the main layer's HUD.</summary>
    static string Report(string last)
    {
        var splash = UIMgr.Instance?.GetLayer<SplashLayer>(Enums.LayerId.LayerSplash);
        var main = UIMgr.Instance?.GetLayer<MainLayer>(Enums.LayerId.LayerMain);
        string now = main != null && main.gameObject.activeSelf
            ? $"Main layer: coins {Text(main, "synthesisCurCoin")}, diamonds {Text(main, "curDiamonds")}, energy {Text(main, "curEnergy")}, level {Text(main, "curLevel")}"
            : splash != null && splash.gameObject.activeSelf ? "Splash: " + Text(splash, "percentage") : last;
        if (now != last && (now.StartsWith("Main") || Time.frameCount % 10 == 0)) { Console.WriteLine(now); return now; }
        return last;
    }

    static string Text(object panel, string field) => Host.Field<UnityEngine.UI.Text>(panel, field).text;
}
