using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class CactusBossTests : EngineTest
{
    readonly Player input = ReInput.players.GetPlayer(0);
    readonly PlayerController pc;
    readonly Cactus boss;
    readonly LittleCactus[] minions;

    // The boss room as its scene holds it: ground, the boss from its prefab at the origin (fists, sands, plates and
    // steelyards are its parts), its two hidden little cacti, and the player with a pistol.
    public CactusBossTests()
    {
        var room = new GameObject("Room") { tag = "Terrain" };
        room.AddComponent<AstarPath>();
        var lr = room.AddComponent<LevelRoom>();
        (lr.isBossRoom, lr.exitList) = (true, new List<RoomExit>());
        room.AddComponent<Tilemap>().tiles.Add(new Tilemap.CellBlock { x = -10, y = -10, width = 20, height = 20 });
        var game = GameController.SharedInstance;
        input.SetLastActiveController(ControllerType.Joystick);
        pc = game.CreatePlayer(0, 0, input).GetComponentInChildren<PlayerController>();
        Move(0, -8);
        game.StartGame();
        boss = Spawn("Prefab/Boss/Cactus", 0, 0).GetComponent<Cactus>();
        minions = new[] { -6f, 6f }.Select(x => Spawn("Prefab/Boss/LittleCactus", x, 2).GetComponent<LittleCactus>()).ToArray();
        boss.cactusMinion = minions;
        EngineLoop.Frame();
    }

    static GameObject Spawn(string path, float x, float y)
    {
        var go = Object.Instantiate(Resources.Load<GameObject>(path));
        go.transform.position = new Vector3(x, y);
        return go;
    }
    void Move(float x, float y) => pc.transform.parent.position = new Vector3(x, y);
    static string Anim(Component c, int track = 0) => c.GetComponent<SkeletonAnimation>().state.GetCurrent(track)?.Animation.Name;
    static void Hit(CreatureController c, float damage) => c.Damage(new DamageInfo { sourceId = -1, damage = damage, force = Vector2.up });
    GameObject Part(string name) => boss.transform.Find(name).gameObject;

    // Lures a fist into its sands, then steps on that side's plate while the fist lies in its weak window.
    void BreakFist(int i, float x)
    {
        // Anything leaving the sands (a bullet too) clears them: the player steps in again.
        Assert.True(EngineLoop.RunUntil(() => { if (!boss.sands[i].isPlayerIn) { Move(0, -8); EngineLoop.Run(0.05f); Move(x, -3); } return boss.fists[i].isWeak; }, 10f));
        Move(x * 7 / 3, -4);
        Assert.True(EngineLoop.RunUntil(() => boss.fists[i].isBroken, 1f));
        Assert.False(boss.fists[i].gameObject.activeSelf || Part(i == 0 ? "FistShadow_L" : "FistShadow_R").activeSelf);
    }

    [Fact]
    public void ThePlayerBreaksBothFistsWithTheSteelyardsAndShootsTheFallenCactusDown()
    {
        boss.Active();
        Assert.Equal(Time.time, (float)boss.GetComponent<BehaviorTree>().GetVariable("dustCD").GetValue());
        BreakFist(0, -3);
        Assert.Equal(55f, boss.BossHP);
        Assert.Equal(2, Object.FindObjectsOfType<DropObject>().Length);
        BreakFist(1, 3);
        Assert.Equal(30f, boss.BossHP);

        // With both fists gone it falls over and opens its flower; the pistol's shots land then.
        Assert.True(EngineLoop.RunUntil(() => Anim(boss, 1) == "flower_open_loop_for_mix", 4f));
        Move(0, -4);
        input.SetAxis("Fire Vertical", 1);
        input.SetButton("Fire", true);
        Assert.True(EngineLoop.RunUntil(() => boss.isDead, 3f));
        input.SetButton("Fire", false);
        Assert.Equal(("without_thorn", "dead"), (boss.GetComponent<SkeletonAnimation>().skeleton.Skin.Name, Anim(boss)));
        Assert.False(Part("Shadow").activeSelf || BGMManager.SharedInstance.IsPlaying);
        Assert.All(minions, m => Assert.True(m.isDead));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<BossCore>() != null, 3f));
    }

    [Fact]
    public void OutsideAWeakWindowSteelyardsOnlyBlockItItThrowsThemAwayAndDropsNewPlates()
    {
        boss.Active();
        var plates = boss.steelyardTriggers;
        EngineLoop.Run(1.7f);
        // The first knock on the ground brings one little cactus out of hiding, at full health.
        var alive = minions.Single(m => !m.isDead);
        Assert.Equal(("idle", 30f), (Anim(alive), alive.GetComponent<CreatureObject>().HP));
        Assert.True(alive.GetComponent<Collider2D>().enabled && alive.GetComponent<BehaviorTree>().enabled);
        Move(-7, -4);
        EngineLoop.Run(0.1f);
        Move(7, -4);
        float pressed = Time.time;
        Assert.True(EngineLoop.RunUntil(() => boss.IsSteelyardSetup(true) && boss.IsSteelyardSetup(false), 1f));
        Assert.True(boss.IsAttackBlocked() && EngineLoop.RunUntil(() => Anim(boss) == "hit_out_L", 0.6f));
        Assert.True(boss.BossHP == 80 && !boss.fists.Any(f => f.isBroken));
        Assert.True(EngineLoop.RunUntil(() => boss.steelyards.All(s => !s.gameObject.activeSelf && !s.isDropDown), 1.5f));
        Assert.Equal(new Vector3(-13, -1), boss.steelyards[0].transform.position);

        // Each plate blinks out 3 + 2 s after it was pressed; with none left the cactus knocks new ones down.
        Move(0, -8);
        EngineLoop.Run(pressed + 4.9f - Time.time);
        Assert.True(plates[1].gameObject.activeSelf);
        Assert.True(EngineLoop.RunUntil(() => !boss.IsSteelyardExist(), 0.3f));
        Assert.True(EngineLoop.RunUntil(() => Anim(boss) == "hit_ground", 0.6f));
        Assert.True(EngineLoop.RunUntil(() => plates[0].gameObject.activeSelf, 1f));
        Assert.Equal(0.428f, plates[0].button.localPosition.y, 3);

        // A little cactus killed hides in the ground: no colliders, no tree.
        Hit(alive, 99);
        Assert.True(alive.isDead && !alive.GetComponent<Collider2D>().enabled && !alive.GetComponent<BehaviorTree>().enabled);
        EngineLoop.Run(0.9f);
        Assert.Equal("idle_hide", Anim(alive));
    }

    [Fact]
    public void ItsThornsHurtItIsHurtOnlyWhileItsFlowerIsOpenRegrowsItsFistsAndSummonsAnAlertedDragonFruit()
    {
        boss.Active();
        Move(0, -1);
        EngineLoop.Run(0.1f);
        Assert.Equal(90f, pc.PlayerHP);
        Move(0, -8);
        Hit(boss, 10);
        boss.fists[0].isBroken = boss.fists[1].isBroken = true;
        EngineLoop.Frame();
        Assert.True(boss.isWeak);
        Assert.True(EngineLoop.RunUntil(() => Anim(boss) == "knock_down", 2f));
        Assert.False(Part("Body").activeSelf);
        Hit(boss, 10);
        Assert.True(EngineLoop.RunUntil(() => Anim(boss, 1) == "flower_open_loop_for_mix", 2f));
        Hit(boss, 10);
        Assert.Equal(70f, boss.BossHP);

        // After get_up the thorns grow back: the fists return, it is strong again and hits no longer land.
        Assert.True(EngineLoop.RunUntil(() => !boss.isWeak, 9f));
        Assert.True(boss.fists.All(f => !f.isBroken && f.gameObject.activeSelf) && Part("Body").activeSelf);
        Hit(boss, 10);
        Assert.Equal(70f, boss.BossHP);

        // 10 s after it woke the dust storm rises; a dragon fruit bound to the boss comes out of it and is alerted.
        Assert.True(EngineLoop.RunUntil(() => Part("DustStorm").activeSelf, 3f));
        DragonFruit dragon = null;
        Assert.True(EngineLoop.RunUntil(() => (dragon = Object.FindObjectOfType<DragonFruit>()) != null, 0.6f));
        Assert.NotNull(dragon.GetComponent<BossMinion>());
        Assert.Contains(dragon.transform.position, boss.spawnPosition.Select(t => t.position));
        var tree = dragon.GetComponent<BehaviorTree>();
        EngineLoop.Run(0.9f);
        Assert.DoesNotContain("Alert", tree.ReceivedEvents);
        Assert.True(EngineLoop.RunUntil(() => tree.ReceivedEvents.Contains("Alert"), 0.2f));

        // A broken fist never kills it; its death takes the dragon fruit along.
        boss.GetComponent<CreatureObject>().HP = 20;
        boss.FistBroken();
        Assert.Equal(20f, boss.BossHP);
        Assert.True(boss.Dead() && dragon.isDead);
    }

    [Fact]
    public void ItsTreeStoppedWhileItLiesItStaysIdle()
    {
        boss.EnterWeakStatus();
        boss.Active();
        Assert.True(EngineLoop.RunUntil(() => Anim(boss) == "lying", 2f));
        boss.GetComponent<BehaviorTree>().enabled = false;
        EngineLoop.Run(8f);
        Assert.Equal("idle", Anim(boss));
    }
}
