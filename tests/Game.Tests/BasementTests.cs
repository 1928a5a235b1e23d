/*
 * Builds the Basement scene's objects under one root as the scene holds them, then drives frames
 * and timelines through EngineLoop. The tests expect loading to unpause the game and chain the
 * intro into the holding timeline, and a start press to hand the keyboard and the selector's input
 * list to whoever pressed. They also expect submenus to disable the buttons until closed, exit to
 * quit or be hidden on Switch, and shops and save loaders to show saved progress on each start.
 */
using System;
using System.Linq;
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

public class BasementTests : EngineTest
{
    /// <summary>
    /// Creates a named child; the tests look objects up by these names, so renaming one breaks
    /// root.Find paths such as "WeaponShop/NPC".
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }
    static T Add<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

    // The Basement scene's objects as the scene holds them, awakened together as a scene load does.
    static BasementScene LoadBasement()
    {
        var root = new GameObject("Basement");
        // Kept inactive until every field below is set, so no component's Awake, OnEnable or Start
        // runs against a half-built scene.
        root.SetActive(false);
        var scene = root.AddComponent<BasementScene>();
        // Each director gets the timeline named after it, e.g. "Intro" loads the Resources path
        // "Timeline/BasementIntro".
        Func<string, PlayableDirector> dir = n =>
        {
            var d = Add<PlayableDirector>(root, n);
            d.playableAsset = Resources.Load<TimelineAsset>("Timeline/Basement" + n);
            return d;
        };
        scene.intro = dir("Intro"); scene.holding = dir("Holding"); scene.turnTo = dir("TurnTo"); scene.selection = dir("Selection");
        scene.selectionCamera = Child(root, "SelectionCamera").transform;
        scene.selectionCamera.position = new Vector3(4, 2, 0);
        var selector = Add<CharacterSelector>(root, "Selector");
        selector.pickList = new CharacterPick[0];

        var menuGo = Child(root, "UIHomeMenu");
        var menu = menuGo.AddComponent<UIHomeMenu>();
        menu.animator = menuGo.AddComponent<Animator>();
        menu.selector = selector;
        // Each button's persistent click call names the menu method that shares the button's name,
        // so buttons[0] to [3] run StartSingleMode, ShowMultiPlayerMenu, ShowSetting and ExitGame;
        // the tests index buttons by this order.
        menu.buttons = new[] { "StartSingleMode", "ShowMultiPlayerMenu", "ShowSetting", "ExitGame" }.Select(n =>
        {
            var b = Add<Button>(menuGo, n);
            b.onClickCalls.Add(new Selectable.PersistentCall { target = menu, methodName = n });
            return b;
        }).ToArray();
        var multi = Child(menuGo, "UIMultiPlayer");
        multi.SetActive(false);
        menu.multiplayerUI = multi.AddComponent<UIMultiPlayer>();
        menu.multiplayerUI.selector = selector;
        menu.multiplayerUI.deviceJoin = new[] { "P1", "P2" }.Select(n =>
        {
            var j = Add<UIDeviceJoin>(multi, n);
            var g = j.gameObject;
            j.wait = Add<Image>(g, "Wait"); j.ready = Add<Image>(g, "Ready"); j.keyboard = Add<Image>(g, "Key"); j.joystick = Add<Image>(g, "Pad");
            return j;
        }).ToArray();

        foreach (var key in new[] { SCSaveData.DataKey.WeaponShop, SCSaveData.DataKey.BadgeShop })
        {
            var shop = Add<BasementShop>(root, key.ToString());
            shop.key = key;
            // Three level children Lv0 to Lv2, followed by the NPC, give the four digits Shown
            // reports for a shop.
            shop.shopLevels = Enumerable.Range(0, 3).Select(i => Child(shop.gameObject, "Lv" + i)).ToArray();
            shop.npc = Child(shop.gameObject, "NPC");
            // No NPC at level 0; at level 1 and 2 it stands at x = 1 and x = 2.
            shop.npcPosition = new[] { 0, 1, 2 }.Select(x => x == 0 ? null : Child(shop.gameObject, "At").transform).ToArray();
            shop.npcPosition[1].position = Vector3.right; shop.npcPosition[2].position = 2 * Vector3.right;
        }
        foreach (var key in new[] { SCSaveData.DataKey.BossCore, SCSaveData.DataKey.PiggyBank })
        {
            var loader = Add<SaveLoader>(root, "Loader" + key);
            loader.saveKey = key;
            // Success then Fail give the two digits Shown reports for a loader.
            loader.successGO = Child(loader.gameObject, "Success"); loader.failGO = Child(loader.gameObject, "Fail");
        }
        root.SetActive(true);
        return scene;
    }

    static UIHomeMenu Menu(BasementScene s) => s.GetComponentInChildren<UIHomeMenu>();
    static bool Playing(PlayableDirector d) => d.state == PlayState.Playing;
    /// <summary>
    /// Checks that next starts within 0.1 s of first ending: with a 3 s first, running to 2.9 s
    /// must leave next stopped, and 0.2 s more, to 3.1 s, must have it playing.
    /// </summary>
    static void PlaysAfter(PlayableDirector first, PlayableDirector next)
    {
        Assert.True(Playing(first));
        EngineLoop.Run((float)first.duration - 0.1f);
        Assert.False(Playing(next));
        EngineLoop.Run(0.2f);
        Assert.True(Playing(next));
    }
    /// <summary>
    /// Reads the selector's private remainInputList by reflection; Assert.Equal against an array
    /// compares element by element, so it must hold exactly the expected players in order.
    /// </summary>
    static object InputList(BasementScene s) => typeof(CharacterSelector).GetField("remainInputList", BindingFlags.NonPublic
        | BindingFlags.Instance).GetValue(s.GetComponentInChildren<CharacterSelector>());

    [Fact]
    public void HubResumesPlaysIntroThenStartTurnsToSelectionForThePlayerWhoPressed()
    {
        var game = GameController.SharedInstance;
        BGMManager.SharedInstance.PlayBGM(LevelType.Forest);
        // Paused with music playing before the load, so the asserts below show that loading the
        // Basement unpauses, restores time scale 1 and stops the music.
        game.PauseGame();

        var scene = LoadBasement();
        Assert.False(game.IsPausingGame);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(BGMManager.SharedInstance.IsPlaying);
        PlaysAfter(scene.intro, scene.holding);
        Assert.Equal(new Vector3(4, 2, 0), game.transform.position);

        var p1 = ReInput.players.GetPlayer(1);
        // Player 1 holds UISubmit for a frame before the button press, so the press is credited to
        // player 1, which is then expected to take the keyboard from player 0.
        p1.SetButton("UISubmit", true);
        EngineLoop.Frame();
        Menu(scene).buttons[0].Press();
        Assert.Equal(new[] { p1 }, InputList(scene));
        Assert.True(p1.controllers.hasKeyboard && !ReInput.players.GetPlayer(0).controllers.hasKeyboard);
        Assert.Contains("MenuOut", Menu(scene).animator.triggerHistory);
        Assert.All(Menu(scene).buttons, b => Assert.False(b.interactable));
        PlaysAfter(scene.turnTo, scene.selection);
    }

    [Fact]
    public void SubmenusDisableTheMenuUntilClosedAndWithoutAPressPlayerZeroPlays()
    {
        var scene = LoadBasement();
        var menu = Menu(scene);
        var p0 = ReInput.players.GetPlayer(0);
        Assert.False(p0.controllers.hasKeyboard || p0.controllers.hasMouse);
        p0.SetAxis("UIVertical", 1f);
        EngineLoop.Frame();
        Assert.Same(menu.buttons[0].gameObject, EventSystem.current.currentSelectedGameObject);

        menu.buttons[1].Press();
        Assert.True(menu.multiplayerUI.gameObject.activeSelf && !menu.buttons[0].interactable);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        p0.SetButton("Menu", true);
        EngineLoop.Frame();
        Assert.False(menu.multiplayerUI.gameObject.activeSelf);
        Assert.All(menu.buttons, b => Assert.True(b.interactable));

        var settings = GameController.SharedInstance.settingMenu;
        menu.buttons[2].Press();
        Assert.True(settings.activeSelf && !menu.buttons[0].interactable);
        settings.SetActive(false);
        // The menu is expected to re-enable its buttons on the OnCloseSetting notification posted
        // with the settings transform as sender.
        NotificationCenter.SharedInstance.PostNotification(settings.transform, "OnCloseSetting");
        Assert.All(menu.buttons, b => Assert.True(b.interactable));

        // Started without any earlier press, single mode goes to player 0, who then gets both
        // keyboard and mouse.
        menu.buttons[0].Press();
        Assert.Equal(new[] { p0 }, InputList(scene));
        Assert.True(p0.controllers.hasKeyboard && p0.controllers.hasMouse);
    }

    [Fact]
    public void ExitQuitsTheHostLoopAndIsHiddenOnConsolesAndPhones()
    {
        var exit = Menu(LoadBasement()).buttons[3];
        Assert.True(exit.gameObject.activeSelf);
        exit.Press();
        Assert.True(EngineLoop.Quit);

        // Reset between the two loads; with the platform set to Switch before loading, the exit
        // button must start hidden.
        EngineLoop.Reset();
        Application.platform = RuntimePlatform.Switch;
        Assert.False(Menu(LoadBasement()).buttons[3].gameObject.activeSelf);
    }

    [Fact]
    public void ShopsAndSaveLoadersShowTheSavedProgressAgainOnTheNextStart()
    {
        var save = SCSaveData.SharedInstance;
        // Weapon shop at level 1, badge shop at 7 (beyond the last level, Lv2) and boss core at 3;
        // the piggy bank is never set.
        save.SetInt("WeaponShop", 1);
        save.SetInt("BadgeShop", 7);
        save.SetInt("BossCore", 3);
        save.Save();
        // Loads twice, the second time after EngineLoop.Reset, so the progress must come back on a
        // fresh start.
        for (int start = 0; start < 2; start++)
        {
            if (start == 1) EngineLoop.Reset();
            var root = LoadBasement().transform;
            EngineLoop.Frame();
            // WeaponShop 0101 shows Lv1 and the NPC, BadgeShop 0011 shows Lv2 (7 falls on the top
            // level) and the NPC, BossCore 10 shows Success, and the unset PiggyBank 01 shows
            // Fail.
            Assert.Equal("0101 0011 10 01", Shown(root, "WeaponShop", "BadgeShop", "LoaderBossCore", "LoaderPiggyBank"));
            Assert.Equal(1f, root.Find("WeaponShop/NPC").position.x);
            Assert.Equal(2f, root.Find("BadgeShop/NPC").position.x);
        }
        PlayerPrefs.DeleteAll();
        // With PlayerPrefs cleared, the weapon shop falls back to level 0 with no NPC.
        Assert.Equal("1000", Shown(LoadBasement().transform, "WeaponShop"));
    }

    // Which children of each object are shown, in order, as 1/0.
    static string Shown(Transform root, params string[] names)
    {
        // Enumerating a Transform yields its direct children in order; the "At" markers are
        // skipped, so only levels, the NPC or Success and Fail count.
        return string.Join(" ", names.Select(n => string.Concat(root.Find(n).Cast<Transform>()
            .Where(c => c.name != "At").Select(c => c.gameObject.activeSelf ? "1" : "0"))));
    }
}
