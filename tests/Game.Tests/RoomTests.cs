/*
 * Walks players through generated room scenes and checks exits, room clearing, the enemy radar and
 * room dressing. Room builds a room scene's objects under an inactive root and then activates it,
 * so they all wake together. The two scene-change tests hook SceneManager.sceneLoaded to build a
 * room each time a scene loads, then drive movement and check where the player lands and which
 * exits lock. Console output goes into log for each test and is restored in Dispose, and each test
 * ends by checking that no "Exception" text was written.
 */
using System;
using System.IO;
using System.Linq;
using NorbeVex;
using Rewired;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using Cinemachine.PostFX;
using Xunit;
using Object = UnityEngine.Object;
using Type = ExitObject.ExitType;

public class RoomTests : EngineTest, IDisposable
{
    readonly TextWriter stdout = Console.Out;
    readonly StringWriter log = new StringWriter();
    public RoomTests() { Console.SetOut(log); }
    public void Dispose() { Console.SetOut(stdout); }

    static GameController Game => GameController.SharedInstance;
    static string SceneName => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Passes when at lies within 0.31 of (x, y). The failure message shows the actual position.
    /// </summary>
    static void Near(float x, float y, Vector3 at) => Assert.True((new Vector3(x, y) - at).magnitude <= 0.31f, $"{at}");
    static bool AreaClear => PoolManager.SharedInstance.transform.Find("AREACLEAR").gameObject.activeSelf;
    static RoomExit At(Type type) => Object.FindObjectsOfType<RoomExit>().Single(e => e.type == type);
    // Closed: trigger off and every block wall locked (open: the reverse).
    static bool Closed(ExitObject exit, bool closed = true) => exit.GetComponent<Collider2D>().enabled != closed
        && exit.GetComponentsInChildren<Animator>().All(a => a.currentState == (closed ? "Lock" : "Unlock"));

    static GameObject Body(int i)
    {
        ReInput.players.GetPlayer(i).SetLastActiveController(ControllerType.Joystick);
        return Game.CreatePlayer(i, i, ReInput.players.GetPlayer(i));
    }

    static GameObject Thing(string name, GameObject parent, float x, float y, params System.Type[] with)
    {
        var go = new GameObject(name, with);
        if (parent) go.transform.SetParent(parent.transform, false);
        go.transform.position = new Vector3(x, y);
        return go;
    }

    // An exit 6 units out on its side.
    static T Exit<T>(GameObject room, Type type) where T : ExitObject
    {
        // Top and Right sit at +6, and Bottom and Left at −6. Vertical exits use the y axis and
        // the others use x, so for example Left lands at (−6, 0).
        float d = type == Type.Top || type == Type.Right ? 6 : -6;
        bool v = type == Type.Top || type == Type.Bottom;
        var go = Thing(type.ToString(), room, v ? 0 : d, v ? d : 0, typeof(SpriteRenderer), typeof(BoxCollider2D));
        // The exit's collider is a trigger so the player can walk into it.
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        var exit = go.AddComponent<T>();
        exit.type = type;
        return exit;
    }

    // A room scene's objects, awakened together: "Terrain" with LevelRoom, tilemap and exits, the pathfinder, an enemy.
    static (LevelRoom, GameObject) Room(bool boss, params Type[] exits)
    {
        // The root is tagged Terrain and deactivated before LevelRoom, the exits and the tilemap
        // are added.
        var root = Thing("Room", null, 0, 0, typeof(AstarPath));
        root.tag = "Terrain";
        root.SetActive(false);
        var room = root.AddComponent<LevelRoom>();
        (room.levelType, room.isBossRoom) = (LevelType.Forest, boss);
        // Boss rooms get NoBGM, which the first test sees as no current BGM.
        if (boss) root.AddComponent<NoBGM>();
        room.exitList = exits.Select(t => Exit<RoomExit>(root, t)).ToList();
        // The tilemap holds one block of 16 × 16 cells starting at (−8, −8).
        Thing("Tilemap", root, 0, 0, typeof(Tilemap)).GetComponent<Tilemap>().tiles.Add(new Tilemap.CellBlock { x = -8, y = -8, width = 16, height = 16 });
        // The enemy is created on its own, outside the room root, at (3, 3).
        var enemy = Enemy(3, 3);
        root.SetActive(true);
        return (room, enemy);
    }

    static GameObject Enemy(float x, float y) => Thing("Enemy", null, x, y, typeof(SpriteRenderer), typeof(CreatureObject));

    [Fact]
    public void TheForestExitLeadsThroughThreeRandomRoomsClearedOneAfterAnotherToTheBossRoom()
    {
        // body is player 0. fallen is player 1, killed below to check that a dead player's body is
        // hidden on every scene change.
        GameObject body = Body(0), fallen = Body(1);
        Game.StartGame();
        LevelRoom room = null;
        GameObject enemy = null;
        // Each loaded scene gets a fresh room with Top, Left and Bottom exits, and only
        // Forest_Boss is a boss room. room and enemy are reassigned each time, so the loop always
        // sees the current ones.
        SceneManager.sceneLoaded += (s, m) => (room, enemy) = Room(s.name == "Forest_Boss", Type.Top, Type.Left, Type.Bottom);
        // A Top exit in the starting area assigns the Forest level, and walking up reaches it
        // first.
        Exit<AssignExit>(new GameObject("Basement"), Type.Top).assignLevel = LevelType.Forest;
        EngineLoop.Frame();
        fallen.GetComponentInChildren<PlayerController>().Dead();

        var seen = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 4; i++)
        {
            // Walks up into the open exit at the top; the fallen player's body stays behind, hidden.
            ReInput.players.GetPlayer(0).SetAxis("Vertical", 1);
            string from = SceneName;
            // Holding up moves the player into the open top exit. The loop waits up to 3 s for the
            // scene name to change.
            Assert.True(EngineLoop.RunUntil(() => SceneName != from, 3f));
            ReInput.players.GetPlayer(0).SetAxis("Vertical", 0);
            seen.Add(SceneName);
            Assert.False(fallen.activeSelf);

            // In through the bottom exit, opposite the one left by (not the first other one), in a 0.7 s cutscene; then every exit is closed.
            EngineLoop.Run(0.65f);
            Assert.True(Game.IsInCutscene);
            EngineLoop.Run(0.1f);
            Assert.False(Game.IsInCutscene);
            // Entering at the bottom exit (y = −6) puts the player 1.28 inside it, at y = −4.72.
            Near(0, -6 + 1.28f, body.transform.position);
            Assert.True(Closed(At(Type.Top)) && Closed(At(Type.Bottom)));
            Assert.Empty(Object.FindObjectsOfType<TreasureChest>());
            // The three ordinary rooms play the forest music, and the boss room, which has NoBGM,
            // plays none.
            Assert.Equal(i < 3 ? "BGM_Forest" : null, BGMManager.SharedInstance.CurrentBGM);

            // The last enemy falls: the room's chest shows beside the player, the top exit opens (not the entrance), "AREACLEAR" shows.
            EngineLoop.Run(0.5f);
            enemy.SetActive(false);
            EngineLoop.Frame();
            var chest = Assert.Single(Object.FindObjectsOfType<TreasureChest>());
            Assert.Equal(i < 3 ? "Normal" : "Pro", chest.quality.ToString());
            // The chest appears 1 unit from the player.
            Assert.InRange(Vector3.Distance(chest.transform.position, body.transform.position), 0.99f, 1.01f);
            Assert.Same(chest, Game.NearbyInteractiveObject(chest.transform.position));
            Assert.True(Closed(At(Type.Top), false) && Closed(At(Type.Bottom)));
            Assert.True(AreaClear);
        }
        // The first three rooms, in any order, are the three forest rooms once each, and the boss
        // room is always the fourth.
        Assert.Equal(new[] { "Forest_01", "Forest_02", "Forest_03" }, seen.Take(3).OrderBy(n => n));
        Assert.Equal("Forest_Boss", seen[3]);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void ARestartEntersByTheFirstExitAndClosedExitsLetNobodyThrough()
    {
        Body(1);
        EngineLoop.Frame();
        // Only player 1 exists when the forest restart is requested. The sceneLoaded handler added
        // next runs for the scenes loaded during the following second.
        Game.RestartGame(LevelType.Forest);
        LevelRoom room = null;
        GameObject enemy = null;
        SceneManager.sceneLoaded += (s, m) =>
        {
            if (s.name == "RestartProcess")
            {
                // The RestartProcess scene only gets its RestartProcess object, and no room is
                // built there.
                new GameObject("RestartProcess").AddComponent<RestartProcess>().fadeOutTexture = new Texture2D();
                return;
            }
            (room, enemy) = Room(false, Type.Left, Type.Right);
            // Besides the Left and Right room exits, an assigned exit sits at the top and a scene
            // exit to Shop sits at the bottom.
            room.assignExit = Exit<AssignExit>(room.gameObject, Type.Top);
            Exit<TargetSceneExit>(room.gameObject, Type.Bottom).sceneName = "Shop";
        };
        EngineLoop.Run(1f);
        Transform body = Game.players.Single().transform.parent;
        Assert.Equal(1, Game.players[0].characterIndex);
        // Entry is through the first exit in exitList, Left, at x = −6 + 1.28 = −4.72.
        Near(-6 + 1.28f, 0, body.position);
        string here = SceneName;

        // Neither a closed room exit nor the closed assigned exit takes the player anywhere; clearing opens both.
        foreach (var exit in new ExitObject[] { At(Type.Right), room.assignExit })
        {
            // Placing the body right on each locked exit for 0.2 s leaves the scene unchanged.
            body.position = exit.transform.position;
            EngineLoop.Run(0.2f);
            Assert.Equal(here, SceneName);
        }
        // The body is moved to the centre, off every exit, before the room is cleared.
        body.position = Vector3.zero;
        enemy.SetActive(false);
        EngineLoop.Run(0.2f);
        // Clearing opens Right and the assigned exit, while Left, the way in, stays locked.
        Assert.True(Closed(At(Type.Right), false) && Closed(room.assignExit, false) && Closed(At(Type.Left)));

        // A scene exit is never locked and loads its scene.
        body.position = new Vector3(0, -6);
        // (0, −6) is the Shop exit's position, and standing there loads Shop.
        EngineLoop.Run(0.2f);
        Assert.Equal("Shop", SceneName);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void AfterSixSecondsWithNoEnemyInViewTheRadarPointsFromTheCameraAtTheNearestOne()
    {
        Game.StartGame();
        var radar = Object.FindObjectOfType<UIEnemyRadar>();
        // One enemy is 20 units up and the other 40 to the left, so the nearer one is up.
        Enemy(0, 20);
        var other = Enemy(-40, 0);
        EngineLoop.Run(5.9f);
        Assert.Equal(0f, radar.main.color.a);
        EngineLoop.Run(0.7f);
        // After 6 s with no enemy in view the radar shows at the top edge (0, 600), with its
        // indicator at 90°, toward the enemy at (0, 20).
        Assert.Equal(1f, radar.main.color.a);
        Assert.Equal(new Vector2(0, 600), radar.main.rectTransform.anchoredPosition);
        Assert.Equal(90f, radar.indicator.rectTransform.eulerAngles.z, 3);

        // With the camera at (−25, 0), the left enemy is 15 away and the upper one is √(25² + 20²)
        // ≈ 32 away, so the radar moves to the left edge.
        Game.mainCamera.SetPosition(new Vector3(-25, 0));
        EngineLoop.Frame();
        Assert.Equal(new Vector2(-600, 0), radar.main.rectTransform.anchoredPosition);

        // An enemy in view hides it.
        other.transform.position = new Vector3(-25, 2);
        // Moved to (−25, 2), near the camera, the enemy hides the radar within 0.6 s.
        EngineLoop.Run(0.6f);
        Assert.Equal(0f, radar.main.color.a);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void ASafeRoomHasNoChestAndItsDressingShowsOneWeightedLayerAndTakesTheLevelsLook()
    {
        var fx = Game.mainCamera.GetComponent<CinemachinePostFX>();
        PostProcessingProfile forest = ScriptableObject.CreateInstance<PostProcessingProfile>(), rain = ScriptableObject.CreateInstance<PostProcessingProfile>();
        Game.StartGame();
        // A room with no exits, marked safe, with its enemy removed.
        var (safe, enemy) = Room(false);
        safe.isSafeRoom = true;
        enemy.SetActive(false);
        var dress = Thing("Dressing", null, 0, 0);
        dress.SetActive(false);
        // There is one post-processing profile per level type, and this Forest room uses forest.
        dress.AddComponent<PostProcessManager>().postConfigs = new[] {
            new PostProfileAsset { type = LevelType.Basement, post = rain }, new PostProfileAsset { type = LevelType.Forest, post = forest } };
        var (items, weather) = (dress.AddComponent<RoomItemGroup>(), dress.AddComponent<WeatherGroup>());
        // Each group gets two layers with spawnRate 0 and 1, so only the rate-1 layer can be
        // chosen, and that weather layer carries the rain profile.
        foreach (float w in new[] { 0f, 1f })
        {
            Thing("Items", dress, 0, 0, typeof(RoomItemLayer)).GetComponent<RoomItemLayer>().spawnRate = w;
            var layer = Thing("Weather", dress, 0, 0, typeof(WeatherLayer)).GetComponent<WeatherLayer>();
            (layer.spawnRate, layer.profile) = (w, w > 0 ? rain : forest);
        }
        items.layerList = dress.GetComponentsInChildren<RoomItemLayer>(true).ToList();
        weather.layerList = dress.GetComponentsInChildren<WeatherLayer>(true).ToList();
        // On activation the level's profile, forest, is applied and one layer in each group is
        // turned on.
        dress.SetActive(true);
        Assert.Same(forest, fx.m_Profile);
        Assert.Equal(new[] { false, true }, items.layerList.Select(l => l.gameObject.activeSelf));
        Assert.Equal(new[] { false, true }, weather.layerList.Select(l => l.gameObject.activeSelf));

        // The chosen weather's look replaces the level's.
        EngineLoop.Frame();
        Assert.Same(rain, fx.m_Profile);
        // Although no enemy remains, the safe room spawns no chest and AREACLEAR stays hidden.
        Assert.Empty(Object.FindObjectsOfType<TreasureChest>());
        Assert.False(AreaClear);
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
