/*
 * Builds a small tutorial layout in code and drives it through the engine loop. The scenarios are
 * walking into a step area to show a tip, and reaching the exit to open the difficulty choice,
 * which pauses time. Choosing a difficulty saves the prefs and moves on through RestartProcess to
 * the Basement. Child and Area build the hierarchy, and LoadTutorial wires every reference while
 * the root is inactive. Other tests check that only solid colliders set off the areas, and that a
 * created character obeys its own Rewired player with HP set by the difficulty.
 */
using System;
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : EngineTest
{
    static GameObject Child(GameObject parent, string name, float x = 0)
    {
        var go = new GameObject(name);
        // SetParent with false keeps the local transform, and the world position is set
        // afterwards, so a parent at the origin leaves x as both local and world offset.
        go.transform.SetParent(parent.transform, false);
        go.transform.position = new Vector3(x, 0, 0);
        return go;
    }

    /// <summary>
    /// Makes a trigger box w wide and 4 tall centred at x, so StepMove (3, 2) spans x 2 to 4 and
    /// Exit (8, 1) spans 7.5 to 8.5; T is added last.
    /// </summary>
    static T Area<T>(GameObject root, string name, float x, float w) where T : Component
    {
        var go = Child(root, name, x);
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(w, 4);
        return go.AddComponent<T>();
    }

    // The Tutorial scene's objects as the scene holds them, awakened together as a scene load does.
    static (TutorialStep, ModeSelection) LoadTutorial(bool withScene = true)
    {
        var root = new GameObject("Tutorial");
        // Nothing under the root awakens until it is activated again, after every field below is
        // assigned.
        root.SetActive(false);
        if (withScene) root.AddComponent<TutorialScene>();
        var step = Area<TutorialStep>(root, "StepMove", 3, 2);
        step.tipUI = Child(step.gameObject, "Tip").transform;
        // The tip starts hidden; the tests read its active flag as "tip shown".
        step.tipUI.gameObject.SetActive(false);
        var exit = Area<TutorialExit>(root, "Exit", 8, 1);
        exit.gameObject.AddComponent<SpriteRenderer>();
        var ui = Child(root, "ModeSelection");
        // The mode UI starts inactive; its activation is how the tests detect that the exit
        // opened.
        ui.SetActive(false);
        var mode = ui.AddComponent<ModeSelection>();
        mode.panel = Child(ui, "Panel").AddComponent<RectTransform>();
        mode.firstButton = Child(mode.panel.gameObject, "Normal");
        exit.modeUI = ui.transform;
        root.SetActive(true);
        return (step, mode);
    }

    [Fact]
    public void FirstRunWalksThroughTheTutorialToTheDifficultyChoiceAndOnToTheBasement()
    {
        // Console output is captured so the final assertion can check no exception was logged;
        // finally restores it even when an assertion fails.
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            var (step, mode) = LoadTutorial();
            var game = GameController.SharedInstance;
            PlayerController player = Assert.Single(game.players);
            GameObject body = player.transform.parent.gameObject;
            // With TutorialScene present, loading spawns exactly one player body at the origin,
            // tagged Player, and bound to the HUD.
            Assert.True(game.IsPlaying);
            Assert.Equal(Vector3.zero, body.transform.position);
            Assert.True(body.GetComponent<PlayerObject>() && body.GetComponent<Rigidbody2D>() && body.CompareTag("Player"));
            Assert.Same(player, UnityEngine.Object.FindObjectOfType<UIPlayerHUD>().Player);
            Player input = ReInput.players.GetPlayer(0);
            Assert.True(input.controllers.hasKeyboard && input.controllers.hasMouse);

            // Walks right, aiming ahead with the mouse.
            Input.mousePosition = new Vector3(Screen.width, Screen.height / 2f);
            input.SetAxis("Horizontal", 1);
            // Holding Horizontal at 1 carries the body from 0 through the step area (2 to 4),
            // showing then hiding the tip, and on to the exit at 7.5, each within a 1 second
            // limit.
            Assert.True(EngineLoop.RunUntil(() => step.tipUI.gameObject.activeSelf, 1f));
            Assert.Equal("run", body.GetComponent<PlayerObject>().spine.state.GetCurrent(0).Animation.Name);
            Assert.True(EngineLoop.RunUntil(() => !step.tipUI.gameObject.activeSelf, 1f));
            Assert.True(EngineLoop.RunUntil(() => mode.gameObject.activeSelf, 1f));

            // An open difficulty choice pauses time and shows the cursor, so 0.6 s of input must
            // not move the body.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Cursor.visible);
            Vector3 stopped = body.transform.position;
            input.SetAxis("UIVertical", 1);
            EngineLoop.Run(0.6f);
            Assert.Equal(Vector3.one, mode.panel.localScale);
            Assert.Equal(stopped, body.transform.position);
            Assert.Same(mode.firstButton, EventSystem.current.currentSelectedGameObject);

            // Difficulty 1 stores both prefs, switches to RestartProcess, destroys the player and
            // HUD, and restores a time scale of 1.
            mode.SelectDifficulty(1);
            EngineLoop.Frame();
            Assert.Equal(1, PlayerPrefs.GetInt(SCSaveData.TUTORIAL_PLAYED));
            Assert.Equal(1, PlayerPrefs.GetInt(SCSaveData.DIFFICULTY_LEVEL));
            Assert.Equal("RestartProcess", SceneManager.GetActiveScene().name);
            Assert.True(body == null && UnityEngine.Object.FindObjectOfType<UIPlayerHUD>() == null && game.players.Count == 0);
            Assert.Equal(1f, Time.timeScale);

            // The RestartProcess scene's object is added by hand; within 0.1 s it loads the
            // Basement.
            new GameObject("RestartProcess").AddComponent<RestartProcess>().fadeOutTexture = new Texture2D();
            EngineLoop.Run(0.1f);
            Assert.Equal("Basement", SceneManager.GetActiveScene().name);

            // The next start on the same prefs (saved on quitting) goes to the Basement.
            PlayerPrefs.Save();
            // Reset restarts the loop but keeps the saved prefs, so after 1.1 s the splash goes to
            // the Basement.
            EngineLoop.Reset();
            new GameObject("SplashScene").AddComponent<SplashScene>();
            EngineLoop.Run(1.1f);
            Assert.Equal("Basement", SceneManager.GetActiveScene().name);
            Assert.Equal(1, PlayerPrefs.GetInt(SCSaveData.DIFFICULTY_LEVEL));
        }
        finally { Console.SetOut(stdout); }
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void TriggerCollidersNeitherShowATipNorOpenTheExit()
    {
        // Without TutorialScene no player spawns, so a copy of the first prefab in playerList is
        // used.
        var (step, mode) = LoadTutorial(false);
        GameObject player = UnityEngine.Object.Instantiate(GameController.SharedInstance.playerList.players[0].gameObject);
        Action<float, bool> moveTo = (x, solid) =>
        {
            // With solid false only trigger colliders stay enabled; with solid true only
            // non-trigger ones do.
            foreach (var c in player.GetComponents<Collider2D>()) c.enabled = c.isTrigger != solid;
            player.transform.position = new Vector3(x, 0, 0);
            EngineLoop.Run(0.1f);
        };
        // x 3 lies in the step area and x 8 in the exit.
        moveTo(3, false);
        moveTo(8, false);
        Assert.False(step.tipUI.gameObject.activeSelf || mode.gameObject.activeSelf);

        // Its solid body does both.
        moveTo(3, true);
        Assert.True(step.tipUI.gameObject.activeSelf);
        moveTo(8, true);
        // Leaving the step area for the exit hides the tip again.
        Assert.False(step.tipUI.gameObject.activeSelf);
        Assert.True(mode.gameObject.activeSelf);
    }

    [Fact]
    public void ACharacterTakesTheInputItWasCreatedWithAndItsHpFollowsTheDifficulty()
    {
        var game = GameController.SharedInstance;
        // Difficulty 1 gives 130 HP once a frame has run.
        game.DifficultyLevel = 1;
        GameObject body = game.CreatePlayer(0, 1, ReInput.players.GetPlayer(1));
        PlayerController player = body.GetComponentInChildren<PlayerController>();
        // Awake and OnEnable ran inside Instantiate: the controller exists and the body is registered.
        Assert.True(game.IsPlayer(body.GetComponent<PlayerObject>().uniqueID) && game.players[0] == player);
        EngineLoop.Frame();
        Assert.Equal(130f, player.PlayerHP);

        // Input sent to Rewired player 0 leaves the body still, while player 1's Vertical of -1
        // moves it more than 2 units down in 0.5 s.
        ReInput.players.GetPlayer(1).SetLastActiveController(ControllerType.Joystick);
        ReInput.players.GetPlayer(0).SetAxis("Vertical", 1);
        EngineLoop.Run(0.5f);
        Assert.Equal(Vector3.zero, body.transform.position);
        ReInput.players.GetPlayer(1).SetAxis("Vertical", -1);
        EngineLoop.Run(0.5f);
        Assert.True(body.transform.position.y < -2f);
    }
}
