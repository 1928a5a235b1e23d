using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Rewired;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyRosterTests : EngineTest
{
    PlayerController pc;
    Transform player;

    // A room as its scene holds it ("Terrain" with LevelRoom, a tilemap and the pathfinder) and the player at the origin.
    public EnemyRosterTests()
    {
        NewRoom(10);
        player = GameController.SharedInstance.CreatePlayer(0, 0, ReInput.players.GetPlayer(0)).transform;
        pc = player.GetComponentInChildren<PlayerController>();
    }

    T Spawn<T>(EnemyType type, float x, float y = 0) where T : CreatureController
    {
        var go = EnemySpawn.CreateEnemy(type, new Vector3(x, y));
        go.transform.position = new Vector3(x, y);
        return go.GetComponent<T>();
    }

    static string Anim(Component c) => c.GetComponentInParent<CreatureObject>().spine.state.GetCurrent(0).Animation.Name;

    [Fact]
    public void EachShooterSpotsThePlayerAndItsShotLandsOnIt()
    {
        foreach (var (type, dmg, attack) in new[] { (EnemyType.Avocado, 10f, 0.8f), (EnemyType.Cantaloupe, 5f, 0.6f), (EnemyType.GrapeFruit, 6f, 0.6f), (EnemyType.LemonBoy, 8f, 0.6f) })
        {
            var e = Spawn<CreatureController>(type, -3);
            Assert.True(EngineLoop.RunUntil(() => e.target == player, 2f), type + " spots");
            float hp = pc.PlayerHP;
            Assert.Equal(attack, Clip(e, "attack"), 1);
            Assert.True(EngineLoop.RunUntil(() => pc.PlayerHP < hp, 1f), type + " hits");
            Assert.Equal(hp - dmg, pc.PlayerHP);
            Object.DestroyImmediate(e.CreatureObject);
            pc.Heal(100);
            EngineLoop.Run(1f);   // the player's immunity after a hit
        }
    }

    static bool Var(Component c, string name) => c.GetComponent<BehaviorTree>().GetVariable(name)?.GetValue() is true;
    static int Active(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name && t.gameObject.activeInHierarchy);

    // Runs until the enemy plays the clip and returns how long the clip stayed on track 0.
    static float Clip(Component e, string clip, float max = 5f)
    {
        Assert.True(EngineLoop.RunUntil(() => Anim(e) == clip, max), clip);
        float t = Time.time;
        Assert.True(EngineLoop.RunUntil(() => Anim(e) != clip, max), clip + " ends");
        return Time.time - t;
    }

    [Fact]
    public void MeleeEnemiesHitThePlayerWithTheirDashFireOrBlade()
    {
        float hp = 0;
        Func<float> lost = () => { float d = hp - pc.PlayerHP; hp = pc.PlayerHP; return d; };
        EngineLoop.Frame();
        hp = pc.PlayerHP;

        // Guava rushes in with its damage collider on, stops on the player and forgets it.
        var guava = Spawn<Guava>(EnemyType.Guava, -3);
        Assert.InRange(Clip(guava, "rush"), 0.05f, 1.5f);
        Assert.Equal(10f, lost());
        Assert.Null(guava.target);
        Assert.InRange(player.position.x - guava.transform.position.x, 0.3f, 1f);
        Assert.False(guava.DamageCollider.enabled);
        Object.DestroyImmediate(guava.CreatureObject);
        // Frozen as it sets off, a guava stops where it is.
        guava = Spawn<Guava>(EnemyType.Guava, -3.9f);
        Assert.True(EngineLoop.RunUntil(() => Anim(guava) == "rush", 2f));
        guava.AddBuff(BuffCreater.GetBuff("BuffFrozen(1)"));
        EngineLoop.Frame();
        var at = guava.transform.position;
        EngineLoop.Run(0.5f);
        Assert.Equal(at, guava.transform.position);
        Object.DestroyImmediate(guava.CreatureObject);

        // Dragon fruit breathes fire from 1.35 s of its 2 s clip, every 0.5 s, then puts it out.
        var dragon = Spawn<DragonFruit>(EnemyType.DragonFruit, -2);
        Assert.Equal(2f, Clip(dragon, "attack"), 1);
        Assert.InRange(lost(), 4f, 8f);
        Assert.False(dragon.dmg.GetComponent<Collider2D>().enabled);
        Object.DestroyImmediate(dragon.CreatureObject);

        // Little tomato's blade is out between its clip's events.
        var tomato = Spawn<LittleTomato>(EnemyType.LittleTomato, -1.2f);
        Assert.Equal(0.6f, Clip(tomato, "attack"), 1);
        Assert.Equal(6f, lost());
        Assert.False(tomato.damageEntity.activeSelf);
        Object.DestroyImmediate(tomato.CreatureObject);

        // Litchi rolls at the player, hurts it with its body and unrolls when it bumps into it.
        var litchi = Spawn<Litchi>(EnemyType.Litchi, -3);
        Clip(litchi, "roll_start");
        Assert.Equal("roll", Anim(litchi));
        Assert.True(EngineLoop.RunUntil(() => Anim(litchi) == "roll_end", 1.5f));
        Assert.Equal(5f, lost());
        Assert.InRange(player.position.x - litchi.transform.position.x, 0.3f, 1f);
        Assert.Equal(0.4f, Clip(litchi, "roll_end"), 1);
        Object.DestroyImmediate(litchi.CreatureObject);

        // Mango shark: out of its bite range, once its 8 s leap cooldown is over, it leaps to 0.8 short of the player.
        EngineLoop.RunUntil(() => Time.time > 8, 8f);
        var shark = Spawn<MangoShark>(EnemyType.MangoShark, -3.5f);
        Clip(shark, "ready_jump_attack");
        Assert.Equal(0.8f, Clip(shark, "jump_attack"), 1);
        Assert.Equal(-0.8f, shark.transform.position.x - player.position.x, 1);
        // Its 12 s bite cooldown over, it dashes through the player, which its body hurts.
        Assert.True(EngineLoop.RunUntil(() => Anim(shark) == "dash", 6f));
        Assert.True(EngineLoop.RunUntil(() => pc.PlayerHP < hp, 1f));
        Assert.Equal(5f, lost());
    }

    [Fact]
    public void HurtEnemiesChangeStateAndAGuavaLeavesSeedBombs()
    {
        EngineLoop.Frame();
        var litchi = Spawn<Litchi>(EnemyType.Litchi, 3);
        var tomato = Spawn<LittleTomato>(EnemyType.LittleTomato, -2, 1);
        var guava = Spawn<Guava>(EnemyType.Guava, -1.5f, -1);
        EngineLoop.Frame();

        // Litchi: at 10 of 30 HP still shielded; below, the tree waits out "broken_shield" and learns isBroken.
        litchi.Damage(new DamageInfo { damage = 20 });
        Assert.NotEqual("broken_shield", Anim(litchi));
        litchi.Damage(new DamageInfo { damage = 1 });
        var tree = litchi.GetComponent<BehaviorTree>();
        Assert.Equal(("broken_shield", false), (Anim(litchi), tree.enabled));
        Assert.True(EngineLoop.RunUntil(() => Active("shield_break") == 1, 0.4f));
        Assert.True(EngineLoop.RunUntil(() => tree.enabled, 0.4f));
        Assert.True(Var(litchi, "isBroken"));
        litchi.Idle();
        Assert.Equal("broken_shield_idle", Anim(litchi));

        // Little tomato, chasing the player: below 3 HP it drops its hat, speeds up and flees with "run_away".
        Assert.True(EngineLoop.RunUntil(() => tomato.target == player && Anim(tomato) == "run", 0.5f));
        tomato.Damage(new DamageInfo { damage = 6 });
        Assert.Equal("drop_hat", Anim(tomato));
        Assert.True(EngineLoop.RunUntil(() => Active("tomato_hat(Clone)") == 1, 0.4f));
        Assert.True(tomato.shadow.activeSelf);
        Assert.Equal(2.6f, tomato.MoveSpeed, 3);
        Assert.True(EngineLoop.RunUntil(() => Var(tomato, "isRunaway"), 0.4f));
        Assert.True(EngineLoop.RunUntil(() => Anim(tomato) == "run_away", 0.5f));
        EngineLoop.Run(1f);
        Assert.True(tomato.transform.position.magnitude > 3f);

        // Guava: its 7-12 seeds fall out when it dies and blow up within 2 s of landing.
        // They bounce off in random directions up to ~3 units, so the player stands where it dies (nearest seed lands < 0.8 away, blast 1.5).
        player.position = guava.transform.position;
        float hp = pc.PlayerHP;
        guava.Damage(new DamageInfo { damage = 100 });
        Assert.True(EngineLoop.RunUntil(() => Active("ThrownBomb(Clone)") > 0, 1f));
        Assert.InRange(Active("ThrownBomb(Clone)"), 7, 12);
        Assert.True(EngineLoop.RunUntil(() => Active("ThrownBomb(Clone)") == 0, 4f));
        Assert.True(pc.PlayerHP < hp);
    }

    [Fact]
    public void ABlueBerryJumpsOnThePlayerSlowsItAndFallsOffWhenShaken()
    {
        var berry = Spawn<BlueBerry>(EnemyType.BlueBerry, -1.5f);
        Assert.True(EngineLoop.RunUntil(() => Var(berry, "isSnapping"), 4f));
        Assert.Equal(("happy", 2.5f), (Anim(berry), pc.MoveSpeed));
        Vector3 offset = berry.transform.position - player.position;
        player.position += Vector3.right;
        EngineLoop.Run(0.5f);
        Assert.Equal(0f, (berry.transform.position - player.position - offset).magnitude, 3);
        foreach (var b in new[] { "Fire", "Dodge", "Reload" })
            Press(ReInput.players.GetPlayer(0), b);
        Assert.Equal(("spin", 5f), (Anim(berry), pc.MoveSpeed));
        Assert.True(EngineLoop.RunUntil(() => !Var(berry, "isSnapping"), 0.5f));
        Assert.InRange(Vector3.Distance(berry.transform.position, player.position + offset), 2.6f, 3.4f);
    }

    // A task node: "field=value", "field=@variable" or child nodes.
    static Behavior.TaskData N(string type, params object[] parts)
    {
        var d = new Behavior.TaskData { type = type };
        foreach (var p in parts)
        {
            if (p is Behavior.TaskData c) { d.children.Add(c); continue; }
            var kv = ((string)p).Split('=');
            d.fields.Add(kv[1][0] == '@' ? new Behavior.FieldData { name = kv[0], variable = kv[1].Substring(1) } : new Behavior.FieldData { name = kv[0], value = kv[1] });
        }
        return d;
    }

    [Fact]
    public void GenericTasksMoveAndEndByTheirClips()
    {
        // A generic enemy per task, each in a lane with a target 3 units to its right; "done" is set when the task succeeds.
        // Expected: end time (clips, dash tweens) and x from the target; SharkBite's 3 dashes of 1.5 start where the body is.
        var tasks = new[] { N("BatBite"), N("PineappleDash"), N("DogJumpBite"), N("ThornAttack"), N("WhatmelonAOE", "animationName=shout"),
            N("WhatmelonAttack", "animationName=attack", "isDash=true"), N("SharkBite"), N("SharkJumpBite"), N("DogShout", "target=@goal", "allianceLayer=Enemy"),
            N("SeekToHeal", "target=@ally", "healDistance=1", "healValue=5") };
        var expect = new[] { (1.8f, 0f), (1.5f, 0f), (0.5f, -0.8f), (0.7f, -3f), (0.6f, -3f), (0.6f, -2f), (3.8f, 1.2f), (1.2f, -0.8f), (1.1f, -3f), (1.85f, -1f) };
        var sharks = tasks.Select((t, i) =>
        {
            var s = Spawn<MangoShark>(EnemyType.MangoShark, -8, 9 - 2 * i);
            s.GetComponent<BehaviorTree>().root = N("Sequence", t, N("SetSharedBool", "targetVariable=@done", "targetValue=true"), N("Idle"));
            s.target = new GameObject("Goal").transform;
            s.target.position = new Vector3(i < 9 ? -5 : -4, 9 - 2 * i);
            s.GetComponent<BehaviorTree>().SetVariableValue("goal", s.target);
            return s;
        }).ToArray();
        // The shout reaches allies within the alert distance (2); the healer runs to its hurt ally.
        var near = Spawn<MangoShark>(EnemyType.MangoShark, -6.5f, -7);
        var far = Spawn<MangoShark>(EnemyType.MangoShark, -3.5f, -7);
        var ally = Spawn<MangoShark>(EnemyType.MangoShark, -4, -9);
        foreach (var a in new[] { near, far, ally }) a.GetComponent<BehaviorTree>().root = N("Idle");
        sharks[9].GetComponent<BehaviorTree>().SetVariableValue("ally", ally.gameObject);
        EngineLoop.Frame();
        ally.Damage(new DamageInfo { damage = 10 });
        var done = new float[tasks.Length];
        float t0 = Time.time;
        EngineLoop.RunUntil(() =>
        {
            for (int i = 0; i < done.Length; i++) if (done[i] == 0 && Var(sharks[i], "done")) done[i] = Time.time - t0;
            return done.All(d => d > 0);
        }, 5f);
        for (int i = 0; i < tasks.Length; i++)
        {
            Assert.True(Math.Abs(done[i] - expect[i].Item1) < 0.05f, $"{tasks[i].type} ends at {done[i]}");
            Assert.True(Math.Abs(sharks[i].transform.position.x - sharks[i].target.position.x - expect[i].Item2) < (i == 6 ? 0.3f : 0.1f), $"{tasks[i].type} at {sharks[i].transform.position}");
        }
        Assert.Contains("Alert", near.GetComponent<BehaviorTree>().ReceivedEvents);
        Assert.DoesNotContain("Alert", far.GetComponent<BehaviorTree>().ReceivedEvents);
        Assert.Equal(35f, ally.GetComponent<CreatureObject>().HP);
    }
}

