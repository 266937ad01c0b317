using System;
using UnityEngine;

/// <summary>The start: builds the first scene, then runs frames at 60 per second until the game quits (or --frames N).</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int frames = -1;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
        Host.Boot(null);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int n = 0; n != frames && !Application.quitRequested; n++)
        {
            Engine.Frame();
            if (frames < 0)
            {
                var wait = TimeSpan.FromSeconds((n + 1) * Engine.FrameTime) - clock.Elapsed;
                if (wait > TimeSpan.Zero) System.Threading.Thread.Sleep(wait);
            }
        }
        AppData.Instance.SaveData();
    }
}
