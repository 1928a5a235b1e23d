using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts every test on a fresh engine with an empty prefs folder.
public abstract class EngineTest
{
    protected EngineTest()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
        EngineLoop.Reset();
        Application.systemLanguage = SystemLanguage.English;
    }
}
