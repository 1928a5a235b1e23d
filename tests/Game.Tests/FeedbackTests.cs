/*
 * Drives the game's feedback components through the shared engine loop and checks what each one
 * leaves behind. The components are camera shake, one-shot particles and animations, sprite
 * helpers and the sound managers. Helpers build effect objects inactive, set their fields, then
 * activate them, so each component reads its configuration when it wakes. Most checks step frames
 * with EngineLoop.Frame or EngineLoop.Run and then read state back. That state is transforms,
 * materials, renderers, components that destroyed themselves, and the recorded sounds and
 * one-shots of SFXManager.
 */
using System;
using System.Linq;
using NorbeVex;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FeedbackTests : EngineTest
{
    // Inactive, so its components get their fields before they wake.
    static GameObject Go(float y = 0, params Type[] c)
    {
        var go = new GameObject("FX", c);
        go.SetActive(false);
        // The one argument sets both x and y, so Go(5) stands at (5, 5) and Go(2) at (2, 2).
        go.transform.position = new Vector3(y, y);
        return go;
    }

    /// <summary>
    /// Adds T and configures it in one step; on an inactive object the component does not wake
    /// until the object is activated.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set) where T : Component { var c = go.AddComponent<T>(); set(c); return c; }

    /// <summary>
    /// Gives the skeleton a fresh data asset holding a single 0.5 s animation named after clip, so
    /// hide-after-animation components have a length to wait out.
    /// </summary>
    static SkeletonAnimation Spine(GameObject go, string clip) => Add<SkeletonAnimation>(go, s =>
        (s.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>()).animations.Add(new() { name = clip, duration = 0.5f }));

    /// <summary>
    /// A clip with only a name; the sound checks compare names and nothing else.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    // How far the camera strays in half a second; then it is back.
    static float Stray(Transform cam)
    {
        Vector3 home = cam.localPosition;
        float max = 0;
        // Thirty frames make the half second the shake is given; the largest offset from home seen
        // in any frame is kept.
        for (int i = 0; i < 30; i++) { EngineLoop.Frame(); max = Mathf.Max(max, (cam.localPosition - home).magnitude); }
        // The shake must end exactly where it started, not merely close to it.
        Assert.Equal(home, cam.localPosition);
        return max;
    }

    [Fact]
    public void HurtCriesAndShakesTheCameraBySavedVolumeHalvedForTwo()
    {
        // The saved shake volume of 0.5 scales every shake that follows.
        SCSaveData.SharedInstance.SetFloat(SCSaveData.SHAKE_VOLUME, 0.5f);
        var game = GameController.SharedInstance;
        var pc = game.CreatePlayer(0, 0, ReInput.players.GetPlayer(0)).GetComponentInChildren<PlayerController>();
        game.StartGame();
        EngineLoop.Frame();
        var cam = game.mainCamera.transform;
        // Hurt shakes 0.65 for 0.3 s, the first swing at full strength.
        pc.Damage(new DamageInfo { damage = 1 });
        Assert.Equal("alpha_hurt", SFXManager.SharedInstance.GetComponent<AudioSource>().oneShots.Last().name);
        // Hurt shakes 0.65, so the first swing reaches 0.65 × 0.5 = 0.325; the lower bound of 0.3
        // lets the sampled peak fall slightly short.
        Assert.InRange(Stray(cam), 0.3f, 0.3251f);
        game.CreatePlayer(1, 1, ReInput.players.GetPlayer(1));
        EngineLoop.Run(1);
        pc.Damage(new DamageInfo { damage = 1 });
        // With two players the same hit is halved again: 0.65 × 0.5 / 2 = 0.1625.
        Assert.InRange(Stray(cam), 0.15f, 0.1626f);
        ShakeCamera.ShakeDirection(pc, 0.4f, Vector3.up * 2, 10);
        // A directional shake must move the camera at all (above 1e-6) and stay within 0.5, then
        // return home like the others.
        Assert.InRange(Stray(cam), 1e-6f, 0.5001f);
    }

    [Fact]
    public void OneShotEffectsPlayOutThenHideOrGo()
    {
        // Emits for 0.5 s with particles living 0.5 s; it is still active after half a second and
        // hidden once everything has run out.
        var ps = Add<ParticleSystem>(Go(), p => (p.loop, p.duration, p.startLifetime) = (false, 0.5f, 0.5f)).gameObject;
        // Particles live 1 s here, and IsWaitingAllFinish makes its AutoHideParticle wait for the
        // last one before hiding.
        var wait = Add<ParticleSystem>(Go(), p => (p.loop, p.duration, p.startLifetime) = (false, 0.5f, 1f)).gameObject;
        ps.AddComponent<AutoHideParticle>();
        wait.AddComponent<AutoHideParticle>().IsWaitingAllFinish = true;
        var pop = Spine(Go(), "pop").gameObject;
        pop.AddComponent<SpineAutoHide>().animationName = "pop";
        var img = new GameObject("Blink").AddComponent<Image>();
        Add<ScreenBlink>(img.gameObject, b => b.blinkImage = img).Blink();
        // LateDestory removes its object one frame after the first 0.03 s, as the checks before
        // and after the next frame show.
        var late = new GameObject("Late").AddComponent<LateDestory>();
        var flash = Go(0, typeof(SpriteRenderer));
        Add<FlashOutObject>(flash, f => (f.delay, f.flashoutDuration) = (0.2f, 0.5f));
        var blood = Add<ParticleSystem>(Go(5), p => p.startColor = Color.red).transform;
        // Spawns at least three red stains from the blood effect; they are later found within 0.57
        // of the effect's position.
        Add<BloodStains>(blood.gameObject, b => (b.time, b.targetObject, b.minDrop) = (0.1f, Go(0, typeof(SpriteRenderer)), 3));
        var bird = Go(0, typeof(Brid));
        var sk = Spine(bird, "flying");
        var wing = Add<CircleCollider2D>(bird, c => c.isTrigger = true);
        // Everything is activated together only after every field is set, so no component wakes
        // half configured.
        foreach (var g in new[] { ps, wait, pop, flash, blood.gameObject, bird }) g.SetActive(true);
        // A physics body 0.3 to the right, inside the bird's trigger circle, startles it.
        new GameObject("Cat", typeof(Rigidbody2D), typeof(CircleCollider2D)).transform.position = Vector3.right * 0.3f;

        EngineLoop.Run(0.03f);
        Assert.True(late != null);
        EngineLoop.Frame();
        // Once startled, the bird turns off its trigger so it reacts only once, flips to face away
        // and keeps the flying animation.
        Assert.True(late == null && !wing.enabled && sk.skeleton.FlipX && sk.AnimationName == "flying");
        var body = flash.GetComponent<SpriteRenderer>();
        bool hidden = false;
        // The flash-out object hides its renderer at some frame within the half second, after its
        // 0.2 s delay, so every frame is checked.
        for (int i = 0; i < 30; i++) { EngineLoop.Frame(); hidden |= !body.enabled; }
        // After half a second both particle objects are still up, the 0.5 s pop animation has
        // hidden its object, the bird has flown past x = −1 and the blink has faded to nothing.
        Assert.True(hidden && ps.activeSelf && wait.activeSelf && !pop.activeSelf && bird.transform.position.x < -1 && Mathf.Abs(img.color.a) < 1e-4f);
        var red = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.color == Color.red).ToList();
        Assert.True(red.Count == 3 && red.All(r => (r.transform.position - blood.position).magnitude < 0.57f));
        EngineLoop.Run(5);
        // By 5 s the flash object is deactivated with its renderer re-enabled for reuse, and the
        // bird has destroyed itself.
        Assert.True(!ps.activeSelf && !wait.activeSelf && !flash.activeSelf && body.enabled && bird == null);
    }

    [Fact]
    public void SpritesFollowSortSpinShineFadeAndWakeAnimators()
    {
        var go = Go(2, typeof(SpriteRenderer), typeof(Animator), typeof(DynamicY));
        var sr = go.GetComponent<SpriteRenderer>();
        // isScaleIn starts the sprite at scale 0.3 and grows it to 1.
        var pick = Add<RandomSprite>(go, r => (r.spriteList, r.isScaleIn) = (new[] { new Sprite(), new Sprite() }, true));
        go.AddComponent<SelfRotation>().speed = 90;
        Add<ShiningControl>(go, c => (c.shiningTime, c.toValue, c.waitingTime) = (0.5f, 1, 0.2f));
        Add<ControlSlider>(go, c => (c.key, c.startTime, c.endTime) = ("_fade", 0.2f, 0.6f));
        Add<FallToShadow>(go, c => c.changeTime = 0.3f);
        var wake = go.AddComponent<RandomAnimator>();
        var still = Go(1.5f, typeof(SpriteRenderer), typeof(StaticY)).GetComponent<SpriteRenderer>();
        // A 0.3 s clip; ReduiceAnimator removes the Animator and then itself once it has played.
        var once = Add<Animator>(new GameObject("Once"), a => a.clipLength = 0.3f).gameObject;
        var reduce = once.AddComponent<ReduiceAnimator>();
        go.SetActive(true);
        still.gameObject.SetActive(true);
        var mat = sr.material;
        // On waking, one of the listed sprites is chosen, the scale starts at 0.3, _fade starts at
        // 1 and RandomAnimator holds the Animator off.
        Assert.True(pick.spriteList.Contains(sr.sprite) && go.transform.localScale.x == 0.3f && mat.GetFloat("_fade") == 1 && !go.GetComponent<Animator>().enabled);
        var t = new GameObject("T").transform;
        // Follows t with one unit of lift, so t at (−1, −2) puts the sprite at (−1, −1).
        go.AddComponent<FollowTarget>().SetTarget(t, Vector3.up);
        var trail = new GameObject("Trail", typeof(ParticleSystem)).AddComponent<FollowTrail>();
        var ps = trail.GetComponent<ParticleSystem>();
        ps.Stop();
        // Setting a target starts the trail playing again even after the explicit Stop.
        trail.SetTarget(t);
        var fc = new GameObject("FC", typeof(FollowCamera)).transform;
        new GameObject("Cam", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(4, 5, -10);
        EngineLoop.Frame();
        still.transform.position = t.position = new Vector3(-1, -2);
        EngineLoop.Run(0.4f);
        // Sort order is −100 × y. The follower now at y = −1 gives 100 because DynamicY recomputes
        // it. The StaticY sprite keeps −150 from its first y of 1.5 although it has since moved.
        Assert.Equal((100, -150, new Vector3(-1, -1), t.position), (sr.sortingOrder, still.sortingOrder, go.transform.position, trail.transform.position));
        // FollowCamera copies the main camera's x and y and keeps z at 0. The scale-in has reached
        // 1. FallToShadow moved the sprite to the Shadow layer by its 0.3 s mark.
        Assert.True(fc.position == new Vector3(4, 5, 0) && ps.isPlaying && go.transform.localScale == Vector3.one && sr.sortingLayerName == "Shadow" && reduce == null && !once.GetComponent<Animator>());
        // About 0.4 s at 90°/s turns the sprite roughly 37° clockwise, so z reads about 323.
        // Glimmer waits 0.2 s then rises over 0.5 s: (0.4 − 0.2) / 0.5 = 0.4. Fade runs from 1 at
        // 0.2 s to 0 at 0.6 s, so it is 0.5 at 0.4 s.
        Assert.True(go.transform.eulerAngles.z is > 322 and < 325 && mat.GetFloat("_glimmer") is > 0.35f and < 0.45f && mat.GetFloat("_fade") is > 0.45f and < 0.55f);
        trail.HideTrail();
        EngineLoop.Run(0.7f);
        // After 0.6 s the fade is near 0, the Animator has been switched on and RandomAnimator has
        // removed itself, and the hidden trail no longer emits.
        Assert.True(mat.GetFloat("_fade") is > 0 and < 0.05f && go.GetComponent<Animator>().enabled && wake == null && !ps.isEmitting);
    }

    [Fact]
    public void SoundsPlayTheClipAskedForAndMusicPausesAndStops()
    {
        var sfx = SFXManager.SharedInstance;
        var ws = Add<WeaponSound>(Go(), w => (w.fireSound, w.reloadSound) = (Clip("bang"), Clip("click")));
        sfx.PlayGlobalSound("Dash");
        Add<SoundMod>(ws.gameObject, m => m.clips = new[] { Clip("pop") }).Play();
        // Three action categories are sent but only two clips are heard, so one category plays
        // nothing.
        for (int i = 0; i < 3; i++) ws.PlaySound((RangedWeapon.ActionCategory)i);
        // "Dash" has no asset under Resources/Sound: it is heard of but plays no clip.
        Assert.Equal("Dash pop bang click", string.Join(" ", sfx.PlayedSounds.Select(s => s.name)));
        // Only sounds that found a clip reach the AudioSource as one-shots.
        Assert.Equal("pop bang click", string.Join(" ", sfx.GetComponent<AudioSource>().oneShots.Select(c => c.name)));

        var bgm = BGMManager.SharedInstance;
        var m = bgm.GetComponent<AudioSource>();
        bgm.PlayBGM(Clip("BGM_Forest"));
        bgm.PauseBGM();
        // Captured before resuming, since ResumeBGM restarts the source.
        bool paused = !m.isPlaying && bgm.IsPaused;
        bgm.ResumeBGM();
        Assert.True(paused && m.isPlaying && m.loop && m.clip.name == "BGM_Forest");
        bgm.PlayBGM(LevelType.Forest);
        // The level overload picks its track by name; Forest maps to "BGM_Forest".
        Assert.True(m.isPlaying && bgm.CurrentBGM == "BGM_Forest");
        bgm.StopBGM();
        // Stopping also clears the clip, so nothing is left to resume.
        Assert.True(!m.isPlaying && m.clip == null);
    }
}
