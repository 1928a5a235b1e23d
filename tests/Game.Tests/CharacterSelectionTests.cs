/*
 * Builds the Basement's selection objects under one inactive root, with four Spine picks in a row
 * and a home menu with its two join slots, then activates them. Looks and Shown turn the picks'
 * highlights and the join slots' icons into short strings, and Press sends a single pulse of an
 * input action. The first test takes two players from joining through picking to the game start
 * and a room load; the second checks which picks a highlight or the mouse may reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

public class CharacterSelectionTests : EngineTest
{
    /// <summary>
    /// The order sets each pick's index and position: pick i stands at x = 2 * i, so Alpha is at 0,
    /// Ponpon at 2, Tokoroa at 4 and Emy at 6.
    /// </summary>
    static readonly string[] Names = { "Alpha", "Ponpon", "Tokoroa", "Emy" };

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    // The Basement scene's selection objects as the scene holds them: the line-up of picks under the selector, and the
    // home menu with its two-player join screen.
    static (BasementScene, CharacterSelector, UIHomeMenu) LoadBasement()
    {
        var root = new GameObject("Basement");
        root.SetActive(false);
        var scene = root.AddComponent<BasementScene>();
        var d = new[] { "Intro", "Holding", "TurnTo", "Selection" }.Select(n => Add<PlayableDirector>(root, n)).ToArray();
        foreach (var dir in d) dir.playableAsset = Resources.Load<TimelineAsset>("Timeline/Basement" + dir.name);
        (scene.intro, scene.holding, scene.turnTo, scene.selection, scene.selectionCamera) = (d[0], d[1], d[2], d[3], root.transform);
        var selector = Add<CharacterSelector>(root, "Selector");
        (selector.basement, selector.selectedSound) = (scene, new AudioClip { name = "selected" });
        selector.tipPanel = new[] { Add<RectTransform>(root, "Tip0"), Add<RectTransform>(root, "Tip1") };
        var assets = new GameObject("NPC prefabs");
        // The holder is inactive, so the NPC objects act as prefabs; the game is expected to
        // instantiate them, which adds the "(Clone)" suffix the tests search for.
        assets.SetActive(false);
        selector.pickList = Names.Select((n, i) =>
        {
            var pick = Add<CharacterPick>(selector.gameObject, n);
            var go = pick.gameObject;
            go.AddComponent<BoxCollider2D>().transform.position = new Vector3(2 * i, 0, 0);
            go.AddComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/" + n);
            pick.outline = go.AddComponent<cakeslice.Outline>();
            pick.outline.enabled = false;
            (pick.infoUI, pick.index, pick.npc) = (Add<Animator>(go, "Info"), i, Add<Transform>(assets, n + "NPC").gameObject);
            return pick;
        }).ToArray();

        var menu = Add<UIHomeMenu>(root, "UIHomeMenu");
        (menu.animator, menu.selector, menu.buttons) = (menu.gameObject.AddComponent<Animator>(), selector, new[] { Add<Button>(menu.gameObject, "B") });
        var multi = menu.multiplayerUI = Add<UIMultiPlayer>(menu.gameObject, "UIMultiPlayer");
        multi.gameObject.SetActive(false);
        (multi.selector, multi.menuAnimator) = (selector, menu.animator);
        multi.deviceJoin = new[] { "P1", "P2" }.Select(n =>
        {
            var j = Add<UIDeviceJoin>(multi.gameObject, n);
            (j.wait, j.ready, j.keyboard, j.joystick) = (Add<Image>(j.gameObject, "W"), Add<Image>(j.gameObject, "R"), Add<Image>(j.gameObject, "K"), Add<Image>(j.gameObject, "J"));
            return j;
        }).ToArray();
        root.SetActive(true);
        return (scene, selector, menu);
    }

    // Per pick: "x" taken, "." not highlighted, else the outline colour (player index) of the player highlighting it.
    static string Looks(CharacterSelector s) => string.Concat(s.pickList.Select(p =>
    {
        if (!p.gameObject.activeSelf) return "x";
        // A pick counts as lit when track 0 of its Spine state plays select_idle, and the assert
        // requires the outline and info panel to agree with that.
        bool lit = p.GetComponent<SkeletonAnimation>().state.GetCurrent(0)?.Animation.Name == "select_idle";
        Assert.True(lit == p.outline.enabled && lit == p.infoUI.gameObject.activeSelf);
        return p.outline.enabled ? p.outline.color.ToString() : ".";
    }));

    // Per join slot: wait, ready, keyboard, joystick shown as 1/0.
    static string Shown(UIMultiPlayer m) => string.Join(" ", m.deviceJoin.Select(j =>
        string.Concat(new[] { j.wait, j.ready, j.keyboard, j.joystick }.Select(i => i.gameObject.activeSelf ? "1" : "0"))));

    /// <summary>
    /// Sets the axis for one frame and releases it for the next, so each call is one separate press
    /// rather than a held input.
    /// </summary>
    static void Press(Player p, string action, float value = 1)
    {
        p.SetAxis(action, value);
        EngineLoop.Frame();
        p.SetAxis(action, 0);
        EngineLoop.Frame();
    }

    [Fact]
    public void TwoPlayersJoinOnTheirDevicesPickDifferentCharactersAndTheGameStarts()
    {
        // Checked at the end through HasWeaponShop, once the game has started.
        PlayerPrefs.SetInt("WeaponShop", 1);
        var (scene, selector, menu) = LoadBasement();
        var game = GameController.SharedInstance;
        int startedTeam = 0;
        Action<GameController.GameStartEventArgs> onStart = e => startedTeam = e.teamSize;
        // GameStartEvent is static, so the handler is removed in finally to keep it from outliving
        // this test.
        GameController.GameStartEvent += onStart;
        try
        {
            var picks = selector.pickList;
            Player p0 = ReInput.players.GetPlayer(0), p1 = ReInput.players.GetPlayer(1);
            EngineLoop.Frame();
            menu.ShowMultiPlayerMenu();
            // The digits per slot are wait, ready, keyboard and joystick. Both slots start waiting
            // with both device icons; after player 0 submits, its slot shows ready and joystick,
            // and after player 1 submits, ready and keyboard.
            Assert.Equal("1011 1011", Shown(menu.multiplayerUI));
            Press(p0, "UISubmit");
            Assert.Equal("0101 1011", Shown(menu.multiplayerUI));
            Press(p1, "UISubmit");
            Assert.Equal("0101 0110", Shown(menu.multiplayerUI));
            Assert.True(game.teamSize == 2 && !menu.multiplayerUI.gameObject.activeSelf);

            // The camera turns to the line-up; the selection timeline then starts the selector.
            Assert.True(EngineLoop.RunUntil(() => scene.selection.state == PlayState.Playing, 3f));
            selector.StartSelection();
            // Player 0 starts on Alpha and player 1 on Ponpon; moving right, player 0 skips
            // Ponpon, held by player 1, and lands on Tokoroa, which its submit then takes.
            Assert.Equal("01..", Looks(selector));
            Press(p0, "UIHorizontal");
            Assert.Equal(".10.", Looks(selector));
            Press(p0, "UISubmit");
            Assert.Equal(".1x.", Looks(selector));
            // Mouse events go to player 1, moving its highlight to Emy and taking it.
            picks[3].SendMessage("OnMouseEnter");
            Assert.Equal("..x1", Looks(selector));
            picks[3].SendMessage("OnMouseDown");
            EngineLoop.Frame();

            // The expected tuples are character index, player index, input player and the x of the
            // character's parent: 4 for Tokoroa and 6 for Emy.
            Assert.Equal(new[] { (2, 0, p0, 4f), (3, 1, p1, 6f) },
                game.players.Select(p => (p.characterIndex, p.playerIndex, p.input, p.transform.parent.position.x)));
            Assert.Equal(game.players, UnityEngine.Object.FindObjectsOfType<UIPlayerHUD>().Select(h => h.Player).OrderBy(p => p.playerIndex));
            // Unity's == reports a destroyed object as null, so the selector must be gone once the
            // game starts.
            Assert.True(selector == null);
            // The picks nobody took, Alpha and Ponpon, get NPC clones standing at their picks' x
            // of 0 and 2.
            Assert.Equal(new[] { 0f, 2f }, new[] { "AlphaNPC(Clone)", "PonponNPC(Clone)" }.Select(n => GameObject.Find(n).transform.position.x));
            Assert.Equal("selected", SFXManager.SharedInstance.PlayedSounds.Last().name);
            Assert.True(game.IsPlaying && startedTeam == 2 && !Cursor.visible && SCSaveData.SharedInstance.HasWeaponShop);
            Assert.All(new[] { scene.intro, scene.holding, scene.turnTo, scene.selection }, x => Assert.NotEqual(PlayState.Playing, x.state));

            // The characters are kept when a room loads; the stand-ins are not.
            SceneManager.LoadScene("Room");
            EngineLoop.Frame();
            Assert.True(game.players.All(p => p != null) && GameObject.Find("AlphaNPC(Clone)") == null);
        }
        finally { GameController.GameStartEvent -= onStart; }
    }

    [Fact]
    public void AHighlightSkipsPicksTheOtherPlayerHoldsOrTookAndTheMouseCannotTakeThem()
    {
        var (_, selector, _) = LoadBasement();
        var game = GameController.SharedInstance;
        var picks = selector.pickList;
        Player p0 = ReInput.players.GetPlayer(0), p1 = ReInput.players.GetPlayer(1);
        EngineLoop.Frame();
        // As UIMultiPlayer hands them over; the menu left the mouse with player 1 only.
        selector.SetInputList(new List<Player> { p0, p1 });
        selector.StartSelection();
        // Player 0 is on Alpha; moving left does not wrap to Emy, and moving right skips Ponpon,
        // held by player 1.
        Press(p0, "UIHorizontal", -1);
        Assert.Equal("01..", Looks(selector));
        Press(p0, "UIHorizontal");
        Assert.Equal(".10.", Looks(selector));
        // Player 1 skips Tokoroa, held by player 0, and reaches Emy; the second press stops at the
        // right end.
        Press(p1, "UIHorizontal");
        Press(p1, "UIHorizontal");
        Assert.Equal("..01", Looks(selector));

        // Tokoroa is held by player 0, so the mouse neither moves player 1 there nor takes it, and
        // no player is made.
        picks[2].SendMessage("OnMouseEnter");
        picks[2].SendMessage("OnMouseDown");
        Assert.Equal("..01", Looks(selector));
        Assert.Empty(game.players);

        picks[1].SendMessage("OnMouseEnter");
        picks[1].SendMessage("OnMouseDown");
        // Pick 1 is taken by player 1, whose character is Ponpon.
        Assert.Equal(".x0.", Looks(selector));
        Assert.Equal("ponpon", Assert.Single(game.players).transform.parent.GetComponent<PlayerObject>().key);
        // Player 1 is done: the mouse no longer moves anyone.
        picks[3].SendMessage("OnMouseEnter");
        Assert.Equal(".x0.", Looks(selector));
        // Player 0, moving left from Tokoroa, skips the taken Ponpon and lands on Alpha.
        Press(p0, "UIHorizontal", -1);
        Assert.Equal("0x..", Looks(selector));
    }
}
