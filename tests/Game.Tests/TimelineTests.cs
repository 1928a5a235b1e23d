using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

public class TimelineTests : EngineTest
{
    static Transform Rig => GameController.SharedInstance.mainCamera.transform.parent;
    static void Near(Vector3 expected, Vector3 actual, float within) => Assert.True((expected - actual).magnitude < within, $"{actual} is not {expected}");
    static string Anim(SkeletonAnimation sk) => sk.state.GetCurrent(0).Animation.Name;

    // A director as a scene holds it: Timeline/Cutscene (Spine, time dilation, fader, tween tracks, 2 s) bound to an Alpha
    // skeleton idling, a clear fader image and the camera rig, which it moves to "End" at (0, 4).
    static PlayableDirector Cutscene(out SkeletonAnimation npc, out Image fader)
    {
        var go = new GameObject("Alpha");
        go.SetActive(false);
        npc = go.AddComponent<SkeletonAnimation>();
        (npc.skeletonDataAsset, npc.AnimationName, npc.loop) = (Resources.Load<SkeletonDataAsset>("Spine/Alpha"), "idle", true);
        go.SetActive(true);
        fader = new GameObject("Fader").AddComponent<Image>();
        fader.color = Color.clear;
        var end = new GameObject("End").transform;
        end.position = new Vector3(0, 4, 0);
        var d = new GameObject("Cutscene").AddComponent<PlayableDirector>();
        d.playableAsset = Resources.Load<TimelineAsset>("Timeline/Cutscene");
        d.trackBindings.AddRange(new Object[] { go, null, fader.gameObject, Rig });
        d.SetReferenceValue("End", end);
        return d;
    }

    [Fact]
    public void ACutsceneAnimatesSlowsFadesAndMovesTheCameraWhilePlayersAndCameraWait()
    {
        var game = GameController.SharedInstance;
        game.StartGame();
        var input = ReInput.players.GetPlayer(0);
        var body = game.CreatePlayer(0, 0, input).transform;
        body.position = new Vector3(3, 0, 0);
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        EngineLoop.Run(0.5f);
        Near(body.position, Rig.position, 0.01f);

        new GameObject("Events").AddComponent<ChangeTimeScale>().TimeScale(0.5f);
        game.EnterCutscene();
        var d = Cutscene(out var npc, out var fader);
        d.Play();
        input.SetAxis("Horizontal", 1);
        Vector3 start = Rig.position;

        // Before 0.5 s: time at the scale it had; the fader eases in; the rig is tweened, not following; the player stands.
        // The first Spine clip starts before the mixer has handed it the track's skeleton (as in Unity), so "run" is not set.
        EngineLoop.RunUntil(() => d.time >= 0.45, 2f);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.InRange(fader.color.a, 0.3f, 0.6f);
        Assert.Equal(0f, fader.color.r);
        Near(Vector3.Lerp(start, new Vector3(0, 4, 0), (float)d.time / 2), Rig.position, 1e-4f);
        Assert.Equal("idle", Anim(npc));
        Assert.Equal(3f, body.position.x);

        // Inside the dilation clip time runs at 0.2; the second clip sets its looping animation on track 0; the fade is full.
        EngineLoop.RunUntil(() => d.time >= 1.1, 10f);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal("select_idle", Anim(npc));
        Assert.True(npc.state.GetCurrent(0).Loop);
        Assert.Equal(Color.black, fader.color);

        // At the end the graph stops: the time scale from before and the image's own colour come back; the rig stays at the end.
        Assert.True(EngineLoop.RunUntil(() => d.state != PlayState.Playing, 10f));
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(Color.clear, fader.color);
        Near(new Vector3(0, 4, 0), Rig.position, 0.05f);
        Assert.Equal(3f, body.position.x);

        game.ExitCutscene();
        EngineLoop.Run(1f);
        Assert.True(body.position.x > 4f);
        Near(body.position, Rig.position, 0.2f);
    }

    [Fact]
    public void PickupStopsTheIntroCutsceneEarlyAndItsTimeScaleAndFadeAreUndone()
    {
        var root = new GameObject("Basement");
        root.SetActive(false);
        var scene = root.AddComponent<BasementScene>();
        scene.intro = Cutscene(out _, out var fader);
        scene.holding = scene.turnTo = scene.selection = new GameObject("Holding").AddComponent<PlayableDirector>();
        scene.holding.playableAsset = Resources.Load<TimelineAsset>("Timeline/BasementHolding");
        scene.selectionCamera = root.transform;
        root.SetActive(true);

        EngineLoop.RunUntil(() => scene.intro.time >= 0.6, 2f);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.True(fader.color.a > 0.5f);
        scene.PickupFinished();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Color.clear, fader.color);
        EngineLoop.Run(3f);
        Assert.NotEqual(PlayState.Playing, scene.holding.state);
    }

    // Two tween clips on one track bound to a transform at (1, 0): one without a start location going to A, one from S to B.
    [Fact]
    public void TweensStartFromTheirStartLocationOrWhereTheTransformStoodAndFollowTheirCurve()
    {
        var t = new GameObject("Mover").transform;
        t.position = new Vector3(1, 0, 0);
        var d = new GameObject("Director").AddComponent<PlayableDirector>();
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        TimelineClip Clip(double at, string end, string from, string curve) => new TimelineClip { start = at, type = "TransformTweenClip",
            fields = { new ClipField { name = "endLocation.exposedName", value = end }, new ClipField { name = "startLocation.exposedName", value = from },
                new ClipField { name = "template.tweenType", value = curve } } };
        timeline.tracks.Add(new TimelineAsset.Track { type = "TransformTweenTrack", clips = { Clip(1, "A", "", "Linear"), Clip(2, "B", "S", "Harmonic") } });
        d.playableAsset = timeline;
        d.trackBindings.Add(t);
        foreach (var (name, x) in new[] { ("A", 5f), ("S", 10f), ("B", 20f) })
        {
            var p = new GameObject(name).transform;
            p.position = new Vector3(x, 0, 0);
            d.SetReferenceValue(name, p);
        }
        d.Play();

        EngineLoop.RunUntil(() => d.time >= 0.9, 2f);
        Assert.Equal(1f, t.position.x);
        EngineLoop.RunUntil(() => d.time >= 1.5, 2f);
        Assert.Equal(1 + 4 * (float)(d.time - 1), t.position.x, 3);
        EngineLoop.RunUntil(() => d.time >= 2.5, 2f);
        float s = (float)d.time - 2;
        Assert.Equal(10 + 10 * s * s * (3 - 2 * s), t.position.x, 3);
    }
}
