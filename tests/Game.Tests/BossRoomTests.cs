/*
 * These tests drive the Towser boss fight through the engine loop and assert on the state of the
 * scene between frames. Static helpers build players, a room flag, and the boss prefab with a
 * detached HP bar. Each fact wires the parts a scene would hold and then advances time with
 * EngineLoop. The facts share GameController.SharedInstance and BGMManager.SharedInstance. The
 * first fact follows one run in order: trigger, intro timeline, strong phase, weak phase, death,
 * then core pickup.
 */
using System.IO;
using System.Linq;
using BehaviorDesigner.Runtime;
using Cinemachine;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

public class BossRoomTests : EngineTest
{
    /// <summary>
    /// Allows a distance of 0.05 units, so positions settled by physics or blending still compare
    /// equal.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual) => Assert.True((expected - actual).magnitude < 0.05f, $"{actual} is not {expected}");
    static PlayerController NewPlayer(int character, int slot, float x)
    {
        // CreatePlayer returns the body, and the PlayerController sits on a child. Moving the body
        // moves the player, which is why the first fact later moves p1.transform.parent.
        var body = GameController.SharedInstance.CreatePlayer(character, slot, ReInput.players.GetPlayer(slot));
        body.transform.position = new Vector3(x, 0);
        return body.GetComponentInChildren<PlayerController>();
    }
    /// <summary>
    /// Every helper hit pushes right with the given raw damage. When a hit lands, BossHP drops by
    /// exactly that amount.
    /// </summary>
    static void Hit(CreatureController c, float damage) => c.Damage(new DamageInfo { sourceId = -1, damage = damage, force = Vector2.right });
    // The boss room (or a safe room) as its scene holds it.
    static void Room(bool boss)
    {
        // The room is tagged Terrain. One flag picks boss room or safe room, and the other flag is
        // set to its opposite.
        var lr = new GameObject("Room") { tag = "Terrain" }.AddComponent<LevelRoom>();
        lr.gameObject.AddComponent<AstarPath>();
        (lr.isBossRoom, lr.isSafeRoom, lr.exitList) = (boss, !boss, new System.Collections.Generic.List<RoomExit>());
    }
    /// <summary>
    /// The bar width tracks the boss's HP share. With 300 HP the bar is 400 px, and 150 HP gives
    /// 200 px.
    /// </summary>
    static float Width(UIBossHp ui) => ui.hpBar.rectTransform.sizeDelta.x;

    // The boss as its room holds it (from its prefab) at (0, 8), and its HP bar: an inactive canvas with a 400 px bar.
    static Towser Boss(out UIBossHp ui)
    {
        var boss = Object.Instantiate(Resources.Load<GameObject>("Prefab/Boss/Towser"), new Vector3(0, 8), Quaternion.identity);
        var go = new GameObject("UIBossHp");
        // The canvas starts inactive so the facts can check that the bar stays hidden until the
        // intro ends.
        go.SetActive(false);
        go.AddComponent<Canvas>();
        (ui = go.AddComponent<UIBossHp>()).hpBar = new GameObject("Bar").AddComponent<Image>();
        ui.hpBar.transform.SetParent(go.transform);
        ui.hpBar.rectTransform.sizeDelta = new Vector2(400, 20);
        return boss.GetComponent<Towser>();
    }

    /// <summary>
    /// Subscribes in Start, which only runs on the first frame after AddComponent. heard counts
    /// OnBossDead calls, and the first fact expects exactly one.
    /// </summary>
    class Listener : MonoBehaviour { public int heard; void Start() => FindObjectOfType<BossController>().OnBossDead += b => heard++; }

    [Fact]
    public void APlayerStartsTheIntroTheBossIsHurtOnlyWhileWeakAndItsCoreIsCountedAndSaved()
    {
        Room(true);
        var game = GameController.SharedInstance;
        // p1 starts at x = 0 and is the one who walks in; p2 waits at x = -6.
        PlayerController p1 = NewPlayer(0, 0, 0), p2 = NewPlayer(3, 1, -6);
        game.StartGame();
        var boss = Boss(out var ui);
        var listener = new GameObject("Listener").AddComponent<Listener>();
        var cam = new GameObject("StartCamera").AddComponent<CinemachineVirtualCamera>();
        var intro = new GameObject("Intro").AddComponent<PlayableDirector>();
        intro.playableAsset = Resources.Load<TimelineAsset>("Timeline/TowserIntro");
        intro.trackBindings.Add(cam.transform);
        intro.SetReferenceValue("Boss", boss.transform);
        var manager = new GameObject("Timeline").AddComponent<TimelinePlaybackManager>();
        (manager.timeline, manager.boss, manager.bossHpUI) = (intro, boss, ui);
        var trigger = new GameObject("BossTrigger");
        trigger.transform.position = new Vector3(0, 3);
        (trigger.AddComponent<BoxCollider2D>().isTrigger, trigger.GetComponent<BoxCollider2D>().size) = (true, new Vector2(20, 1));
        var bt = trigger.AddComponent<BossTrigger>();
        (bt.timelineManager, bt.startCamera, bt.outPos) = (manager, cam, new Vector3(2, -1));
        // This frame lets the Start methods run, which includes the Listener subscribing and the
        // music starting.
        EngineLoop.Frame();
        Assert.True(BGMManager.SharedInstance.IsPlaying);

        // The first player walks in: the intro starts from where the camera stands and he is held idle; the other comes after 2 s.
        ReInput.players.GetPlayer(0).SetAxis("Vertical", 1);
        // A Vertical axis of 1 walks p1 upward into the trigger.
        Assert.True(EngineLoop.RunUntil(() => game.IsInCutscene, 2f));
        Near(game.mainCamera.transform.position, cam.transform.position);
        Assert.Equal("idle", p1.GetComponentInParent<CreatureObject>().spine.state.GetCurrent(0).Animation.Name);
        Assert.False(boss.GetComponent<BehaviorTree>().enabled || ui.gameObject.activeSelf);
        EngineLoop.Run(1.9f);
        // At 1.9 s p2 has not moved. By 2.1 s he has been placed at (2, 2).
        Assert.Equal(-6f, p2.Position.x);
        EngineLoop.Run(0.2f);
        Near(new Vector2(2, 2), p2.Position);

        // When the intro ends the boss fights and its bar shows it; while strong it is not hurt.
        Assert.True(EngineLoop.RunUntil(() => boss.GetComponent<BehaviorTree>().enabled, 2f) && !game.IsInCutscene);
        Near(boss.transform.position, cam.transform.position);
        EngineLoop.Frame();
        Hit(boss, 100);
        // The hit lands while the boss is strong, so HP stays at 300 and the bar stays at its full
        // 400 px.
        Assert.True(ui.gameObject.activeSelf && Width(ui) == 400 && boss.BossHP == 300);

        // After fire it jumps, bringing 5–8 minions; after the rush it is weak: hits land, unstunned; the bar follows.
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<BossMinion>() != null, 10f));
        Assert.InRange(Object.FindObjectsOfType<BossMinion>().Length, 5, 8);
        Assert.True(EngineLoop.RunUntil(() => boss.isWeak, 10f));
        Hit(boss, 150);
        EngineLoop.Frame();
        // 300 − 150 = 150 HP, and 400 × 150 / 300 = 200 px. Zero velocity shows the rightward
        // force did not move the boss.
        Assert.Equal((150f, 200f, Vector2.zero), (boss.BossHP, Width(ui), boss.body2D.velocity));

        // Its death stops the music, is heard, takes the bar, then drops the loot and a core where it fell.
        Hit(boss, 150);
        Assert.True(!BGMManager.SharedInstance.IsPlaying && listener.heard == 1);
        EngineLoop.Frame();
        // Unity's overloaded == makes a destroyed component compare equal to null.
        Assert.True(ui == null);
        BossCore core = null;
        Assert.True(EngineLoop.RunUntil(() => (core = Object.FindObjectOfType<BossCore>()) != null, 2f));
        Near(boss.transform.position, core.transform.position);
        Assert.Contains(Object.FindObjectsOfType<TreasureChest>(), c => c.transform.position == boss.transform.position);

        // A player near it draws it in: counted, saved at once and shown.
        p1.transform.parent.position = core.transform.position + new Vector3(2, 0);
        Assert.True(EngineLoop.RunUntil(() => !core.gameObject.activeSelf, 2f));
        Assert.Equal(1, game.bossCoreCount);
        // The save file is PlayerPrefs.json under persistentDataPath, and it must now hold the
        // BossCore key.
        Assert.Contains("\"BossCore\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
        Assert.Equal("1", Object.FindObjectOfType<UICoreCounter>().coreCount.text);
    }

    [Fact]
    public void TheWeakBuffLetsItsOwnHitThroughTheTreeTurnsItIntoAWeakPhaseAndNothingStunsTheBoss()
    {
        var p = NewPlayer(0, 0, 0);
        GameController.SharedInstance.StartGame();
        var boss = Boss(out _);
        var sk = boss.GetComponent<SkeletonAnimation>();
        EngineLoop.Frame();
        // The boss's trigger collider is its hurt box, as opposed to its solid one.
        var hurt = boss.GetComponents<Collider2D>().First(c => c.isTrigger);
        var shot = new GameObject("Shot").AddComponent<DamageObject>();
        // Returns whether DetectDamage reported the hurt box as hit.
        bool Shoot(string buffs) { shot.Init(p.UniqueID, 20, 2, buffs, false); return shot.DetectDamage(hurt); }
        Assert.True(Shoot(""));
        boss.IsStuck = true;
        // The plain shot was detected but left HP at 300, and the forced IsStuck was cleared
        // again.
        Assert.True(boss.BossHP == 300 && !boss.IsStuck && sk.state.TimeScale == 1);
        Shoot("BuffBossWeak");
        // Only the weak buff's own shot lands: 300 − 20 = 280.
        Assert.True(boss.isWeak && boss.IsStuck && boss.BossHP == 280);

        // Woken while weak, it first plays its weak phase: 7 s dazed in its weak skin, then it stands up strong and attacks.
        boss.Active();
        EngineLoop.Frame();
        Assert.Equal(("towser_weak", "stuporing_eye_plus"), (sk.skeleton.Skin.Name, sk.state.GetCurrent(0).Animation.Name));
        // 7.5 s covers the 7 s dazed phase plus a margin.
        EngineLoop.Run(7.5f);
        Assert.True(boss.isWeak && sk.skeleton.Skin.Name == "towser_heathy" && sk.state.GetCurrent(0).Animation.Name == "stand_up");
        Assert.True(EngineLoop.RunUntil(() => !boss.isWeak, 0.5f));
        EngineLoop.Frame();
        Shoot("");
        // Once it is strong again, the shot no longer changes HP.
        Assert.Equal(("sneeze_ready", 280f), (sk.state.GetCurrent(0).Animation.Name, boss.BossHP));
    }

    [Fact]
    public void DeathTakesTheMinionsLeftTheBarShowsAtLeast80PxAndGoesAtGameOver()
    {
        Room(false);
        var game = GameController.SharedInstance;
        var p = NewPlayer(1, 0, -30);
        game.StartGame();
        var boss = Boss(out var ui);
        // No intro runs in this fact, so the bar is bound to the boss by hand.
        ui.SetBoss(boss);
        ui.gameObject.SetActive(true);
        // Forced weak so that the helper hits land.
        boss.isWeak = true;
        EngineLoop.Frame();
        boss.CreateMelonMinions();
        var minions = Object.FindObjectsOfType<MelonMinion>();
        minions[0].gameObject.SetActive(false); // gone off, as its suicide leaves it
        Object.Destroy(minions[1].gameObject);
        // 290 leaves 10 HP. A proportional bar would be 400 × 10 / 300 ≈ 13 px, but the bar is
        // held at 80 px.
        Hit(boss, 290);
        EngineLoop.Frame();
        Assert.Equal(80f, Width(ui));
        Hit(boss, 10);
        // Skip(2) leaves out the minion disabled and the one destroyed above.
        Assert.True(minions.Skip(2).All(m => m.isDead) && boss.isDead);

        // A second boss and bar check that the bar also goes away at game over, not only on the
        // boss's death.
        var other = Boss(out ui);
        ui.SetBoss(other);
        ui.gameObject.SetActive(true);
        // 9999 damage kills the only player, which ends the game.
        Hit(p, 9999);
        EngineLoop.Frame();
        Assert.True(game.IsGameOver && ui == null);
    }
}
