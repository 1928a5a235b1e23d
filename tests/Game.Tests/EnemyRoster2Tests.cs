using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Rewired;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class EnemyRoster2Tests : EngineTest
{
    readonly PlayerController pc;
    Transform player => pc.GetComponentInParent<CreatureObject>().transform;

    // A room as its scene holds it ("Terrain" with LevelRoom, a tilemap and the pathfinder) and the player at the origin.
    public EnemyRoster2Tests()
    {
        NewRoom(10);
        pc = GameController.SharedInstance.CreatePlayer(0, 0, ReInput.players.GetPlayer(0)).GetComponentInChildren<PlayerController>();
    }

    T Spawn<T>(EnemyType type, float x, float y = 0) where T : Component
    {
        var go = EnemySpawn.CreateEnemy(type, new Vector3(x, y));
        go.transform.position = new Vector3(x, y);
        return go.GetComponent<T>();
    }

    static string Anim(Component c) => c.GetComponent<CreatureObject>().spine.state.GetCurrent(0).Animation.Name;
    static T[] Live<T>() where T : Component => Object.FindObjectsOfType<T>();
    static float HP(Component c) => c.GetComponent<CreatureObject>().HP;
    static Bullet[] Shots(Component c) => Live<Bullet>().Where(b => b.ownerID == c.GetComponent<CreatureObject>().uniqueID).ToArray();
    static int[] Angles(IEnumerable<Component> c) => c.Select(b => Mathf.RoundToInt(b.transform.eulerAngles.z)).OrderBy(a => a).ToArray();

    // Runs frames, the player held at the origin, until the condition holds.
    bool Hold(Func<bool> until, float seconds) => EngineLoop.RunUntil(() => { player.position = Vector3.zero; return until(); }, seconds);

    void Clear()
    {
        foreach (var c in Live<CreatureObject>().Where(c => !c.isPlayer)) Object.DestroyImmediate(c.gameObject);
        pc.Heal(100);
    }

    [Fact]
    public void SummonersCallMinionsThroughEnemySpawnUpToTheirCapAndReplaceTheDead()
    {
        var seen = new HashSet<SummonDeadCallback>();
        int most = 0;
        Func<bool> count = () => { var live = Live<SummonDeadCallback>(); seen.UnionWith(live); most = Math.Max(most, live.Length); return false; };

        // Strawberry: its cap is drawn from [1, 3); each spider comes with a puff of smoke 0.5 ahead of it.
        Random.InitState(0);
        var berry = Spawn<Strawberry>(EnemyType.Strawberry, -4);
        Hold(count, 6f);
        Assert.Equal((2, 2, 2, true), (berry.summonMAX, most, seen.Count, berry.IsSummonMAX()));
        var spiders = Live<TinySpider>();
        Assert.Contains(Live<ParticleSystem>(), p => p.name == "SummonFX" && p.transform.position == new Vector3(-3.5f, 0));
        // A minion that dies frees its slot and another is called.
        spiders[0].Damage(new DamageInfo { damage = 50 });
        Assert.True(Hold(() => count() || seen.Count == 3, 4f));
        Assert.Equal(2, Live<TinySpider>().Length);
        Clear();

        // PeachMinister: a cap of 1 to 3; its melon minions and tiny stars blow up on the player and are replaced.
        (most, seen) = (0, new HashSet<SummonDeadCallback>());
        var peach = Spawn<PeachMinister>(EnemyType.PeachMinister, -5, 3);
        Hold(count, 10f);
        Assert.Equal(peach.summonMAX, most);
        Assert.True(most <= 3 && seen.Count > most && pc.PlayerHP < 100);
        Clear();

        // StarFruit rolls 8 units at the player and calls a tiny star on its roll_end event.
        var star = Spawn<StarFruit>(EnemyType.StarFruit, -4, 1);
        Assert.True(Hold(() => Anim(star) == "roll", 3f));
        var from = star.transform.position;
        Assert.True(Hold(() => Live<TinyStarFruit>().Any(), 3f));
        Assert.Equal(("roll_end", 8f), (Anim(star), MathF.Round(Vector3.Distance(from, star.transform.position), 1)));
        Clear();

        // A tiny star killed while it dashes at the player explodes once, as it dies.
        var tiny = Spawn<TinyStarFruit>(EnemyType.TinyStarFruit, -1.2f);
        Assert.True(Hold(() => Anim(tiny) == "attack", 3f));
        tiny.Damage(new DamageInfo { damage = 50 });
        var blasts = new HashSet<AOEExplosion>();
        Hold(() => { blasts.UnionWith(Live<AOEExplosion>()); return false; }, 2f);
        Assert.Single(blasts);
    }

    [Fact]
    public void ShootersAndBombersAttackOnTheirSpineEvents()
    {
        // Papaya: on "shoot" a fan of 3 bullets at the player, 20 degrees apart, from 0.2 ahead of its emitter.
        var papaya = Spawn<Papaya>(EnemyType.Papaya, -4);
        Assert.True(Hold(() => Shots(papaya).Any(), 4f));
        Assert.Equal(new[] { 0, 20, 340 }, Angles(Shots(papaya)));
        Assert.All(Shots(papaya), b => Assert.Equal((5f, new Vector3(-3.5f, 0.4f)), (b.damage, b.transform.position)));
        Assert.True(Hold(() => pc.PlayerHP == 95, 1f));
        Clear();

        // Parfait: on "attack" a ring of 8; dying, it hits the ground and drops a melon minion beside it.
        var parfait = Spawn<Parfait>(EnemyType.Parfait, -3, 2);
        Assert.True(Hold(() => Shots(parfait).Any(), 4f));
        Assert.Equal(new[] { 0, 45, 90, 135, 180, 225, 270, 315 }, Angles(Shots(parfait)));
        parfait.Attack(player.position); // as the tree's Attack task calls it: the clip is cleared
        Assert.Equal("<empty>", Anim(parfait));
        parfait.Damage(new DamageInfo { damage = 100 });
        Assert.True(Hold(() => Live<MelonMinion>().Any(), 1f));
        Assert.InRange(Vector3.Distance(Live<MelonMinion>()[0].transform.position, parfait.transform.position), 0, 0.71f);
        Clear();

        // Sugarapple: its jump explodes on "explosion"; the blast is its own, so it and other enemies are spared.
        var sugar = Spawn<Sugarapple>(EnemyType.Sugarapple, -3);
        var spider = Spawn<TinySpider>(EnemyType.TinySpider, -2, 0.8f);
        spider.GetComponent<CreatureObject>().moveSpeed = 0;
        Assert.True(Hold(() => Live<AOEExplosion>().Any(), 6f));
        EngineLoop.Frame();
        Assert.Equal((sugar.UniqueID, 80f, 25f, 8f), (Live<AOEExplosion>()[0].ownerID, pc.PlayerHP, HP(sugar), HP(spider)));
        Clear();

        // Pomelo jumps onto the player, its landing blast (owner 0) hurts, and it takes damage only between hited_enable and hited_disable.
        var pomelo = Spawn<Pomelo>(EnemyType.Pomelo, -4);
        Assert.True(Hold(() => Anim(pomelo) == "attack", 4f));
        pomelo.Damage(new DamageInfo { damage = 5 });
        Assert.True(Hold(() => Live<AOEExplosion>().Any(), 1f));
        EngineLoop.Frame();
        Assert.Equal((0, 60f, 85f, 0f), (Live<AOEExplosion>()[0].ownerID, HP(pomelo), pc.PlayerHP, Mathf.Floor(pomelo.transform.position.magnitude)));
        EngineLoop.Run(0.3f);
        pomelo.Damage(new DamageInfo { damage = 5 });
        Assert.True(Hold(() => Anim(pomelo) != "attack", 1f));
        pomelo.Damage(new DamageInfo { damage = 5 });
        Assert.Equal(55f, HP(pomelo));
        Clear();

        // UndeadFruit: a piercing ghost fire every 3 s that flies 12 units in 4 s and then goes out.
        var undead = Spawn<UndeadFruit>(EnemyType.UndeadFruit, -5);
        Assert.True(Hold(() => Shots(undead).Any(), 5f));
        var fire = Shots(undead)[0];
        (var start, float t0) = (fire.transform.position, Time.time);
        Assert.True(Hold(() => pc.PlayerHP == 92, 2f) && fire.isPenetration && fire.gameObject.activeSelf);
        Assert.True(Hold(() => Shots(undead).Length == 2, 3f));
        Assert.Equal(3f, Time.time - t0, 1);
        Assert.True(Hold(() => !fire.gameObject.activeSelf, 2f));
        Assert.Equal((4f, 12f), (MathF.Round(Time.time - t0, 1), MathF.Round(Vector3.Distance(start, fire.transform.position), 1)));
    }

    [Fact]
    public void SuicideMinionsBlowUpOnThePlayerAndSomeEnemiesLeaveThingsWhenTheyDie()
    {
        // A melon minion leaps onto the player over its attack clip, vanishes and fires a ring of 6; killed, it fires it too.
        var melon = Spawn<MelonMinion>(EnemyType.MelonMinion, -4);
        Assert.True(Hold(() => Anim(melon) == "attack", 4f));
        float t0 = Time.time;
        Assert.True(Hold(() => !melon.gameObject.activeSelf, 1f));
        Assert.Equal((0.6f, 0f), (MathF.Round(Time.time - t0, 1), MathF.Round(melon.transform.position.magnitude, 1)));
        Assert.Equal(new[] { 0, 60, 120, 180, 240, 300 }, Angles(Shots(melon)));
        melon = Spawn<MelonMinion>(EnemyType.MelonMinion, 5, 5);
        EngineLoop.Frame();
        melon.Damage(new DamageInfo { damage = 50 });
        Assert.Equal((false, 6), (melon.gameObject.activeSelf, Shots(melon).Length));

        // A snowman blows up, fires its ring and leaves a melon minion; killed, it only leaves a residue.
        var snow = Spawn<TinySnowman>(EnemyType.TinySnowman, -4, 3);
        Assert.True(Hold(() => !snow.gameObject.activeSelf, 4f));
        Assert.Equal((1, 6), (Live<AOEExplosion>().Length, Shots(snow).Length));
        Assert.Equal(Vector3.zero, Live<MelonMinion>().Single().transform.position);
        Clear();
        snow = Spawn<TinySnowman>(EnemyType.TinySnowman, 5, 5);
        EngineLoop.Run(1f);
        var queue = GameObject.Find("QueuePool").transform;
        snow.Damage(new DamageInfo { damage = 50 });
        Assert.True(EngineLoop.RunUntil(() => !snow.gameObject.activeSelf, 1f));
        Assert.Equal((0, 0, 0), (Live<AOEExplosion>().Length, Shots(snow).Length, Live<MelonMinion>().Length));
        Assert.StartsWith("snow_residue", queue.GetChild(queue.childCount - 1).name);
        Clear();

        // OrangeGanster dashes with its damage on, then forgets its target; dead, it leaves 3 to 5 orange brothers.
        var gang = Spawn<OrangeGanster>(EnemyType.OrangeGanster, -4, -3);
        Assert.True(Hold(() => Anim(gang) == "rush", 4f) && gang.DamageCollider.enabled);
        Assert.True(Hold(() => Anim(gang) != "rush", 2f));
        Assert.Equal((false, null, 90f), (gang.DamageCollider.enabled, gang.target, pc.PlayerHP));
        gang.Damage(new DamageInfo { damage = 100 });
        Hold(() => Live<OrangeBrother>().Any(), 1f);
        EngineLoop.Frame();
        var bro = Live<OrangeBrother>()[0];
        Assert.InRange(Live<OrangeBrother>().Length, 3, 5);
        // Brothers (as tiny spiders) are born first, then their tree starts.
        Assert.Equal(("born", false), (Anim(bro), bro.GetComponent<BehaviorTree>().enabled));
        Assert.True(Hold(() => Anim(bro) == "run_with_attack", 2f));
        Assert.Same(player, bro.target);
    }

    [Fact]
    public void EmittersPutOutWhatTheirFieldsSay()
    {
        // A sector of 4 over 70 degrees sits half a step off the aim on each side, every bullet 0.5 ahead; it needs a direction.
        var fan = new GameObject("Fan").AddComponent<BulletSetSector>();
        (fan.bulletCount, fan.angle, fan.offset, fan.damage, fan.damageEntity) = (4, 70, 0.5f, 3, Resources.Load<GameObject>("Prefab/Bullet/Bullet"));
        fan.Init(7);
        EngineLoop.Frame();
        fan.Emit(Vector2.up);
        Assert.Equal(new[] { 64, 81, 99, 116 }, Angles(Live<Bullet>()));
        Assert.All(Live<Bullet>(), b => Assert.Equal((7, 3f, new Vector3(0, 0.5f)), (b.ownerID, b.damage, b.transform.position)));
        Assert.Throws<InvalidOperationException>(() => fan.Create());

        // A bomb creater scatters its 3 to 5 bombs up and out; each lands, waits up to 1 s and leaves a short blast.
        var go = new GameObject("Bombs");
        go.SetActive(false);
        go.transform.position = new Vector3(5, 5);
        go.AddComponent<BombCreater>().bomb = Resources.Load<GameObject>("Prefab/Damage/ThrownBomb");
        go.SetActive(true);
        int n = go.transform.childCount;
        go.GetComponent<BombCreater>().Create();
        Assert.Equal((0, n), (go.transform.childCount, Live<Bomb>().Length));
        Assert.All(Live<Bomb>(), b => Assert.InRange(b.transform.position.y, 5, 5.8f));
        var booms = new HashSet<AOEExplosion>();
        Assert.True(EngineLoop.RunUntil(() => { booms.UnionWith(Live<AOEExplosion>()); return !Live<Bomb>().Any() && !Live<AOEExplosion>().Any(); }, 5f));
        Assert.Equal(n, booms.Count);
        Assert.InRange(n, 3, 5);
    }
}
