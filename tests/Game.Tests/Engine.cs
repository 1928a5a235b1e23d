using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts every test on a fresh engine, as a new process with an empty prefs folder.
public abstract class EngineTest
{
    protected EngineTest()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
        EngineLoop.Reset();
        // A new process: the singletons' "quitting" flags start cleared.
        foreach (var type in typeof(GameController).Assembly.GetTypes())
            type.GetField("applicationIsQuitting", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, false);
        Application.systemLanguage = SystemLanguage.English;
        // Random's start is the same on every run, so a run can be repeated.
        UnityEngine.Random.InitState(1);
    }
}
