/*
 * Plays a run to its end and checks what the clear awards. A LastWord trigger starts a cutscene,
 * shows its paragraphs and spawns the completion effect. It then fades the screen and shows a
 * UIGameClear summary built by these helpers. The achievements read through the game's private
 * Steam object follow from difficulty, team size and the first player's character. Submit, or
 * AutoBackBasement on its own after 4 s, ends the run and loads RestartProcess. A RestartProcess
 * object placed there then moves on to the Basement. A separate test checks that AchievementDead
 * advances or unlocks its achievement when its creature dies.
 */
using System.Linq;
using System.Reflection;
using I2.Loc;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameClearTests : EngineTest
{
    static GameController Game => GameController.SharedInstance;
    /// <summary>
    /// The Steam instance sits in a private field of GameController, so it is read by reflection on
    /// every use.
    /// </summary>
    static NorbeVex.Steam Steam => (NorbeVex.Steam)typeof(GameController).GetField("steam", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
    /// <summary>
    /// Clear achievements in a fixed order; Unlocked and the expected lists are both filtered
    /// through it, so comparisons do not depend on the order of awarding.
    /// </summary>
    static readonly string[] Clears = { "clear_normal_mode", "clear_hard_mode", "clear_alpha", "clear_ponpon", "clear_tokoroa", "clear_emy", "clear_duo" };
    static string[] Unlocked => Clears.Where(Steam.IsUnlocked).ToArray();
    /// <summary>
    /// Instantiated copies of the completion effect carry Unity's "(Clone)" suffix.
    /// </summary>
    static Transform[] Fx => Object.FindObjectsOfType<Transform>().Where(t => t.name == "GameCompleteFX(Clone)").ToArray();

    static PlayerController NewPlayer(int character, int slot) =>
        Game.CreatePlayer(character, slot, ReInput.players.GetPlayer(slot)).GetComponentInChildren<PlayerController>();

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    // The clear summary as the scene holds it, hidden until the ending shows it.
    static UIGameClear ClearUI()
    {
        var go = new GameObject("UIGameClear");
        // Built inactive so its fields are set before UIGameClear wakes and the ending can reveal
        // it by activating it.
        go.SetActive(false);
        var ui = go.AddComponent<UIGameClear>();
        (ui.panel, ui.weaponList) = (Child<RectTransform>(go, "Panel"), Child<RectTransform>(go, "Weapons"));
        (ui.timeText, ui.coinText, ui.enemyKillText) = (Child<TextMeshProUGUI>(go, "Time"), Child<TextMeshProUGUI>(go, "Coin"), Child<TextMeshProUGUI>(go, "Kill"));
        // Each weapon in the summary is drawn from this icon prefab.
        ui.weaponIconPrefab = Resources.Load<GameObject>("Prefab/UI/UIWeaponIcon");
        return ui;
    }

    static void Submit()
    {
        // The button is held for exactly one frame and then released, so it counts as one press;
        // the second player's input is used.
        ReInput.players.GetPlayer(1).SetButton("UISubmit", true);
        EngineLoop.Frame();
        ReInput.players.GetPlayer(1).SetButton("UISubmit", false);
        EngineLoop.Run(0.05f);
    }

    [Fact]
    public void ALastWordPlaysTheEndingThenTheClearSummaryAwardsTheRunAndSubmitGoesBackToTheBasement()
    {
        LocalizationManager.CurrentLanguage = "English";
        NewRoom();
        (Game.DifficultyLevel, Game.teamSize) = (1, 2);
        PlayerController p1 = NewPlayer(1, 0), p2 = NewPlayer(2, 1);
        p2.transform.parent.position = new Vector3(-4, 0);
        Game.StartGame();
        EngineLoop.Frame();
        // The looted weapon appears as the second icon of the summary, between the two pistols.
        Assert.True(p1.GetLoot(Game.GenerateLoot(1002)));
        (p1.Money, p2.Money, Game.enemyKillCount) = (5, 7, 3);

        var end = new GameObject("LastWord");
        end.transform.position = new Vector3(6, 0);
        end.AddComponent<BoxCollider2D>().isTrigger = true;
        var word = end.AddComponent<LastWord>();
        (word.term, word.fadeOutTexture, word.UI) = ("Ending/LastWord", new Texture2D(), ClearUI().gameObject);
        // The effect object the ending instantiates; its clones are what Fx counts.
        word.gameCompleteParticle = new GameObject("GameCompleteFX");
        EngineLoop.Frame();

        // The player walks in: a cutscene, and each paragraph is typed out above the spot for 4 s.
        p1.transform.parent.position = end.transform.position;
        EngineLoop.Run(1.1f);
        var note = Object.FindObjectsOfType<PanelChat>().Single();
        Assert.True(Game.IsInCutscene);
        // The first paragraph sits one unit above the trigger.
        Assert.Equal(("Thank you for coming this far.", new Vector3(6, 1)), (note.msg.text, note.transform.position));
        EngineLoop.Run(4f);
        Assert.Equal("The fruits can rest at last.", note.msg.text);
        // No completion effect yet at about 5 s; it appears at the trigger's own position within
        // the next 3 s.
        Assert.Empty(Fx);
        EngineLoop.Run(3f);
        Assert.Equal(new Vector3(6, 0), Fx.Single().position);

        // 4 s later the screen fades to the texture over 0.3 s, then the summary shows.
        GUI.drawCalls.Clear();
        Assert.True(EngineLoop.RunUntil(() => GUI.drawCalls.Count > 0, 4.1f));
        // Set only after the fade has begun, so the summary must read the play time when it opens
        // rather than when the run ended.
        Game.playedTime = 3725;
        Assert.True(EngineLoop.RunUntil(() => word.UI.activeSelf, 0.5f));
        var fades = GUI.drawCalls.Where(d => d.image == word.fadeOutTexture).ToList();
        // Of 24 fade draws, 18 are still translucent and the rest at full alpha, which covers the
        // fade and the frames after it.
        Assert.Equal((18, 24), (fades.Count(d => d.color.a < 1), fades.Count));
        Assert.True(fades[0].color.a < 0.1f && fades.Last().color.a == 1f && fades.All(d => d.depth == -1000 && d.position.width == Screen.width));
        // Alpha never decreases across the draws, so the fade only darkens.
        Assert.Equal(fades.Select(d => d.color.a).OrderBy(a => a), fades.Select(d => d.color.a));
        EngineLoop.Frame();
        var ui = word.UI.GetComponent<UIGameClear>();
        // 3725 s is 1 h 2 min 5 s, shown as "01:02" with the seconds smaller. Coins are 5 + 7 = 12
        // and kills are 3, each padded to three digits.
        Assert.Equal(("01:02<size=-140>:05</size>", "012", "003"), (ui.timeText.text, ui.coinText.text, ui.enemyKillText.text));
        Assert.Equal(new[] { "pistol", "machine_gun", "pistol" }, ui.weaponList.GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        // Hard difficulty, the first player's character (1) and a team of two; nothing else is
        // unlocked.
        Assert.Equal(new[] { "clear_hard_mode", "clear_ponpon", "clear_duo" }, Unlocked);
        Assert.True(Object.FindObjectOfType<UIPlayerHUD>() == null && Cursor.visible);

        // Submit does nothing for the first 2 s, then ends the run and goes back to the basement.
        Submit();
        // The early press is ignored, so both players are still there.
        Assert.Equal(2, Game.players.Count);
        EngineLoop.Run(2f);
        Submit();
        Assert.Equal("RestartProcess", SceneManager.GetActiveScene().name);
        // Leaving destroys the players and the ending object and leaves the game over and out of
        // the cutscene.
        Assert.True(p1 == null && p2 == null && end == null && Game.players.Count == 0 && Game.IsGameOver && !Game.IsInCutscene);
        // RestartProcess has to exist in the loaded scene before it moves on to the Basement.
        new GameObject("RestartProcess").AddComponent<RestartProcess>().fadeOutTexture = new Texture2D();
        EngineLoop.Frame();
        Assert.Equal("Basement", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ASoloClearOnNormalAwardsTheFirstPlayersCharacterAndAutoBackLeavesAfterFourSeconds()
    {
        // Unlocks persist across rooms, so each pass adds its character's award to the awards
        // expected so far.
        var expected = new System.Collections.Generic.List<string> { "clear_normal_mode" };
        foreach (var (character, award) in new[] { (0, "clear_alpha"), (3, "clear_emy"), (2, "clear_tokoroa") })
        {
            NewRoom();
            NewPlayer(character, 0);
            Game.StartGame();
            ClearUI().gameObject.SetActive(true);
            new GameObject("AutoBackBasement").AddComponent<AutoBackBasement>();
            // At 3.9 s the awards are already given but the player is still there.
            EngineLoop.Run(3.9f);
            expected.Add(award);
            Assert.Equal(Clears.Where(expected.Contains), Unlocked);
            Assert.Single(Game.players);
            EngineLoop.Run(0.2f);
            // Just past 4 s AutoBackBasement has left for RestartProcess and removed the player.
            Assert.Equal("RestartProcess", SceneManager.GetActiveScene().name);
            Assert.Empty(Game.players);
        }
    }

    [Fact]
    public void AchievementDeadCountsOrGrantsOnItsCreaturesDeathAndResetClearsEverything()
    {
        NewRoom();
        var p = NewPlayer(1, 0);
        Game.StartGame();
        var enemy = Object.Instantiate(Resources.Load<GameObject>("Prefab/Enemy/Avocado"), new Vector3(5, 0, 0), Quaternion.identity);
        // Progress-type: each death of its creature adds one to kill_avocado.
        var kill = enemy.AddComponent<AchievementDead>();
        (kill.achievement, kill.isProgress) = ("kill_avocado", true);
        // Not progress, so the player's first death unlocks dead_first_time outright.
        var dead = p.gameObject.AddComponent<AchievementDead>();
        dead.achievement = "dead_first_time";
        var deaths = p.gameObject.AddComponent<AchievementDead>();
        (deaths.achievement, deaths.isProgress) = ("dead_100", true);
        EngineLoop.Frame();
        Assert.Equal((0, false), (Steam.GetProgress("kill_avocado"), Steam.IsUnlocked("dead_first_time")));

        var blow = new DamageInfo { sourceId = -1, damage = 9999, force = Vector2.right };
        enemy.GetComponent<CreatureController>().Damage(blow);
        p.Damage(blow);
        // One death of each creature gives progress 1 on both counters and one unlock.
        Assert.Equal((1, 1, true), (Steam.GetProgress("kill_avocado"), Steam.GetProgress("dead_100"), Steam.IsUnlocked("dead_first_time")));

        // Resetting clears progress counts as well as unlocks.
        Game.ResetAllAchievement();
        Assert.Equal((0, 0, false), (Steam.GetProgress("kill_avocado"), Steam.GetProgress("dead_100"), Steam.IsUnlocked("dead_first_time")));
    }
}
