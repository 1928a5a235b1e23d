using System.Collections.Generic;
using System.Linq;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class SpiderBossTests : EngineTest
{
    readonly Player input = ReInput.players.GetPlayer(0);
    readonly PlayerController pc;

    // The boss room as its scene holds it (terrain with a painted tilemap, the pathfinder) and a player with a pistol at (0, 0).
    public SpiderBossTests()
    {
        NewRoom(20, safe: false, boss: true);
        var game = GameController.SharedInstance;
        input.SetLastActiveController(ControllerType.Joystick);
        pc = game.CreatePlayer(0, 0, input).GetComponentInChildren<PlayerController>();
        game.StartGame();
        PoolManager.SharedInstance.CreateQueuePool();
        EngineLoop.Frame();
    }

    static void Near(Vector3 expected, Vector3 actual, float d = 0.05f) => Assert.True((expected - actual).magnitude < d, $"{actual} is not {expected}");
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    float PlayerHP => pc.GetComponentInParent<CreatureObject>().HP;

    static BBSpider Boss()
    {
        var boss = Object.Instantiate(Resources.Load<GameObject>("Prefab/Boss/Spider")).GetComponent<BBSpider>();
        boss.transform.position = new Vector3(0, 8);
        EngineLoop.Frame();
        return boss;
    }

    [Fact]
    public void TheSpiderLaysAnEggLeapsShootsARingDashesThenLiesWeakUnderPoisonAndDiesWithItsBrood()
    {
        var boss = Boss();
        var sk = boss.GetComponent<SkeletonAnimation>();
        string Anim() => sk.state.GetCurrent(0).Animation.Name;
        var clips = new List<string>();
        sk.state.Start += e => { if (e.TrackIndex == 0 && e.Animation.Name != "idle") clips.Add(e.Animation.Name); };
        boss.Active();

        // "drop_the_netegg": an egg under its centre; "jump": it leaps onto the player; "attack": a net where it stands and a ring of 12 bullets.
        Assert.True(EngineLoop.RunUntil(() => All<SpiderEgg>().Length == 1, 1f));
        Near(new Vector3(0, 9), All<SpiderEgg>()[0].transform.position);
        Assert.True(EngineLoop.RunUntil(() => All<SpiderBullet>().Length == 12, 3f));
        Near(Vector3.zero, boss.transform.position);
        Assert.Equal(Enumerable.Range(0, 12).Select(i => i * 30), All<SpiderBullet>().Select(b => Mathf.RoundToInt(b.transform.eulerAngles.z) % 360).OrderBy(a => a));
        Assert.All(All<SpiderBullet>(), b => Near(boss.transform.position + Vector3.up, b.transform.position));
        Assert.Equal(boss.transform.position, All<SlowCreature>().Single().transform.position);
        Assert.True(EngineLoop.RunUntil(() => PlayerHP < 100, 1f));

        // Strong it takes no hit; after the dash and its bite it is weak: poison spurt, 8 drops a second apart within 2 of the player, 5 s coma.
        boss.Damage(new DamageInfo { sourceId = pc.UniqueID, damage = 50 });
        Assert.Equal(300f, boss.BossHP);
        Assert.True(EngineLoop.RunUntil(() => boss.isWeak, 3f));
        // The rain's 8 drops land at random within ±2 of the player and by bad luck all may miss him: pin the draws (seed 6 did).
        Random.InitState(3);
        EngineLoop.Frame();
        Assert.Equal(new[] { "drop_the_netegg", "jump", "attack_handcut", "angry", "dash", "attack_bit", "posion_spurt" }, clips);
        var drops = new List<(float t, Vector3 p)>();
        float coma = 0, wake = 0, hp = PlayerHP;
        Assert.True(EngineLoop.RunUntil(() =>
        {
            foreach (var d in All<SpiderPoison>())
                if (!drops.Any(x => x.p == d.transform.position)) drops.Add((Time.time, d.transform.position));
            if (Anim() == "coma" && coma == 0) coma = Time.time;
            if (Anim() == "wake_up" && wake == 0) wake = Time.time;
            return drops.Count == 8;
        }, 9f));
        Assert.All(drops.Zip(drops.Skip(1), (a, b) => b.t - a.t), gap => Assert.Equal(1f, gap, 1));
        Assert.All(drops, d => Assert.True(Mathf.Abs(d.p.x - pc.Position.x) <= 2.1f && Mathf.Abs(d.p.y - pc.Position.y) <= 2.1f));
        Assert.Equal(5f, wake - coma, 1);
        Assert.True(PlayerHP < hp);

        // Meanwhile the egg hatched 4–6 tiny spiders bound to it; while weak the player's shots land.
        var brood = All<TinySpider>();
        Assert.InRange(brood.Length, 4, 6);
        Assert.All(brood, s => Assert.NotNull(s.GetComponent<BossMinion>()));
        Assert.Empty(All<SpiderEgg>());
        Vector2 aim = (boss.transform.position - pc.Position).normalized;
        input.SetAxis("Fire Horizontal", aim.x);
        input.SetAxis("Fire Vertical", aim.y);
        input.SetButton("Fire", true);
        Assert.True(EngineLoop.RunUntil(() => boss.BossHP < 300, 0.5f));
        input.SetButton("Fire", false);

        // Its death takes the brood; the boss framework drops its core, which the player near it collects.
        Assert.True(boss.isWeak);
        boss.Damage(new DamageInfo { sourceId = pc.UniqueID, damage = 300 });
        Assert.True(boss.isDead && brood.All(s => s.isDead));
        EngineLoop.Run(3f);
        Assert.Equal(1, GameController.SharedInstance.bossCoreCount);
    }

    [Fact]
    public void ItsTreeStoppedMidJumpOrMidWeakPhaseItStaysIdle()
    {
        var boss = Boss();
        var sk = boss.GetComponent<SkeletonAnimation>();
        var tree = boss.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
        boss.Active();
        Assert.True(EngineLoop.RunUntil(() => sk.AnimationName == "jump", 2f));
        tree.enabled = false;
        EngineLoop.Run(3f);
        Assert.Equal("idle", sk.AnimationName);

        boss.EnterWeakStatus();
        tree.enabled = true;
        Assert.True(EngineLoop.RunUntil(() => sk.AnimationName == "coma", 2f));
        tree.enabled = false;
        EngineLoop.Run(8f);
        Assert.Equal("idle", sk.AnimationName);
    }

    [Fact]
    public void ABrokenEggHatchesNothingAndABulletLeavesANetThatSlowsThePlayerButLetsBulletsThrough()
    {
        var boss = Boss();
        SpiderBullet Shot()
        {
            var b = Object.Instantiate(Resources.Load<GameObject>("Prefab/Bullet/SpiderBullet")).GetComponent<SpiderBullet>();
            (b.transform.position, b.transform.rotation) = (pc.Position + new Vector3(2.5f, 0.6f), Quaternion.Euler(0, 0, 180));
            b.Init(boss.UniqueID, 10, 3, "", false);
            b.Setup(6, 9);
            return b;
        }

        // A bullet ends on the player (its range is at least a third of 9) and leaves a net there: standing on it halves his speed.
        var first = Shot();
        Assert.True(EngineLoop.RunUntil(() => !first.gameObject.activeSelf, 1f));
        Assert.Equal(90f, PlayerHP);
        var net = All<SlowCreature>().Single();
        Near(first.transform.position, net.transform.position);
        pc.transform.parent.position = net.transform.position;
        EngineLoop.Run(1.2f);
        Assert.Equal(2.5f, pc.MoveSpeed);

        // The next bullet flies over the net and still hits.
        var second = Shot();
        Assert.True(EngineLoop.RunUntil(() => !second.gameObject.activeSelf, 1f));
        Assert.Equal(80f, PlayerHP);

        // An egg the player breaks within its 10 s hatches nothing.
        var egg = Object.Instantiate(Resources.Load<GameObject>("Prefab/Interactive/SpiderEgg")).GetComponent<SpiderEgg>();
        egg.SetBoss(boss);
        EngineLoop.Run(8f);
        egg.transform.position = pc.Position + new Vector3(2.5f, 0.7f);
        input.SetAxis("Fire Horizontal", 1);
        input.SetButton("Fire", true);
        Assert.True(EngineLoop.RunUntil(() => egg == null, 1.5f));
        input.SetButton("Fire", false);
        EngineLoop.Run(3f);
        Assert.Empty(All<TinySpider>());
    }
}
