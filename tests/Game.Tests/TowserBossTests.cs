using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Rewired;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class TowserBossTests : EngineTest
{
    readonly Player input = ReInput.players.GetPlayer(0);
    PlayerController pc;
    CreatureObject hero;
    Towser boss;
    SkeletonAnimation sk;
    string Anim => sk.state.GetCurrent(0).Animation.Name;
    static void Near(Vector2 expected, Vector3 actual) => Assert.True((expected - (Vector2)actual).magnitude < 0.1f, $"{actual} is not {expected}");

    // The boss room: the player with a pistol at (0, y), Towser from its prefab at (0, 3), woken with the first `skip` attacks of its round left out.
    void Fight(float y, int skip = 0)
    {
        Random.InitState(1);
        var lr = new GameObject("Room") { tag = "Terrain" }.AddComponent<LevelRoom>();
        lr.gameObject.AddComponent<AstarPath>();
        (lr.isBossRoom, lr.exitList) = (true, new List<RoomExit>());
        var game = GameController.SharedInstance;
        input.SetLastActiveController(ControllerType.Joystick);
        pc = game.CreatePlayer(0, 0, input).GetComponentInChildren<PlayerController>();
        (hero = pc.GetComponentInParent<CreatureObject>()).transform.position = new Vector3(0, y);
        game.StartGame();
        PoolManager.SharedInstance.CreateQueuePool();
        EngineLoop.Frame();
        boss = Object.Instantiate(Resources.Load<GameObject>("Prefab/Boss/Towser"), new Vector3(0, 3), Quaternion.identity).GetComponent<Towser>();
        sk = boss.GetComponent<SkeletonAnimation>();
        boss.GetComponent<BehaviorTree>().root.children[2].children[1].children.RemoveRange(0, skip);
        EngineLoop.Frame();
        boss.Active();
    }

    [Fact]
    public void APlayerShootsTowserDownInItsWeakPhasesWhileItsSneezesBlastsAndRushHurtHim()
    {
        Fight(-2);
        // He stands while it attacks; when it is weak he closes in and shoots.
        int most = 0;
        Assert.True(EngineLoop.RunUntil(() =>
        {
            Vector2 to = boss.transform.position + Vector3.up - pc.transform.position, walk = boss.isWeak && to.magnitude > 4 ? to.normalized : Vector2.zero;
            input.SetAxis("Fire Horizontal", to.normalized.x);
            input.SetAxis("Fire Vertical", to.normalized.y);
            input.SetButton("Fire", boss.isWeak);
            input.SetAxis("Horizontal", walk.x);
            input.SetAxis("Vertical", walk.y);
            most = Mathf.Max(most, Object.FindObjectsOfType<BossMinion>().Length);
            return boss.isDead;
        }, 40f));
        Assert.InRange(most, 5, 8);
        Assert.InRange(hero.HP, 1, 80);
        // Melons left die with it.
        Assert.DoesNotContain(Object.FindObjectsOfType<MelonMinion>(), m => !m.isDead);
        // Its first defeat unlocks the weapon shop at once and drops its loot where it fell.
        EngineLoop.Run(2f);
        Assert.Equal(1, PlayerPrefs.GetInt("WeaponShop"));
        Assert.Contains(Object.FindObjectsOfType<TreasureChest>(), c => c.transform.position == boss.transform.position);
    }

    [Fact]
    public void EachSneezeFansFiveBulletsAtWhereThePlayerStoodWhenItBegan()
    {
        // The first volley hits him once.
        Fight(-2);
        var volleys = new List<float[]>();
        var mouth = boss.sector.transform;
        sk.state.Event += (t, e) => volleys.Add(Object.FindObjectsOfType<Bullet>()
            .Where(b => b.ownerID == boss.UniqueID && b.isActiveAndEnabled && (b.transform.position - mouth.position).magnitude < 0.6f)
            .Select(b => Mathf.Round(Mathf.DeltaAngle(0, b.transform.eulerAngles.z))).OrderBy(a => a).ToArray());
        Assert.True(EngineLoop.RunUntil(() => hero.HP < 100, 2f));
        Assert.Equal((90f, 1), (hero.HP, volleys.Count));
        Assert.Equal(new float[] { -114, -102, -90, -78, -66 }, volleys[0]);

        // He steps aside while the second sneeze winds up: it still fires where he stood, the third follows him.
        hero.transform.position = new Vector3(5, 3);
        Assert.True(EngineLoop.RunUntil(() => Anim == "jump", 3f));
        Assert.Equal(3, volleys.Count);
        Assert.Equal(volleys[0], volleys[1]);
        Assert.Equal(new float[] { -24, -12, 0, 12, 24 }, volleys[2]);
    }

    [Fact]
    public void TheJumpLandsWhereThePlayerStoodItsBlastHurtsHimAndFiveToEightMelonsComeWithIt()
    {
        // He steps aside as it takes off: it lands where he stood, without its body's hit, and its blast reaches him.
        Fight(-2, 1);
        EngineLoop.Frame();
        Assert.Equal("jump", Anim);
        hero.transform.position = new Vector3(1.8f, -2);
        Assert.True(EngineLoop.RunUntil(() => Anim == "fall_down", 1f));
        Near(new Vector2(0, -2), boss.transform.position);
        Assert.False(boss.againstPlayerDmg.activeSelf);
        AOEExplosion blast = null;
        Assert.True(EngineLoop.RunUntil(() => (blast = Object.FindObjectOfType<AOEExplosion>()) != null, 1f));
        Assert.Equal(boss.UniqueID, blast.ownerID);
        var melons = Object.FindObjectsOfType<BossMinion>();
        Assert.InRange(melons.Length, 5, 8);
        Assert.All(melons, m => Assert.NotNull(m.GetComponent<MelonMinion>()));
        EngineLoop.Run(0.2f);
        Assert.True(blast == null && hero.HP == 80 && !boss.landAOE.GetComponent<Collider2D>().enabled);
        Assert.True(EngineLoop.RunUntil(() => Anim == "dash_ready", 1f) && boss.againstPlayerDmg.activeSelf);
    }

    [Fact]
    public void TheRushRunsFortyUnitsThroughCratesStopsAtThePlayerAndLeavesTheBossStuckWhileWeak()
    {
        // Far below, past two crates: it smashes them and stops 40 units on, dazed.
        Fight(-40, 2);
        var crates = new[] { -5f, -20f }.Select(y =>
        {
            var crate = new GameObject("Crate");
            crate.transform.position = new Vector3(0, y);
            crate.AddComponent<BoxCollider2D>();
            return crate.AddComponent<BreakableObject>();
        }).ToArray();
        Assert.True(EngineLoop.RunUntil(() => boss.isWeak, 3f));
        Assert.True(crates.All(c => c == null) && boss.IsStuck);
        Near(new Vector2(0, -37), boss.transform.position);

        // Strong again, it rushes at the player just below: it stops against him and its body hurts him.
        Assert.True(EngineLoop.RunUntil(() => !boss.isWeak, 9f) && !boss.IsStuck);
        Assert.True(EngineLoop.RunUntil(() => Anim == "dash_on_wall", 2f));
        Assert.True(hero.HP == 90 && boss.transform.position.y > hero.transform.position.y);
    }

    [Fact]
    public void ItsTreeStoppedMidSneezeItSneezesNoMore()
    {
        Fight(-2);
        Assert.True(EngineLoop.RunUntil(() => Anim == "sneeze", 1f));
        boss.GetComponent<BehaviorTree>().enabled = false;
        int clips = 0;
        sk.state.Start += e => clips++;
        EngineLoop.Run(2f);
        Assert.Equal(0, clips);
    }

    [Fact]
    public void ItsTreeStoppedMidRushItStopsWhereItIs()
    {
        Fight(-40, 2);
        Assert.True(EngineLoop.RunUntil(() => Anim == "dash", 1f));
        EngineLoop.Run(0.2f);
        boss.GetComponent<BehaviorTree>().enabled = false;
        EngineLoop.Frame();
        var at = boss.transform.position;
        EngineLoop.Run(1f);
        Near(at, boss.transform.position);
    }
}
