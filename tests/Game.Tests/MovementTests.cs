using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

public class MovementTests : EngineTest
{
    readonly Player input = ReInput.players.GetPlayer(0);

    static Transform Rig => GameController.SharedInstance.mainCamera.transform.parent;
    static string Anim(PlayerObject body) => body.spine.state.GetCurrent(0).Animation.Name;
    static Vector3 Aim(PlayerObject body) => body.aimPivot.transform.right;
    static void Near(Vector3 expected, Vector3 actual, float within = 0.02f) => Assert.True((expected - actual).magnitude < within, $"{actual.x:F3},{actual.y:F3} is not {expected.x:F3},{expected.y:F3}");
    static int Dashes => SFXManager.SharedInstance.PlayedSounds.Count(s => s.name == "Dash");

    static PlayerObject NewPlayer(int index, float x = 0, float y = 0)
    {
        var body = GameController.SharedInstance.CreatePlayer(0, index, ReInput.players.GetPlayer(index)).GetComponent<PlayerObject>();
        body.transform.position = new Vector3(x, y, 0);
        return body;
    }

    void Press(string button)
    {
        input.SetButton(button, true);
        EngineLoop.Frame();
        input.SetButton(button, false);
    }

    [Fact]
    public void ThePlayerWalksAimsAndDodgesWhileTheCameraFollows()
    {
        new GameObject("Tutorial").AddComponent<TutorialScene>();
        var body = GameController.SharedInstance.players[0].transform.parent.GetComponent<PlayerObject>();
        EngineLoop.Frame();

        // Walks left at its MoveSpeed (5) with the mouse at the left screen edge: runs, faces and aims left;
        // the camera leads toward the mouse by 960 px / 400 = 2.4 units.
        Input.mousePosition = new Vector3(0, Screen.height / 2f);
        input.SetAxis("Horizontal", -1);
        EngineLoop.Run(1f);
        Near(new Vector3(-5, 0), body.transform.position, 0.15f);
        Assert.Equal("run", Anim(body));
        Assert.Equal(180f, body.transform.eulerAngles.y);
        Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Near((new Vector3(mouse.x, mouse.y) - body.transform.position - new Vector3(0, 0.6f)).normalized, Aim(body));
        Near(body.transform.position + new Vector3(-2.4f, 0), Rig.position, 0.11f); // it reads the player one fixed step (0.1) back

        // Standing still it idles; walking down it draws in front (sorting order -y × 100).
        input.SetAxis("Horizontal", 0);
        EngineLoop.Run(0.1f);
        Assert.Equal("idle", Anim(body));
        input.SetAxis("Vertical", -1);
        EngineLoop.Run(0.5f);
        Assert.True(body.transform.position.y < -2f);
        Assert.Equal(-(int)(body.transform.position.y * 100), body.bodyRenderer.sortingOrder);

        // A dodge with the stick held goes 4 units along it in 0.3 s, with the ghost trail and the "Dash" sound, for 7 energy.
        input.SetAxis("Vertical", 0);
        EngineLoop.Run(0.1f);
        Vector3 start = body.transform.position;
        input.SetAxis("Horizontal", 1);
        Press("Dodge");
        input.SetAxis("Horizontal", 0);
        Assert.True(body.GetComponentInChildren<SkeletonGhostFX>().ghostingEnabled && Dashes == 1);
        Assert.InRange(body.Energy, 3f, 3.1f);
        EngineLoop.Run(0.3f);
        Near(start + new Vector3(4, 0), body.transform.position);
        Assert.False(body.GetComponentInChildren<SkeletonGhostFX>().ghostingEnabled);
    }

    [Fact]
    public void ADodgeNeedsMoreThanSevenEnergyWhichComesBackAtOnePerSecondAndLocksInputAndDamage()
    {
        input.SetLastActiveController(ControllerType.Joystick);
        var body = NewPlayer(0);
        var player = body.GetComponentInChildren<PlayerController>();
        GameController.SharedInstance.StartGame();
        EngineLoop.Frame();
        Assert.Equal(10f, body.Energy);

        // Along the aim when the stick is still; immune and deaf to the stick until it lands.
        Press("Dodge");
        EngineLoop.Frame();
        input.SetAxis("Vertical", 1);
        player.Damage(new DamageInfo { damage = 50, sourceId = -1 });
        EngineLoop.Run(0.2f);
        Assert.Equal(100f, body.HP);
        Assert.True(body.transform.position.x < 3.9f && body.transform.position.y == 0);
        EngineLoop.Run(0.6f);
        Assert.Equal(4f, body.transform.position.x, 2);
        Assert.True(body.transform.position.y > 1f);
        input.SetAxis("Vertical", 0);
        EngineLoop.Frame();

        // Too little energy: nothing happens.
        float energy = body.Energy;
        Vector3 at = body.transform.position;
        Press("Dodge");
        EngineLoop.Run(0.5f);
        Assert.Equal(at, body.transform.position);
        Assert.Equal(1, Dashes);
        Assert.InRange(body.Energy, energy + 0.5f, energy + 0.55f);

        // At exactly 7 (its cap) still nothing; just above 7 it goes.
        body.EnergyMax = body.Energy = 7f;
        Assert.False(player.Dodge(Vector3.up));
        Assert.Equal(7f, body.Energy);
        body.EnergyMax = 10f;
        body.Energy = 7.01f;
        Assert.True(player.Dodge(Vector3.up));
    }

    [Fact]
    public void TheMouseAimsFromTheAimPivotBoneAndAStickOnlyPastItsDeadZone()
    {
        var body = NewPlayer(0);
        GameController.SharedInstance.StartGame();
        EngineLoop.Frame();

        // The mouse in the middle of the screen is on the player's feet: 0.6 below the AimPivot bone, so the aim points down.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        input.SetLastActiveController(ControllerType.Mouse);
        EngineLoop.Run(0.5f);
        Near(Vector3.down, Aim(body));
        Near(body.transform.position, Rig.position);
        GameObject cursorBone = body.GetComponentInChildren<CursorMouse>().mouseBoneOverride;
        Assert.True(cursorBone.activeSelf);

        input.SetLastActiveController(ControllerType.Joystick);
        input.SetAxis("Fire Horizontal", -0.2f);
        input.SetAxis("Fire Vertical", 0.2f);
        EngineLoop.Run(0.1f);
        Near(Vector3.down, Aim(body));
        Assert.Equal(0f, body.transform.eulerAngles.y);
        input.SetAxis("Fire Vertical", -0.2f);
        input.SetAxis("Fire Horizontal", -0.3f);
        EngineLoop.Run(0.1f);
        Near(new Vector3(-0.832f, -0.555f), Aim(body));
        Assert.Equal(180f, body.transform.eulerAngles.y);
        Assert.False(cursorBone.activeSelf);

        // A stick player's camera sits on the player, whatever the mouse does.
        Input.mousePosition = Vector3.zero;
        EngineLoop.Run(0.5f);
        Near(body.transform.position, Rig.position);
    }

    [Fact]
    public void TheCameraKeepsSeveralPlayersInViewAndStaysPutInCutscenesAndOutsideTheGame()
    {
        var game = GameController.SharedInstance;
        var a = NewPlayer(0, -4);
        var b = NewPlayer(1, 4, 2);
        // Not before the game starts (the game-over flag starts set), as in a cutscene.
        EngineLoop.Run(0.1f);
        Assert.Equal(Vector3.zero, Rig.position);
        game.StartGame();
        EngineLoop.Run(0.1f);
        Near(new Vector3(0, 1), Rig.position);

        // Player 0 walks off to the left: the left edge wall stops it inside the view (half width 6 × 16/9).
        input.SetAxis("Horizontal", -1);
        EngineLoop.Run(5f);
        float halfWidth = Camera.main.orthographicSize * Camera.main.aspect;
        Assert.True(a.transform.position.x - 0.3f > Rig.position.x - halfWidth - 0.05f, $"{a.transform.position} {Rig.position}");
        Assert.True(a.transform.position.x > -22f && b.transform.position.x - 0.3f < Rig.position.x + halfWidth + 0.05f);

        game.EnterCutscene();
        Vector3 rig = Rig.position;
        b.transform.position = new Vector3(8, 8);
        EngineLoop.Run(0.2f);
        Assert.Equal(rig, Rig.position);
        game.ExitCutscene();
        EngineLoop.Run(0.2f);
        Assert.NotEqual(rig, Rig.position);

    }
}
