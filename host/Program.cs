// The start: boots the first scene as Unity would (a GameObject with SplashScene) and runs the engine loop for some seconds.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        float seconds = 5f;
        if (args.Length > 0 && !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            Console.Error.WriteLine("usage: host [seconds]");
            return 2;
        }
        new GameObject("SplashScene").AddComponent<SplashScene>();
        int frames = (int)Math.Round(seconds / EngineLoop.FrameTime);
        for (int i = 0; i < frames && !EngineLoop.Quit; i++)
        {
            try { EngineLoop.Frame(); }
            catch (Exception e) { Debug.LogException(e); }
        }
        PlayerPrefs.Save();
        if (EngineLoop.Quit) Console.WriteLine("Quit");
        return 0;
    }
}
