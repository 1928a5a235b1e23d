/*
 * Drives the shark enemy's behaviour tree inside a small painted room with a pathfinder and one
 * player. Helpers build the room, spawn layers with shark markers, task nodes written as
 * "field=value" strings, and sharks from the spawn prefab with an optional test tree that replaces
 * theirs before their first frame. Tests then move the player or goal objects, step frames or run
 * until a condition holds, and read the clip on track 0, the shark's target and task statuses.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Rewired;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using Node = BehaviorDesigner.Runtime.Behavior.TaskData;

public class EnemyAITests : EngineTest
{
    // The room as its scene holds it ("Terrain": LevelRoom, painted tilemap; the pathfinder) and the player.
    static Transform Room(int half = 10)
    {
        NewRoom(half);
        var player = GameController.SharedInstance.CreatePlayer(0, 0, ReInput.players.GetPlayer(0)).transform;
        // The player waits at (−9, 9), far from the sharks at the room's centre.
        player.position = new Vector3(-9, 9);
        return player;
    }

    // A spawn layer with one shark marker at (x, x) for each x.
    static EnemySpawnLayer Layer(GameObject group, float weight, params float[] xs)
    {
        var layer = new GameObject("Layer").AddComponent<EnemySpawnLayer>();
        layer.transform.SetParent(group.transform);
        // The layer's weight in the random choice; a layer of weight 0 is never picked.
        layer.spawnRate = weight;
        foreach (float x in xs)
        {
            var s = new GameObject("Spawn") { transform = { parent = layer.transform, position = new Vector3(x, x) } }.AddComponent<EnemySpawn>();
            (s.type, s.amount) = (EnemyType.MangoShark, 1);
        }
        return layer;
    }

    // A task node from "field=value", "field=@variable" and child nodes.
    static Node N(string type, params object[] parts)
    {
        var d = new Node { type = type };
        foreach (var p in parts)
            if (p is Node c) d.children.Add(c);
            else if (p is string f && f.Split('=') is var kv)
                d.fields.Add(kv[1][0] == '@' ? new Behavior.FieldData { name = kv[0], variable = kv[1].Substring(1) } : new Behavior.FieldData { name = kv[0], value = kv[1] });
        return d;
    }

    // A shark from its prefab; a test tree replaces its own before its first frame.
    static MangoShark Shark(float x, float y, Node tree = null)
    {
        var go = EnemySpawn.CreateEnemy(EnemyType.MangoShark, Vector3.zero);
        go.transform.position = new Vector3(x, y);
        if (tree != null) go.GetComponent<BehaviorTree>().root = tree;
        return go.GetComponent<MangoShark>();
    }

    /// <summary>
    /// The clip on track 0, where sharks play their movement and action clips.
    /// </summary>
    static string Anim(Component c) => c.GetComponent<CreatureObject>().spine.state.GetCurrent(0).Animation.Name;

    [Fact]
    public void ARoomSpawnsOneLayerItsSharkWandersSpotsChasesBitesAndLosesInterest()
    {
        // Difficulty 1 gives a shark 60 HP; the last test sees 24 at difficulty −1.
        PlayerPrefs.SetInt(SCSaveData.DIFFICULTY_LEVEL, 1);
        var player = Room();
        var group = new GameObject("Enemies");
        group.SetActive(false);
        var spawner = group.AddComponent<EnemySpawnGroup>();
        // Only the weight-50 layer can be chosen; its marker at (15, 15) lies outside a room of
        // half-size 10, so one shark appears, at the origin.
        spawner.layerList = new List<EnemySpawnLayer> { Layer(group, 0, -5), Layer(group, 50, 0, 15) };
        group.SetActive(true);

        // The layer not chosen is turned off.
        Assert.False(spawner.layerList[0].gameObject.activeSelf);
        var shark = Assert.Single(Object.FindObjectsOfType<MangoShark>());
        Assert.Equal(60f, shark.GetComponent<CreatureObject>().HP);
        Assert.True(shark.GetComponent<EnemyOutMapCheck>() && !GameController.SharedInstance.IsEnemyClear());
        EngineLoop.Frame();

        // Wanders a leg of 2 units and stands.
        Assert.Equal("run", Anim(shark));
        Assert.True(EngineLoop.RunUntil(() => Anim(shark) == "idle", 2f));
        // One wander leg moves the shark 2 units from its start at the origin.
        Assert.Equal(2f, shark.transform.position.magnitude, 3);

        // Unseen behind its back; seen in front: alarm, then it chases to its besiege range and bites.
        player.position = shark.transform.position - shark.transform.right * 3;
        EngineLoop.Run(0.5f);
        Assert.Null(shark.target);
        player.position = shark.transform.position + shark.transform.right * 3;
        Assert.True(EngineLoop.RunUntil(() => Anim(shark) == "alarm", 0.1f));
        Assert.True(EngineLoop.RunUntil(() => shark.target == player, 1f));
        Assert.True(EngineLoop.RunUntil(() => Anim(shark) == "attack", 2f));
        // It stops at its besiege range, about 1.5 units from the player.
        Assert.Equal(1.5f, Mathf.Abs(player.position.x - shark.transform.position.x), 1);

        // Out of sight: it gives up after 3-5 s and wanders again.
        player.position = new Vector3(-9, 9);
        float lost = Time.time;
        Assert.True(EngineLoop.RunUntil(() => shark.target == null, 6f));
        // Interest is lost 3 to 5 s after the player leaves sight.
        Assert.InRange(Time.time - lost, 3f, 5.1f);
        Assert.True(EngineLoop.RunUntil(() => Anim(shark) == "run", 0.5f));
    }

    [Fact]
    public void AHurtSharkAlertsTheAlliesWithinItsAlertDistance()
    {
        var player = Room();
        var sharks = new[] { Shark(0, 0), Shark(1.5f, 0), Shark(5, 0) };
        // Speed 0 keeps the sharks where they were placed, so the distances stay fixed.
        foreach (var s in sharks) s.GetComponent<CreatureObject>().moveSpeed = 0;
        EngineLoop.Run(0.5f);

        // HP 40 → 30.
        sharks[0].Damage(new DamageInfo { damage = 10 });
        Assert.Equal(30f, sharks[0].GetComponent<CreatureObject>().HP);
        Assert.True(EngineLoop.RunUntil(() => Anim(sharks[0]) == "call", 1f));
        EngineLoop.Run(1.5f);
        // The ally 1.5 units away is alerted; the one 5 units away is not.
        Assert.True(sharks[0].target == player && sharks[1].target == player && sharks[2].target == null);
    }

    [Fact]
    public void ConditionsSeeInTheConeAndRangeWithAClearLineAndJudgeTheTarget()
    {
        var player = Room();
        // One letter per child in this order: near, new target, found, alive, in range 2, besiege,
        // same horizon, sightline obstruction, alliance hurt, cooldown over.
        var shark = Shark(0, 0, N("Parallel", N("IsTargetNear", "target=@target"), N("HasNewTarget", "target=@target"),
            N("HasFoundTarget"), N("IsTargetAlive"), N("IsInRange", "range=2"), N("IsBesiege"), N("IsSameHorizon"),
            N("IsSightlineObstruction"), N("IsAllianceHurt", "allianceLayer=Enemy"), N("IsCDOver", "cdDuration=1", "lastTime=@lastTime")));
        var ally = Shark(-1, -1, N("Idle"));
        shark.target = player;
        var bt = shark.GetComponent<BehaviorTree>();
        // Each call moves the player, runs one frame and reads every child's status as S or F.
        System.Func<float, float, string> at = (x, y) =>
        {
            player.position = new Vector3(x, y);
            EngineLoop.Frame();
            return string.Concat(((ParentTask)bt.RootTask).Children.Select(t => t.Status == TaskStatus.Success ? 'S' : 'F'));
        };
        // At (3, 0): near, found, alive and same horizon, but outside range 2.
        Assert.Equal("SFSSFFSFFF", at(3, 0));
        Assert.Same(player, bt.GetVariable("target").GetValue());
        // Inside range 2 and besiege range, but off its horizontal line.
        Assert.Equal("SFSSSSFFFF", at(1.4f, 0.6f));
        Assert.Equal("FFSSFFSFFF", at(-3, 0));      // behind its back
        Assert.Equal("SFSSSSSFFF", at(-1.5f, 0));   // but inside its alert distance
        Assert.Equal("FFSSFFSSFF", at(7, 0));       // beyond its view distance
        var wall = new GameObject("Wall").AddComponent<BoxCollider2D>();
        wall.transform.position = new Vector3(1.5f, 0);
        Assert.Equal("FFSSFFSSFF", at(3, 0));
        Object.DestroyImmediate(wall.gameObject);

        // A hurt ally near it, which it targets now: the player is a new target.
        shark.target = ally.transform;
        ally.GetComponent<CreatureObject>().HP -= 1;
        // With a hurt ally as the current target, the alliance check passes and the player counts
        // as a new target.
        Assert.Equal("SSSSSSFFSF", at(3, 0));
        shark.target = player;
        player.gameObject.SetActive(false);
        // An inactive player is no longer alive.
        Assert.Equal('F', at(3, 0)[3]);
        Assert.True(EngineLoop.RunUntil(() => at(3, 0)[9] == 'S', 1f));
        // The cooldown check succeeds once after 1 s and fails on the next frame, since lastTime
        // is reset.
        Assert.Equal('F', at(3, 0)[9]);
    }

    [Fact]
    public void MovementAndActionTasksReachTheirGoalsAndPlayTheirClips()
    {
        Room();
        System.Func<float, float, Node, Vector3, MangoShark> mover = (x, y, task, goal) =>
        {
            // Each mover runs its task once, then stands for 100 s, so its final position can be
            // read.
            var s = Shark(x, y, N("Sequence", task, N("Stand", "duration=100")));
            s.target = new GameObject("Goal").transform;
            s.target.position = goal;
            return s;
        };
        var chase = mover(-6, 6, N("Chase"), new Vector3(0, 6));
        var seek = mover(-6, 3, N("Seek"), new Vector3(0, 3));
        var rush = mover(-6, 0, N("Rush"), new Vector3(0, 0));
        var evade = mover(0, -3, N("Evade"), new Vector3(-1, -3));
        var besiege = mover(-6, -6, N("Besiege"), new Vector3(0, -6));
        var wander = mover(6, 6, N("Wander", "wanderTime=3"), Vector3.zero);
        // A target set from outside through the tree's variable; the CDEvaluator branch runs again only after its 1 s cooldown.
        var actor = Shark(6, -6, N("Selector",
            N("CDEvaluator", "cdDuration=1", N("Sequence", N("ChangeTarget", "target=@target"), N("Attack"), N("DoAction", "animationName=attack"), N("FreeAction"))),
            N("Sequence", N("Slack", "animationName=call", "isLoop=false"), N("Stand", "duration=1"))));
        actor.GetComponent<BehaviorTree>().SetVariableValue("target", chase.transform);
        // A sleeper shows its sleep on the tree's shared flag while it lasts.
        var sleeping = Shark(8, 0, N("Sequence", N("Sleep", "isSleeping=@sleeping", "duration=1"), N("Stand", "duration=100"))).GetComponent<BehaviorTree>();
        var clips = new List<string>();
        // Records every clip change of the actor; returning false makes RunUntil run the whole
        // time.
        System.Func<bool> log = () => { if (clips.LastOrDefault() != Anim(actor)) clips.Add(Anim(actor)); return false; };

        EngineLoop.RunUntil(log, 0.5f);
        Assert.Equal(true, sleeping.GetVariable("sleeping").GetValue());
        Assert.Equal("run_hide_in_sand", Anim(chase));
        // Rush moves at speed 6 and so gets ahead of chase.
        Assert.True(rush.MoveSpeed == 6f && rush.transform.position.x - chase.transform.position.x > 1f);
        EngineLoop.RunUntil(log, 3f);
        var movers = new[] { chase, seek, rush, besiege, evade };
        // chase, rush and besiege stop 1.5 units from their goals, and seek stops at its goal.
        Assert.Equal(new[] { 1.5, 0, 1.5, 1.5 }, movers.Take(4).Select(m => System.Math.Round(Vector3.Distance(m.transform.position, m.target.position), 3)));
        // After the rush the speed falls back to 3, and evade ends more than 2.2 units from its
        // goal.
        Assert.True(chase.transform.position.y == 6 && rush.MoveSpeed == 3 && Vector3.Distance(evade.transform.position, evade.target.position) > 2.2f);
        Assert.Equal(2f, Vector3.Distance(wander.transform.position, new Vector3(6, 6)), 3);
        Assert.All(movers.Append(wander), m => Assert.Equal("idle", Anim(m)));
        Assert.Same(chase.transform, actor.target);
        Assert.Equal(false, sleeping.GetVariable("sleeping").GetValue());
        // The attack branch runs, its cooldown then sends the selector to call and stand, and once
        // the cooldown is over the attack runs again.
        Assert.Equal(new[] { "idle", "attack", "free_action", "idle", "call", "idle", "attack" }, clips);
    }

    [Fact]
    public void BlockedOrOffMapSpawnsAreSkippedHpFollowsDifficultyAndOffMapEnemiesDie()
    {
        Room(5);
        GameController.SharedInstance.DifficultyLevel = -1;
        // (6, 0) is outside a room of half-size 5, so no enemy is made.
        Assert.Null(EnemySpawn.CreateEnemy(EnemyType.MangoShark, new Vector3(6, 0)));
        // The 5 × 5 obstacle at the origin covers the marker at (1, 1), so its three sharks are
        // skipped and only the one at (−4, −4) spawns.
        var rock = new GameObject("Rock") { layer = LayerMask.NameToLayer("Obstacle") }.AddComponent<BoxCollider2D>();
        rock.size = new Vector2(5, 5);
        var layer = Layer(new GameObject("Enemies"), 50, -4, 1);
        layer.GetComponentsInChildren<EnemySpawn>()[1].amount = 3;
        layer.StartSpawn();

        var shark = Assert.Single(Object.FindObjectsOfType<MangoShark>());
        Assert.Equal(new Vector3(-4, -4), shark.transform.position);
        Assert.Equal(24f, shark.GetComponent<CreatureObject>().HP);
        EngineLoop.Frame();
        // Outside the room the shark dies within 0.2 s, plays "dead", disappears and counts as a
        // kill.
        shark.transform.position = new Vector3(-6, -4);
        Assert.True(EngineLoop.RunUntil(() => shark.isDead, 0.2f));
        Assert.Equal("dead", Anim(shark));
        Assert.True(EngineLoop.RunUntil(() => !shark.gameObject.activeSelf, 1f));
        Assert.True(GameController.SharedInstance.IsEnemyClear());
        Assert.Equal(1, PlayerPrefs.GetInt("manual_mango_shark"));

        // A shark hidden in a crate, unregistered until the crate breaks and it hops out 2 units along the blow.
        var crate = new GameObject("Crate") { transform = { position = new Vector3(-4, 3) } };
        crate.SetActive(false);
        crate.AddComponent<EnemyDropGenerator>().type = EnemyType.MangoShark;
        crate.SetActive(true);
        var hidden = crate.GetComponentInChildren<MangoShark>(true);
        // The hidden shark is inactive and does not count as a living enemy.
        Assert.True(!hidden.gameObject.activeSelf && GameController.SharedInstance.IsEnemyClear());
        crate.GetComponent<EnemyDropGenerator>().Generate(Vector2.down * 5);
        Assert.True(hidden.transform.parent == null && !GameController.SharedInstance.IsEnemyClear());
        // Blown down by the crate, it hops 2 units to (−4, 1) within 0.6 s.
        Assert.True(EngineLoop.RunUntil(() => hidden.transform.position == new Vector3(-4, 1), 0.6f));
        Assert.Equal(new Vector3(2, 1), EnemySpawn.CreateEnemy(EnemyType.MangoShark, new Vector3(2, 1)).transform.position);
    }
}
