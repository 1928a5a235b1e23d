using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;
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

    // One press of a button: down for a frame, then up for a frame.
    protected static void Press(Rewired.Player input, string button)
    {
        input.SetButton(button, true);
        EngineLoop.Frame();
        input.SetButton(button, false);
        EngineLoop.Frame();
    }

    // A room as its scene holds it: "Terrain" with the pathfinder and LevelRoom, and, for half > 0, a tilemap
    // painted from -half to half.
    protected static LevelRoom NewRoom(int half = 0, bool safe = true, bool boss = false)
    {
        var room = new GameObject("Room") { tag = "Terrain" };
        room.AddComponent<AstarPath>();
        var lr = room.AddComponent<LevelRoom>();
        (lr.isSafeRoom, lr.isBossRoom, lr.exitList) = (safe, boss, new List<RoomExit>());
        if (half > 0)
        {
            var map = new GameObject("Tilemap").AddComponent<Tilemap>();
            map.transform.SetParent(room.transform, false);
            map.tiles.Add(new Tilemap.CellBlock { x = -half, y = -half, width = 2 * half, height = 2 * half });
        }
        return lr;
    }
}
