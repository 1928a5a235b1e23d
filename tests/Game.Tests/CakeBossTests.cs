using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class CakeBossTests : EngineTest
{
    readonly Player input = ReInput.players.GetPlayer(0);
    readonly PlayerController pc;
    readonly Cakebase cake;
    float PlayerHP => pc.GetComponentInParent<CreatureObject>().HP;
    string Anim => cake.GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name;
    static void Hit(CreatureController c, float damage) => c.Damage(new DamageInfo { sourceId = -1, damage = damage, force = Vector2.right });
    Bullet[] Shots => Object.FindObjectsOfType<Bullet>().Where(b => b.gameObject.activeSelf && b.ownerID == cake.UniqueID).ToArray();

    // The boss room as its scene holds it: painted ground inside walls, a player at (0, -2) with a pistol, the cake from its prefab at (0, 1).
    public CakeBossTests()
    {
        var room = new GameObject("Room") { tag = "Terrain" }.AddComponent<LevelRoom>();
        room.gameObject.AddComponent<AstarPath>();
        (room.isBossRoom, room.exitList) = (true, new System.Collections.Generic.List<RoomExit>());
        room.gameObject.AddComponent<Tilemap>().tiles.Add(new Tilemap.CellBlock { x = -10, y = -8, width = 20, height = 14 });
        foreach (var (x, y, w, h) in new[] { (0, -57, 120, 100), (0, 56, 120, 100), (-59, 0, 100, 120), (59, 0, 100, 120) })
            (room.gameObject.AddComponent<BoxCollider2D>().offset, room.GetComponents<BoxCollider2D>().Last().size) = (new Vector2(x, y), new Vector2(w, h));
        var game = GameController.SharedInstance;
        input.SetLastActiveController(ControllerType.Joystick);
        pc = game.CreatePlayer(0, 0, input).GetComponentInChildren<PlayerController>();
        game.StartGame();
        pc.transform.parent.position = new Vector3(0, -2);
        EngineLoop.Frame();
        cake = Object.Instantiate(Resources.Load<GameObject>("Prefab/Boss/Cake")).GetComponent<Cakebase>();
        cake.transform.position = new Vector3(0, 1);
        EngineLoop.Frame();
    }

    [Fact]
    public void TheCakeShootsDropsCandlesSawsIsWeakenedByIceBreaksIntoAUFOAndIsDefeated()
    {
        int heard = 0;
        cake.OnBossDead += b => heard++;
        cake.Active();

        // Level 1: rings of bullets land on the player, then candles fall near him.
        Assert.True(EngineLoop.RunUntil(() => PlayerHP < 100, 2f));
        Assert.Equal((1, "1F_shoot"), (cake.Level, Anim));
        CandleMissile candle = null;
        Assert.True(EngineLoop.RunUntil(() => (candle = Object.FindObjectOfType<CandleMissile>()) != null, 2f));
        Assert.True(Vector2.Distance(candle.transform.position, pc.Position) < 2.9f);

        // Level 2: it breaks its top and saws around; its super saw turns on the vacuum, which swallows an ice cube:
        // weak (−25), and the weak phase starts at once (−25 again).
        Assert.True(EngineLoop.RunUntil(() => Anim == "2F_saw_attack", 4f));
        Assert.Equal(2, cake.Level);
        Assert.True(EngineLoop.RunUntil(() => cake.vaccumCleaner.activeSelf, 20f));
        Assert.False(cake.isWeak);
        var ice = Object.Instantiate(Resources.Load<GameObject>("Prefab/Interactive/IceCube"));
        var body = cake.transform.position + new Vector3(0, 0.8f);
        ice.transform.position = body - body.normalized * 2.2f; // pushed to the cake's side
        Assert.True(EngineLoop.RunUntil(() => ice == null, 0.1f));
        EngineLoop.Frame();
        Assert.True(cake.isWeak && !cake.vaccumCleaner.activeSelf);
        Assert.Equal((250f, "2F_hit_the_ice_and_down"), (cake.BossHP, Anim));

        // Under 100 HP while weak, the player's next shot breaks it: it drops 2–4 strawberries and rises as a weak UFO.
        Hit(cake, 155); // a volley of hits
        pc.transform.parent.position = cake.transform.position - cake.transform.position.normalized * 4;
        pc.GetComponentInParent<Rigidbody2D>().velocity = Vector2.zero; // a saw hit just before may still be knocking him back
        EngineLoop.Frame();
        var aim = ((Vector2)(cake.transform.position + new Vector3(0, 1.5f) - pc.Position)).normalized;
        input.SetAxis("Fire Horizontal", aim.x);
        input.SetAxis("Fire Vertical", aim.y);
        input.SetButton("Fire", true);
        Assert.True(EngineLoop.RunUntil(() => Anim == "2F_break", 3f));
        input.SetButton("Fire", false);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Strawberry>() != null, 1.1f));
        Assert.InRange(Object.FindObjectsOfType<Strawberry>().Length, 2, 4);
        Assert.True(EngineLoop.RunUntil(() => cake.Level == 3, 1.1f));
        Assert.True(cake.isWeak);

        // Level 3: the UFO fires fans of 3 bullets; its death goes through the boss framework and leaves a core.
        Assert.True(EngineLoop.RunUntil(() => Shots.Length == 3, 2f));
        Assert.Equal("UFO_shoot", Anim);
        Hit(cake, cake.BossHP);
        Assert.True(cake.isDead && heard == 1 && !BGMManager.SharedInstance.IsPlaying);
        Assert.All(Object.FindObjectsOfType<Strawberry>(), s => Assert.True(s.isDead));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<BossCore>() != null, 2f));
    }

    [Fact]
    public void OnlyAnIceCubeInTheVacuumWeakensItAbove100HPItCosts25AndOnlyAWeakLevel2HitUnder100BreaksIt()
    {
        GameObject Thing(string name) { var go = new GameObject(name); go.AddComponent<Rigidbody2D>(); go.AddComponent<CircleCollider2D>().radius = 0.4f; go.transform.position = new Vector3(2.2f, 1.8f); return go; }
        cake.StartSuperSaw();
        var stone = Thing("Stone");
        EngineLoop.Run(0.1f);
        Hit(cake, 50);
        Assert.True(stone != null && !cake.isWeak && cake.BossHP == 300);
        var ice = Thing("Ice");
        ice.AddComponent<IceCube>();
        Assert.True(EngineLoop.RunUntil(() => ice == null, 0.1f));
        Assert.True(cake.isWeak && cake.BossHP == 275);
        Hit(cake, 165);
        cake.EnterWeakStatus();
        Assert.Equal(85f, cake.BossHP);
        cake.EnterWeakStatus();
        Assert.Equal(85f, cake.BossHP);

        // Weak at level 1, or at level 2 but not weak: no break.
        cake.Level = 1;
        Hit(cake, 5);
        (cake.Level, cake.isWeak) = (2, false);
        Hit(cake, 5);
        EngineLoop.Frame();
        Assert.Equal((80f, "1F_idle"), (cake.BossHP, Anim));
        cake.isWeak = true;
        Hit(cake, 5);
        Assert.Equal("2F_break", Anim);
        EngineLoop.Run(2.1f);
        Assert.Equal((3, true, "UFO_shoot"), (cake.Level, cake.isWeak, Anim)); // and its tree wakes up as a UFO
    }

    [Fact]
    public void ItsSawStartsOnlyAfterTheTransformAndItsSawsStopWhenWeaknessOrAStoppedTreeEndsThem()
    {
        // Touched while it turns into a saw, it stays put until its first dash.
        cake.Level = 2;
        cake.Active();
        Assert.True(EngineLoop.RunUntil(() => Anim == "2F_into_saw_mode", 0.1f));
        var at = cake.transform.position;
        var stone = new GameObject("Stone", typeof(Rigidbody2D), typeof(CircleCollider2D));
        stone.transform.position = at + new Vector3(1.95f, 0.8f);
        Assert.True(EngineLoop.RunUntil(() => Anim == "2F_saw_attack", 1f));
        Assert.True(Vector3.Distance(at, cake.transform.position) < 0.1f);

        // Weak mid-dash, it stops where it is; its tree stopped while it is dazed, it stays idle.
        EngineLoop.Run(0.3f);
        cake.EnterWeakStatus();
        EngineLoop.Run(0.1f);
        at = cake.transform.position;
        Assert.True(EngineLoop.RunUntil(() => Anim == "2F_tizzy_loop", 2f));
        Assert.Equal(at, cake.transform.position);
        var tree = cake.GetComponent<BehaviorTree>();
        tree.enabled = false;
        EngineLoop.Run(7f);
        Assert.Equal("2F_idle", Anim);

        // Weak as it turns into a super saw (its saw left out), it does not turn its vacuum on.
        ((ParentTask)((ParentTask)((ParentTask)tree.RootTask).Children[2]).Children[3]).Children.RemoveAt(1);
        tree.enabled = true;
        Assert.True(EngineLoop.RunUntil(() => Anim == "2F_into_super_saw_mode", 0.1f));
        cake.EnterWeakStatus();
        EngineLoop.Run(1.5f);
        Assert.False(cake.vaccumCleaner.activeSelf);
    }

    [Fact]
    public void ItsEventsFireTheRingsInTurnAndEightCandlesASecondApartThatFallNearTheTargetAndLeaveResidue()
    {
        cake.target = pc.transform.parent;
        var state = cake.GetComponent<SkeletonAnimation>().state;
        state.SetAnimation(0, "1F_shoot", false);
        EngineLoop.Run(0.45f);
        Assert.True(Shots.Length == 8 && Shots.All(b => Mathf.Round(b.transform.eulerAngles.z) % 45 == 0));
        EngineLoop.Run(0.4f);
        Assert.Equal(8, Shots.Count(b => Mathf.Abs(b.transform.eulerAngles.z % 45 - 22.5f) < 0.1f));

        CandleMissile[] Candles() => Object.FindObjectsOfType<CandleMissile>();
        int Residue() => GameObject.Find("QueuePool").transform.childCount;
        state.SetAnimation(0, "1F_candle_attack", false);
        Assert.True(EngineLoop.RunUntil(() => Candles().Length == 1, 1f));
        var d = Candles()[0].transform.position - pc.Position;
        Assert.True(Mathf.Abs(d.x) <= 2 && Mathf.Abs(d.y) <= 2);
        EngineLoop.Run(1f);
        Assert.Equal((2, 0), (Candles().Length, Residue()));
        EngineLoop.Run(0.55f);
        Assert.Equal((1, 1), (Candles().Length, Residue()));
        EngineLoop.Run(8f);
        Assert.Equal((0, 8), (Candles().Length, Residue()));
    }
}
