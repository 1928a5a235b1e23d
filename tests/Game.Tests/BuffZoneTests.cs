using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class BuffZoneTests : EngineTest
{
    // An enemy's controller that records the type of each hit.
    public class Dummy : CreatureController
    {
        public List<DamageType> hits = new List<DamageType>();
        public int Buffs => buffList.Count;
        public override void Damage(DamageInfo info) { hits.Add(info.type); base.Damage(info); }
    }

    readonly Player input = ReInput.players.GetPlayer(0);

    PlayerController NewPlayer(float x)
    {
        input.SetLastActiveController(ControllerType.Joystick);
        var body = GameController.SharedInstance.CreatePlayer(0, 0, input);
        body.transform.position = new Vector3(x, 0);
        EngineLoop.Frame();
        var pc = body.GetComponentInChildren<PlayerController>();
        PoolManager.SharedInstance.CreateQueuePool();
        return pc;
    }

    // An enemy as a room holds it: a body on layer Enemy with a solid and a hurt collider, its controller below.
    static T Enemy<T>(float x, string spawnBuff = "", string skeleton = "Alpha") where T : CreatureController
    {
        var go = new GameObject("Enemy") { layer = LayerMask.NameToLayer("Enemy") };
        go.SetActive(false);
        go.transform.position = new Vector3(x, 0);
        go.AddComponent<Rigidbody2D>().drag = 10;
        go.AddComponent<CircleCollider2D>().radius = 0.3f;
        var hurt = go.AddComponent<BoxCollider2D>();
        (hurt.isTrigger, hurt.size, hurt.offset) = (true, new Vector2(1, 1.2f), new Vector2(0, 0.6f));
        go.AddComponent<MeshRenderer>();
        var spine = go.AddComponent<SkeletonAnimation>();
        (spine.skeletonDataAsset, spine.AnimationName) = (Resources.Load<SkeletonDataAsset>("Spine/" + skeleton), "idle");
        var co = go.AddComponent<CreatureObject>();
        (co.spine, co.HPMax, co.spawnBuff) = (spine, 100, spawnBuff);
        var ctrl = new GameObject("Controller");
        ctrl.transform.SetParent(go.transform, false);
        ctrl.AddComponent<BehaviorTree>();
        var cc = ctrl.AddComponent<T>();
        go.SetActive(true);
        EngineLoop.Frame();
        return cc;
    }

    // A zone or trap as a scene holds it: a trigger box with the component, its references set before it wakes.
    static T Zone<T>(float x, System.Action<T> init = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, 0);
        var box = go.AddComponent<BoxCollider2D>();
        (box.isTrigger, box.size) = (true, new Vector2(1, 2));
        var t = go.AddComponent<T>();
        init?.Invoke(t);
        go.SetActive(true);
        return t;
    }

    static void Run(float s) => EngineLoop.Run(s);

    static void Move(CreatureController c, float x)
    {
        c.CreatureObject.transform.position = new Vector3(x, 0);
        Run(0.05f);
    }

    static float HP(CreatureController c) => c.CreatureObject.GetComponent<CreatureObject>().HP;
    static GameObject[] Active(string name) => Object.FindObjectsOfType<Transform>().Where(t => t.name == name && t.gameObject.activeInHierarchy).Select(t => t.gameObject).ToArray();

    void Press(string button) => Press(input, button);

    void Shoot(CreatureController enemy)
    {
        float hp = HP(enemy);
        Press("Fire");
        Assert.True(EngineLoop.RunUntil(() => HP(enemy) < hp, 1f));
    }

    [Fact]
    public void ABurningShotSetsTheEnemyOnFireAndASecondShotOnlyRenewsIt()
    {
        var pc = NewPlayer(0);
        var gun = (RangedWeapon)pc.CurrentWeapon;
        (gun.crit_rate, gun.buff) = (-1, "BuffDOTBurn(3,1,2.5)");
        var enemy = Enemy<Dummy>(3);
        Shoot(enemy);
        // The cast burns 3 on top of the shot's 10; the pooled flame follows the knocked-back enemy.
        Assert.Equal(87, HP(enemy));
        var fx = Active("BuffFXBurn").Single();
        Run(1.1f);
        Assert.Equal((84f, enemy.transform.position), (HP(enemy), fx.transform.position));
        Assert.Equal(new[] { DamageType.Fire, DamageType.Normal, DamageType.Fire }, enemy.hits);

        // The second burn merges: no cast damage, one flame, its 2.5 s start again.
        Shoot(enemy);
        Assert.Equal((74f, 1, 1), (HP(enemy), enemy.Buffs, Active("BuffFXBurn").Length));
        Run(2f);
        Assert.Equal((68f, 1), (HP(enemy), enemy.Buffs));
        Run(1f);
        Assert.Equal((68f, 0, 0), (HP(enemy), enemy.Buffs, Active("BuffFXBurn").Length));

        // No buff string: the hit still lands.
        gun.buff = "";
        Shoot(enemy);
        Assert.Equal((58f, 0), (HP(enemy), enemy.Buffs));
    }

    [Fact]
    public void SpeedBuffsStackOrRenewSlowsStopAtTwentyPercentAndFrozenStopsTheCreature()
    {
        var enemy = Enemy<Dummy>(0);
        foreach (var b in new[] { "BuffSlowDown(-50,1)", "BuffFreeze(-60,2)", "BuffFreeze(-60,2)", "BuffSpeedChange(30,3)", "BuffSpeedChange(30,3)" })
            enemy.AddBuff(BuffCreater.GetBuff(b));
        // 100 - 50, the freeze capped to -30 and merged, +30 twice: 80 % of 4.
        Assert.Equal((3.2f, 4, 1), (enemy.MoveSpeed, enemy.Buffs, Active("BuffFXSlowDown").Length));
        Run(1.1f);
        Assert.Equal(5.2f, enemy.MoveSpeed, 3);
        Assert.Empty(Active("BuffFXSlowDown"));
        Run(1f);
        Assert.Equal(6.4f, enemy.MoveSpeed, 3);
        Run(1f);
        Assert.Equal(4f, enemy.MoveSpeed);

        var state = enemy.CreatureObject.GetComponent<SkeletonAnimation>().state;
        var tree = enemy.GetComponent<BehaviorTree>();
        enemy.AddBuff(BuffCreater.GetBuff("BuffFrozen(0.5)"));
        EngineLoop.Frame();
        Assert.Equal((true, 0f, false), (enemy.IsStuck, state.TimeScale, tree.IsRunning));
        Run(0.6f);
        Assert.Equal((false, 1f, true), (enemy.IsStuck, state.TimeScale, tree.IsRunning));
    }

    [Fact]
    public void QteAndBerrySnapTakeTheControlsUntilTheButtonsAreUsedUp()
    {
        var pc = NewPlayer(0);
        var gun = (RangedWeapon)pc.CurrentWeapon;
        pc.AddBuff(BuffCreater.GetBuff("BuffQTE(2)"));
        Press("Fire");
        Assert.Equal(pc.transform.position + Vector3.up * 2, Active("QTETip").Single().transform.position);
        Assert.Equal(8, gun.bullet_remains);
        Press("Dodge");
        Assert.Empty(Active("QTETip"));
        Press("Fire");
        Assert.Equal(7, gun.bullet_remains);

        // Two berries snap on: one buff, one -50 % slow, one icon; three presses shake both off onto the floor.
        new GameObject("Terrain") { tag = "Terrain" }.AddComponent<Tilemap>().tiles.Add(new Tilemap.CellBlock { x = -9, y = -9, width = 19, height = 19 });
        var berries = new[] { Enemy<BlueBerry>(0.5f, "", "BlueBerry"), Enemy<BlueBerry>(-0.5f, "", "BlueBerry") };
        foreach (var b in berries) b.Snap(b.target = pc.CreatureObject.transform);
        Assert.Equal((2.5f, 1), (pc.MoveSpeed, Active("IconQTE").Length));
        Press("Fire");
        Press("Reload");
        // Drop throws each berry 3 units in a random direction; pinned so neither path crosses (and shoves) the player.
        UnityEngine.Random.InitState(4);
        Press("UseItem");
        Assert.Equal((5f, 7, 0), (pc.MoveSpeed, gun.bullet_remains, Active("IconQTE").Length));
        Run(0.4f);
        foreach (var b in berries)
        {
            Assert.False((bool)b.GetComponent<BehaviorTree>().GetVariable("isSnapping").GetValue());
            Assert.InRange(Vector3.Distance(b.transform.position, pc.transform.position), 2, 4);
        }
    }

    [Fact]
    public void HitAndDeathBuffsChangeWhatAHitOrADeathDoes()
    {
        var pc = NewPlayer(0);
        GameController.SharedInstance.CreatePlayer(0, 1, ReInput.players.GetPlayer(1));
        var gun = (RangedWeapon)pc.CurrentWeapon;
        foreach (var b in new[] { "BuffCritPenetration", "BuffCritSaveBullet", "BuffIncreaseDamageAOE", "BuffIncreaseDamageMelee", "BuffEnemyKill" })
            pc.AddBuff(BuffCreater.GetBuff(b));
        // A crit shot keeps its round and goes through; a bullet is neither AOE nor melee damage.
        gun.crit_rate = 1;
        Press("Fire");
        var bullet = Active("Bullet").Single().GetComponent<Bullet>();
        Assert.Equal((8, true, 20f), (gun.bullet_remains, bullet.isPenetration, bullet.damage));
        // The steam gun's last round is a bomb, AOE damage: 1.2 times its crit 24; the sword's swing is melee: 1.5 times 20.
        Assert.True(pc.GetLoot(GameController.SharedInstance.GenerateLoot(1004)));
        ((RangedWeapon)pc.CurrentWeapon).bullet_remains = 1;
        Press("Fire");
        Assert.Equal(28.8f, Active("BulletBomb").Single().GetComponent<Bullet>().damage, 3);
        Assert.True(pc.GetLoot(GameController.SharedInstance.GenerateLoot(2001)));
        pc.CurrentWeapon.crit_rate = -1;
        Press("Fire");
        Run(0.15f);
        Assert.Equal(30f, Object.FindObjectOfType<MeleeDamage>().damage);

        // Boss-weak takes on a boss; enemy-kill kills what is not a player; the suicide buffs leave a bomb each.
        var boss = Enemy<BossController>(-5);
        var bombers = new[] { Enemy<Dummy>(-4, "BuffSuicideBomber"), Enemy<Dummy>(-6, "BuffSuicideGuava") };
        var ghost = Enemy<Dummy>(-8, "", "GhostPlayer"); // a skeleton with no "dead" clip
        Assert.True(BuffCreater.GetBuff("BuffBossWeak").OnCast(boss));
        boss.AddBuff(BuffCreater.GetBuff("BuffBossWeak"));
        foreach (var b in bombers.Append(ghost)) b.AddBuff(BuffCreater.GetBuff("BuffEnemyKill"));
        Assert.True(boss.isWeak && bombers.All(b => b.isDead) && !pc.isDead);
        Run(1.2f);
        Assert.Equal((60, false), (HP(boss), ghost.CreatureObject.activeSelf));

        // Alpha's glasses, his spawn buff, take one death: back with 10 HP, the glasses fall off with the skin.
        pc.Damage(new DamageInfo { damage = 500 });
        Assert.Equal((false, 11f), (pc.isDead, pc.PlayerHP));
        Assert.Equal("without_glasses", pc.CreatureObject.GetComponent<SkeletonAnimation>().Skeleton.Skin.Name);
        Assert.Equal((1, 1), (Active("AlphaGlasses(Clone)").Length, Active("FXHealing").Length));
        Run(1.1f);
        pc.Damage(new DamageInfo { damage = 500 });
        Assert.True(pc.isDead);
    }

    [Fact]
    public void SpeedZonesChangeTheSpeedOfWhatIsInsideAndSlowPuddlesSlowForFourSeconds()
    {
        var pc = NewPlayer(-10);
        var enemy = Enemy<Dummy>(-20);
        var aloof = Enemy<Dummy>(-30);
        enemy.CreatureObject.AddComponent<CircleCollider2D>().radius = 0.2f; // a second solid collider
        aloof.CreatureObject.AddComponent<IgnoreSlowDown>();
        Zone<ChangeCreatureSpeed>(10, z => z.changePercent = -50);
        var wind = Zone<ChangeEnemySpeed>(20, z => z.changePercent = 50);
        Zone<SlowCreature>(30, z => (z.changePercent, z.delayHideCollider, z.delayHideTime) = (-40, z.GetComponent<Collider2D>(), 1));

        foreach (var c in new CreatureController[] { pc, enemy, aloof }) Move(c, 10);
        Assert.Equal((2.5f, 2f, 4f), (pc.MoveSpeed, enemy.MoveSpeed, aloof.MoveSpeed));
        Move(pc, 20);
        Move(enemy, 20);
        Assert.Equal((5f, 6f), (pc.MoveSpeed, enemy.MoveSpeed));
        wind.gameObject.SetActive(false);
        Run(0.1f);
        Assert.Equal(4f, enemy.MoveSpeed);

        Move(enemy, 30);
        Assert.Equal(2.4f, enemy.MoveSpeed, 3);
        Run(1f);
        Move(pc, 30);
        Assert.Equal(5f, pc.MoveSpeed);
        Run(3f);
        Assert.Equal(4f, enemy.MoveSpeed);
    }

    [Fact]
    public void TrapsHitSolidBodiesAgainEachPulseAndThePoisonLastsUntilLeftBehind()
    {
        var enemy = Enemy<Dummy>(0);
        Zone<TrapDamage>(10, t => t.damage = 5);
        Zone<TrapPoison>(20, t => (t.damage, t.tick, t.duration) = (2, 0.5f, 1));
        Move(enemy, 10);
        Assert.Equal(95, HP(enemy));
        Run(0.55f);
        Assert.Equal(90, HP(enemy));

        // Poison at once and every 0.5 s, renewed by each 1 s pulse while the enemy stays.
        Move(enemy, 20);
        Assert.Equal((88f, 1), (HP(enemy), Active("BuffFXPoison").Length));
        Run(1.9f);
        Assert.Equal((82f, 1, DamageType.Poison), (HP(enemy), enemy.Buffs, enemy.hits.Last()));
        Move(enemy, 0);
        Run(1.2f);
        Assert.Equal((0, 0), (enemy.Buffs, Active("BuffFXPoison").Length));

        // A heal over time heals every frame, up to the maximum.
        float hp = HP(enemy);
        enemy.AddBuff(BuffCreater.GetBuff("BuffHOT(1,1)"));
        Run(0.05f);
        Assert.Equal(hp + 3, HP(enemy));
        Run(1f);
        Assert.Equal(100, HP(enemy));
    }

    [Fact]
    public void SpikesComeUpForTwoSecondsEverySevenAndAHalf()
    {
        var anim = new GameObject("Spike").AddComponent<Animator>();
        Zone<TrapSwitchDamage>(0, t =>
        {
            t.damage = 10;
            anim.transform.SetParent(t.transform);
            t.gameObject.AddComponent<SoundMod>();
            t.gameObject.AddComponent<SpikeArea>();
        });
        var enemy = Enemy<Dummy>(0);
        Run(5.2f);
        Assert.Equal((100f, "SpikeOn"), (HP(enemy), anim.triggerHistory.Single()));
        Run(0.4f);
        Assert.Equal(90, HP(enemy));
        Run(2f);
        Assert.Equal((60f, "SpikeOff"), (HP(enemy), anim.triggerHistory.Last()));
        Run(5.3f);
        Assert.Equal(60, HP(enemy));
        Run(0.3f);
        Assert.Equal(50, HP(enemy));
    }

    [Fact]
    public void TheSpiderFlameTheSteelyardAndTheMushroomAnswerThePlayer()
    {
        var pc = NewPlayer(-10);
        var enemy = Enemy<Dummy>(0);
        var flame = Zone<SwitchDamage>(0, f => { f.damage = 5; f.gameObject.AddComponent<ParticleSystem>().playOnAwake = false; });
        var fire = flame.GetComponent<ParticleSystem>();
        var spider = Zone<SpiderFlame>(-5, f => (f.flame, f.mushroom) = (flame, new GameObject("Cap").transform));
        EngineLoop.Frame();

        // Only a player's hit sets it off, once: the flame turns 90° and burns what is in it while switched on.
        spider.Damage(new DamageInfo { sourceId = enemy.UniqueID });
        Assert.False(fire.isPlaying);
        float z = flame.transform.eulerAngles.z;
        spider.Damage(new DamageInfo { sourceId = pc.UniqueID });
        spider.Damage(new DamageInfo { sourceId = pc.UniqueID });
        Assert.True(fire.isPlaying);
        Assert.Equal(90, Mathf.DeltaAngle(z, flame.transform.eulerAngles.z), 3);
        Run(3f);
        Assert.False(HP(enemy) != 90 || fire.isPlaying || spider.GetComponent<Collider2D>().enabled);
        Assert.Equal(0.1f, spider.mushroom.localScale.x, 3);

        // Stepping on the button drops the weight on its mark: a 0.1 s hit, then it blocks the way.
        var pad = Zone<SteelyardTrigger>(10, t => (t.button, t.mark, t.steelyard) = (new GameObject().transform, new GameObject().transform, Resources.Load<GameObject>("Prefab/Interactive/steelyard")));
        Move(pc, 10);
        Assert.Equal(new Vector3(0, 0.331f, 0), pad.button.localPosition);
        Run(0.8f);
        var dropped = GameObject.Find("steelyard(Clone)");
        Assert.Equal((Vector3.zero, 60f, true), (dropped.transform.position, HP(enemy), dropped.GetComponent<BoxCollider2D>().enabled));

        // A mushroom is pressed while stepped on and pops back up a second after.
        var ani = Zone<Mushroom>(20, m => { m.resetTime = 1; m.gameObject.AddComponent<Animator>(); }).GetComponent<Animator>();
        Move(pc, 20);
        Assert.True(ani.GetBool("isPressed"));
        Move(pc, 30);
        Run(0.9f);
        Assert.True(ani.GetBool("isPressed"));
        Run(0.2f);
        Assert.Equal((false, "Reset"), (ani.GetBool("isPressed"), ani.triggerHistory.Single()));
    }
}
