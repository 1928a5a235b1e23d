/*
 * Follows a run to its game-over screen and on through each of its two buttons. When the last
 * living player dies, UIGameOver appears and EVENT_GAMEOVER is posted once. Time drops to 0.1 and
 * eases back, then stops, while ambient sound and SFX are muted until then. The screen shows the
 * run's totals, weapons and death poses. The first button restarts in the Forest with the same
 * players and the second goes to the Basement with none. Both pass through a RestartProcess scene
 * whose object the test places itself.
 */
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameOverTests : EngineTest
{
    /// <summary>
    /// Counts OnGameOver notifications delivered to this object by the notification center.
    /// </summary>
    class Listener : MonoBehaviour
    {
        public int heard;
        void OnGameOver(NotificationCenter.Notification n) { heard++; }
    }

    static PlayerController NewPlayer(int character, int slot) =>
        GameController.SharedInstance.CreatePlayer(character, slot, ReInput.players.GetPlayer(slot)).GetComponentInChildren<PlayerController>();

    /// <summary>
    /// Damage far above any health and from source −1, enough to kill outright.
    /// </summary>
    static void Kill(PlayerController p) => p.Damage(new DamageInfo { sourceId = -1, damage = 9999, force = Vector2.right });

    /// <summary>
    /// Reads the text of a named child of the game-over screen.
    /// </summary>
    static string Text(UIGameOver ui, string child) => ui.transform.Find(child).GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void WhenTheLastPlayerDiesTheRunStopsBehindTheGameOverScreenAndRestartsInTheForest()
    {
        NewRoom();
        var game = GameController.SharedInstance;
        // Characters 1 and 3 give the ponpon and emy death poses shown later.
        PlayerController p1 = NewPlayer(1, 0), p2 = NewPlayer(3, 1);
        p2.transform.parent.position = new Vector3(4, 0);
        game.StartGame();
        var listener = new GameObject("Listener").AddComponent<Listener>();
        NotificationCenter.SharedInstance.AddObserver(listener, NotificationConstant.EVENT_GAMEOVER);
        EngineLoop.Frame();
        Assert.True(p1.GetLoot(game.GenerateLoot(1002)));
        (p1.Money, p2.Money, game.enemyKillCount) = (5, 7, 3);

        // One dead player leaves a ghost; the other plays on.
        Kill(p1);
        PlayerGhost ghost = null;
        // The ghost appears within 2 s of the first death, and the run goes on at normal speed
        // with no game-over screen.
        Assert.True(EngineLoop.RunUntil(() => (ghost = Object.FindObjectOfType<PlayerGhost>()) != null, 2f));
        Assert.True(game.IsPlaying && !game.IsGameOver && Time.timeScale == 1 && Object.FindObjectOfType<UIGameOver>() == null);

        game.playedTime = 3725;
        Kill(p2);
        var ui = Object.FindObjectOfType<UIGameOver>();
        Assert.True(ui != null && !game.IsPlaying && game.IsGameOver && listener.heard == 1);
        // 3725 s shows as 1 h 2 min 5 s; coins 5 + 7 = 12 and kills 3 are padded to three digits.
        Assert.Equal(("01:02<size=-140>:05</size>", "012", "003"), (Text(ui, "Time"), Text(ui, "Coin"), Text(ui, "Kill")));
        Assert.Equal(new[] { "pistol", "machine_gun", "pistol" }, ui.weaponList.GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        // With two players each pose goes to its own spot, in player order.
        Assert.Equal(("ponpon_dead", "emy_dead"), (ui.spotPosition[0].GetComponentInChildren<UIPlayerDeath>().pose.sprite.name,
            ui.spotPosition[1].GetComponentInChildren<UIPlayerDeath>().pose.sprite.name));
        var mixer = ui.mixer;
        // −80 is the mixer's floor, so ambient is silenced.
        Assert.Equal(-80f, mixer.values["AmbientVolume"]);
        Assert.True(SFXManager.SharedInstance.IsMute && Cursor.visible);
        Assert.Equal(0.1f, Time.timeScale);

        // Time eases back to full speed over 3 real seconds, then stops a second later with the sound back.
        EngineLoop.Run(1.5f);
        // Halfway through the ease, time is above its 0.1 start.
        Assert.InRange(Time.timeScale, 0.11f, 1.5f);
        Assert.True(Object.FindObjectOfType<UIPlayerHUD>() == null);
        EngineLoop.Run(1.6f);
        Assert.Equal(1f, Time.timeScale);
        EngineLoop.Run(1f);
        // About a second after reaching full speed, time stops entirely and SFX are unmuted.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(SFXManager.SharedInstance.IsMute);

        // Restart keeps each player's character, slot and input.
        ui.buttons[0].Press();
        EngineLoop.Frame();
        Assert.Equal("RestartProcess", SceneManager.GetActiveScene().name);
        Assert.True(ui == null && ghost == null && p1 == null && p2 == null && game.players.Count == 0);
        // Restart restores time, clears the play time and brings ambient back to 0.
        Assert.Equal((1f, 0f, 0f), (Time.timeScale, game.playedTime, mixer.values["AmbientVolume"]));
        new GameObject("RestartProcess").AddComponent<RestartProcess>().fadeOutTexture = new Texture2D();
        EngineLoop.Frame();
        // The players are rebuilt with their earlier characters and slots, and slot 1 keeps the
        // same input object.
        Assert.Equal(new[] { (1, 0), (3, 1) }, game.players.Select(p => (p.characterIndex, p.playerIndex)));
        Assert.Same(ReInput.players.GetPlayer(1), game.players[1].input);
        Assert.True(game.IsPlaying && !game.IsGameOver && game.currentLevel == LevelType.Forest);
        Assert.StartsWith("Forest_0", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ASoloDeathPosesAloneTheStickSelectsOnlyAfterStartSelectionAndBasementLeavesNoPlayers()
    {
        NewRoom();
        var game = GameController.SharedInstance;
        var p = NewPlayer(2, 1);
        game.StartGame();
        EngineLoop.Frame();
        // The weapon sprite is 200 × 300 and its icon comes out 60 × 90, a scale of 0.3.
        p.CurrentWeapon.GetComponent<SpriteRenderer>().sprite.rect = new Rect(0, 0, 200, 300);
        Kill(p);
        var ui = Object.FindObjectOfType<UIGameOver>();
        // A lone player's pose goes to the single spot and the pair spots stay empty.
        Assert.Equal("tokoroa_dead", ui.singleSpotPosition.GetComponentInChildren<UIPlayerDeath>().pose.sprite.name);
        Assert.Null(ui.spotPosition[1].GetComponentInChildren<UIPlayerDeath>());
        Assert.Equal(new Vector2(60, 90), ui.weaponList.GetComponentInChildren<Image>().rectTransform.sizeDelta);

        // The stick picks the first button only once the screen allows selection, and keeps a selection made.
        var input = ReInput.players.GetPlayer(0);
        input.SetAxis("UIVertical", -1);
        EngineLoop.Run(4.2f);
        // A held stick selects nothing for over 4 s until StartSelection is called.
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        ui.StartSelection();
        EngineLoop.Frame();
        // Once selection is allowed, the still-held stick selects the first button.
        Assert.Same(ui.buttons[0].gameObject, EventSystem.current.currentSelectedGameObject);
        EventSystem.current.SetSelectedGameObject(ui.buttons[1].gameObject);
        EngineLoop.Frame();
        // A selection already made is not replaced by the held stick.
        Assert.Same(ui.buttons[1].gameObject, EventSystem.current.currentSelectedGameObject);

        // The second button leaves for the Basement.
        ui.buttons[1].Press();
        EngineLoop.Frame();
        Assert.True(p == null && ui == null && game.players.Count == 0 && game.IsGameOver && !game.IsPlaying);
        Assert.Equal((1f, null), (Time.timeScale, EventSystem.current.currentSelectedGameObject));
        new GameObject("RestartProcess").AddComponent<RestartProcess>().fadeOutTexture = new Texture2D();
        EngineLoop.Frame();
        Assert.Equal("Basement", SceneManager.GetActiveScene().name);
        Assert.Empty(game.players);

        // Closed before time is back to full speed, it leaves time, sound and post effects running.
        game.deadCamera.ShowUp(0, 0, 0, game.players);
        game.deadCamera.Close();
        EngineLoop.Run(4.2f);
        Assert.True(Time.timeScale == 1 && !SFXManager.SharedInstance.IsMute && game.deadCamera.postFX.enabled);
    }
}
