/*
 * Runs ranged weapons from trigger to hit. A player or an enemy is given guns, and the Fire axes
 * and Fire button are driven through the Rewired player. After engine frames, the tests check the
 * pooled projectiles, magazine and reserve counts, dropped casings and notifications. NewPlayer
 * creates player 0 on a joystick, builds the QueuePool that Fragments counts, and hands over loot
 * by id. Aim sets both fire axes and runs a frame so the aim takes effect. Live finds projectiles
 * by object name, which is how bullet kinds are told apart, and ShakeProbe keeps the data of the
 * last OnShakeScreen notification it observed.
 */
using System.Collections;
using System.Linq;
using BehaviorDesigner.Runtime;
using Rewired;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class RangedCombatTests : EngineTest
{
    class ShakeProbe : MonoBehaviour
    {
        public Hashtable data;
        void OnShakeScreen(NotificationCenter.Notification n) { data = n.data; }
    }

    readonly Player input = ReInput.players.GetPlayer(0);

    PlayerController NewPlayer(params int[] weaponIds)
    {
        var game = GameController.SharedInstance;
        // Marks the joystick as the last active controller before the player is created, to match
        // the axis-based aiming used by Aim.
        input.SetLastActiveController(ControllerType.Joystick);
        var pc = game.CreatePlayer(0, 0, input).GetComponentInChildren<PlayerController>();
        // The queue pool is created after the player and before any loot is given. Fragments later
        // counts its children.
        PoolManager.SharedInstance.CreateQueuePool();
        EngineLoop.Frame();
        // GetLoot must return true for every id. The frames on either side let the creation and
        // each pickup take effect before CurrentWeapon is read.
        foreach (int id in weaponIds) Assert.True(pc.GetLoot(game.GenerateLoot(id)));
        EngineLoop.Frame();
        return pc;
    }

    void Aim(float x, float y)
    {
        input.SetAxis("Fire Horizontal", x);
        input.SetAxis("Fire Vertical", y);
        EngineLoop.Frame();
    }

    void Press(string button) => Press(input, button);

    /// <summary>
    /// Filters every loaded component of type T by GameObject name. Here the names are the bullet
    /// kind names used by the prefabs.
    /// </summary>
    static T[] Live<T>(string name) where T : Component => Object.FindObjectsOfType<T>().Where(b => b.name == name).ToArray();
    /// <summary>
    /// Counts the children of the QueuePool object, read below as dropped casings and magazines.
    /// </summary>
    static int Fragments => GameObject.Find("QueuePool").transform.childCount;

    [Fact]
    public void APlayerPicksUpTwoGunsShootsReloadsAndSwitchesWithTheController()
    {
        var pc = NewPlayer(1003);
        var probe = new GameObject("Probe").AddComponent<ShakeProbe>();
        NotificationCenter.SharedInstance.AddObserver(probe, "OnShakeScreen");
        var shotgun = (RangedWeapon)pc.CurrentWeapon;
        Aim(0.6f, 0.8f);
        input.SetButton("Fire", true);
        EngineLoop.Frame();

        // The shotgun in hand fires a fan of 4 pooled pellets, a round each, within its accuracy of the aim.
        var pellets = Live<Bullet>("Bullet");
        // Eight rounds remain after four pellets, so the magazine held 12 and each pellet costs
        // one round.
        Assert.Equal((4, 8), (pellets.Length, shotgun.bullet_remains));
        foreach (var b in pellets)
        {
            // The aim (0.6, 0.8) points at atan2(0.8, 0.6) ≈ 53.13°, and every pellet's heading
            // must be within 15° of it.
            Assert.InRange(Mathf.DeltaAngle(53.13f, b.transform.eulerAngles.z), -15f, 15f);
            // Each pellet lies on its own heading line out from the muzzle, within 0.1°.
            Assert.InRange(Vector3.Angle(b.transform.position - shotgun.FirePosition(), b.transform.right), 0f, 0.1f);
            // A crit doubles the damage from 5 to 10.
            Assert.Equal((pc.UniqueID, 4f, b.isCrit ? 10f : 5f), (b.ownerID, b.force, b.damage));
        }
        // The body's velocity points against the aim, so the dot product is negative.
        Assert.True(Vector2.Dot(pc.body2D.velocity, new Vector2(0.6f, 0.8f)) < 0);
        // The shake direction is the aim scaled by 0.6: 0.6 × (0.6, 0.8) = (0.36, 0.48).
        Assert.True(new Vector3(0.36f, 0.48f) == (Vector3)probe.data["SHAKE_DIRECTION"]);
        EngineLoop.Run(0.5f);
        // Within 0.5 s every pellet is back in the pool, inactive.
        Assert.DoesNotContain(pellets, b => b.gameObject.activeSelf);

        input.SetButton("Fire", false);
        // Fire is released before SwitchWeapon changes to the second gun, then held again for the
        // next shot.
        Press("SwitchWeapon");
        var pistol = (RangedWeapon)pc.CurrentWeapon;
        input.SetButton("Fire", true);
        EngineLoop.Frame();
        // A single bullet spawns exactly at the pistol's fire position.
        Assert.True(pistol.FirePosition() == Live<Bullet>("Bullet").Single().transform.position);

        // Held Fire empties the magazine (a casing a shot); the gun drops its magazine and reloads by itself.
        Assert.True(EngineLoop.RunUntil(() => pistol.bullet_remains == 0, 2.5f));
        // Eight shots leave eight casings, and the dropped magazine is the ninth pool child.
        Assert.Equal(8 + 1, Fragments);
        input.SetButton("Fire", false);
        EngineLoop.Run(1.1f);
        // The reload filled all 8 rounds, which matches a reserve of 48 falling to 40.
        Assert.Equal((8, 40), (pistol.bullet_remains, pistol.ammo_remains));
    }

    [Fact]
    public void TheAutomaticGunBurstsWhileFireIsHeldAndTheSteamGunsLastRoundCritsWithItsBomb()
    {
        // A fixed seed makes the Random-driven results below repeatable.
        Random.InitState(3);
        var pc = NewPlayer(1002);
        var gun = (AutomaticRangedWeapon)pc.CurrentWeapon;
        Aim(1, 0);
        input.SetButton("Fire", true);
        EngineLoop.Frame();
        // A 3-round burst, 0.08 s apart, with the spread growing from startAccuracy; then a burst every 0.3 s.
        Assert.Equal((29, 3f, false), (gun.bullet_remains, gun.accuracy, gun.CanAttack()));
        EngineLoop.Run(0.2f);
        // By 0.2 s the burst's other two rounds are gone (27), and the spread has widened from 3
        // to 7.
        Assert.Equal((27, 7f), (gun.bullet_remains, gun.accuracy));
        EngineLoop.Run(0.8f);
        // Another 0.8 s spends 8 more rounds, down to 19.
        Assert.Equal(19, gun.bullet_remains);
        input.SetButton("Fire", false);
        EngineLoop.Frame();
        Assert.Equal(8f, gun.accuracy);

        // The gun from id 1004 becomes the current weapon and is read below as a SteamGun.
        Assert.True(pc.GetLoot(GameController.SharedInstance.GenerateLoot(1004)));
        var steam = (SteamGun)pc.CurrentWeapon;
        input.SetButton("Fire", true);
        Assert.True(EngineLoop.RunUntil(() => steam.bullet_remains == 1, 3f));
        // Ordinary steam rounds leave residue that carries a burn buff, and no bomb appears before
        // the last round.
        Assert.Equal("BuffDOTBurn(2,1,3)", Live<BulletResidue>("BulletResidue").First().buffs);
        Assert.Empty(Live<BulletBomb>("BulletBomb"));
        // Within 0.5 s of reaching one round, the last round goes out as a crit bomb dealing 24
        // and the magazine is empty. Coins appear as well.
        EngineLoop.Run(0.5f);
        var bomb = Live<BulletBomb>("BulletBomb").Single();
        Assert.Equal((true, 24f, 0), (bomb.isCrit, bomb.damage, steam.bullet_remains));
        Assert.NotEmpty(Object.FindObjectsOfType<Coin>());
    }

    [Fact]
    public void GunTestDrivesEveryGunAndEachBulletKindDoesItsPartOnHitOrEnd()
    {
        // The gun-test scene: a gun per bullet kind, each facing a wall 3 units away except the first two.
        string[] kinds = { "Bullet", "BulletDivision", "BulletBomb", "BulletRefraction", "BulletResidue", "LaserBeam" };
        // Each gun is a pistol prefab placed 4 units above the one before, with its damageEntity
        // swapped for one bullet kind's prefab. The walls for the first two guns sit at x = 99,
        // beyond the 8-unit range, and the others sit at x = 3.5.
        var guns = kinds.Select((kind, i) =>
        {
            var gun = Object.Instantiate(Resources.Load<GameObject>("Prefab/Weapon/Pistol"), new Vector3(0, 4 * i), Quaternion.identity);
            var wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("Terrain") };
            wall.transform.position = new Vector3(i < 2 ? 99 : 3.5f, 4 * i);
            wall.AddComponent<BoxCollider2D>();
            gun.GetComponent<RangedWeapon>().damageEntity = Resources.Load<GameObject>("Prefab/Bullet/" + kind);
            return gun.GetComponent<RangedWeapon>();
        }).ToArray();
        // GunTest is added after the guns exist and gets one frame before it is told to fire, go
        // idle and later reload.
        var test = new GameObject("GunTest").AddComponent<GunTest>();
        EngineLoop.Frame();
        test.SetGunStatusFire();
        EngineLoop.Frame();
        test.SetGunStatusIdle();
        // Each gun fired once, and as GunTest passes the damage as the base crit rate every shot crits.
        var shots = kinds.Select(k => Live<DamageObject>(k).Single()).ToArray();
        // One shot each leaves 7 of 8 rounds.
        Assert.All(guns, g => Assert.Equal(7, g.bullet_remains));
        Assert.All(shots, d => Assert.Equal((20f, true), (d.damage, d.isCrit)));
        var beam = shots[5].GetComponent<BoxCollider2D>();
        // The beam stops at the wall at 3.5, so its collider is 2.5 to 2.6 long, and the line
        // renderer's end point equals that length.
        Assert.InRange(beam.size.x, 2.5f, 2.6f);
        Assert.Equal(beam.size.x, shots[5].GetComponent<LineRenderer>().positions[1].x);
        float heading = shots[3].transform.eulerAngles.z;

        // At the wall: the bomb explodes, the refraction bullet mirrors its heading and flies on, the residue bullet leaves residue.
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<AOEExplosion>() != null, 0.3f));
        var boom = Object.FindObjectOfType<AOEExplosion>();
        // The bomb explodes at x ≈ 3.1, short of the wall's centre at 3.5, with the gun's 20
        // damage.
        Assert.Equal((20f, 3.1f), (boom.damage, Mathf.Round(boom.transform.position.x * 10) / 10));
        // Mirroring makes the new heading the negated old one, so DeltaAngle(-heading, new) rounds
        // to 0, and the bullet stays active.
        Assert.Equal((0f, true), (Mathf.Round(Mathf.DeltaAngle(-heading, shots[3].transform.eulerAngles.z)), shots[3].gameObject.activeSelf));
        // Its second hit turns it again and its third, past its 2 extra hits, spends it.
        var wall = new GameObject("Wall").AddComponent<BoxCollider2D>();
        // The first of these hits is the bullet's second overall and leaves it active. The next
        // hit gives false, because the bullet is spent.
        Assert.Equal(new[] { true, false }, new[] { 0, 1 }.Select(_ => shots[3].DetectDamage(wall) && shots[3].gameObject.activeSelf));
        var residue = Live<PeriodDamage>("SteamResidue").Single();
        // The residue deals 5 and lies where the bullet met the wall, at x ≈ 3.1.
        Assert.Equal((5f, 3.1f), (residue.damage, Mathf.Round(residue.transform.position.x * 10) / 10));

        // At the end of their 8-unit range bullets go back to the pool; the division bullet splits into a ring of 4.
        EngineLoop.Run(0.4f);
        // The plain bullet, shots[0], is left out here. The ring below is read from objects with
        // the same name, Bullet.
        Assert.DoesNotContain(shots.Skip(1), d => d.gameObject.activeSelf);
        var ring = Live<Bullet>("Bullet").Select(b => Mathf.RoundToInt(b.transform.eulerAngles.z));
        // The ring's headings sort to 45, 135, 225 and 315: four bullets 90° apart, turned 45° off
        // the axes.
        Assert.Equal(new[] { 45, 135, 225, 315 }, ring.OrderBy(a => a));

        test.SetGunStatusReloadMagazine();
        EngineLoop.Run(1.1f);
        // Each gun took its one missing round from the reserve: 7 + 1 = 8 and 48 − 1 = 47.
        Assert.All(guns, g => Assert.Equal((8, 47), (g.bullet_remains, g.ammo_remains)));
    }

    [Fact]
    public void ReloadTakesWhatTheReserveHoldsAndAnEmptyGunIsHiddenForTheLastAttack()
    {
        var pc = NewPlayer();
        var pistol = (RangedWeapon)pc.CurrentWeapon;
        var host = pc.GetComponentInParent<HostObject>();
        // With 2 rounds in the magazine and 3 in reserve, a reload moves all 3 (2 + 3 = 5) and
        // empties the reserve. The dropped magazine is the single fragment.
        pistol.bullet_remains = 2;
        pistol.ammo_remains = 3;
        Press("Reload");
        EngineLoop.Run(1f);
        Assert.Equal((5, 0, 1), (pistol.bullet_remains, pistol.ammo_remains, Fragments));

        input.SetButton("Fire", true);
        // Waits until track 1 plays last_attack, which happens when the final round is fired. The
        // ?. covers an empty track.
        Assert.True(EngineLoop.RunUntil(() => host.spine.state.GetCurrent(1)?.Animation.Name == "last_attack", 2f));
        Assert.Equal(0, pistol.bullet_remains);
        // Once the last attack has played, the empty weapon is hidden.
        Assert.True(host.IsHideWeapon);
    }

    [Fact]
    public void AnEnemyWithAGunShootsThePlayerThroughItsAttackTaskAndReloadsByItself()
    {
        var pc = NewPlayer();
        // A gunner as an enemy prefab would hold it: body, skeleton, aim pivot, configured gun, controller with its tree.
        var go = new GameObject("Gunner");
        go.SetActive(false);
        go.transform.position = new Vector3(5, 0, 0);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var host = go.AddComponent<HostObject>();
        host.spine = go.AddComponent<SkeletonAnimation>();
        (host.spine.skeletonDataAsset, host.spine.AnimationName) = (Resources.Load<SkeletonDataAsset>("Spine/Alpha"), "idle");
        (host.bodyRenderer, host.oneHandAttacher, host.twoHandsAttacher) = (go.AddComponent<MeshRenderer>(), "one_hand", "two_hands");
        host.aimPivot = new GameObject("AimPivot").AddComponent<SkeletonUtilityBone>();
        host.aimPivot.transform.SetParent(go.transform, false);
        host.aimPivot.mode = SkeletonUtilityBone.Mode.Override;
        // Both hand attach points use the aim pivot's transform.
        host.oneHand = host.twoHands = host.aimPivot.transform;
        var cfg = go.AddComponent<CreatureConfigs>();
        (cfg.weaponLevel, cfg.hpLevel, cfg.itemLevel) = (new[] { Resources.Load<GameObject>("Prefab/Weapon/Pistol") }, new float[0], new GameObject[0]);
        var ctl = new GameObject("Controller");
        ctl.transform.SetParent(go.transform, false);
        var enemy = ctl.AddComponent<EnemyController>();
        enemy.target = pc.transform;
        // The tree's root is a single Attack task.
        ctl.AddComponent<BehaviorTree>().root = new Behavior.TaskData { type = "Attack" };
        go.SetActive(true);

        // The Attack task fires whenever the gun is ready: the enemy's bullet hits the player; the empty gun reloads.
        Assert.True(EngineLoop.RunUntil(() => pc.PlayerHP < 100, 1f));
        // The player's loss is one bullet's damage: 10, or 20 on a crit.
        Assert.Contains(100 - pc.PlayerHP, new[] { 10f, 20f });
        Assert.Contains(Live<Bullet>("Bullet"), b => b.ownerID == enemy.UniqueID);
        var gun = (RangedWeapon)enemy.CurrentWeapon;
        // The enemy's gun gets back to 40 reserve rounds on its own, within 4 s.
        Assert.True(EngineLoop.RunUntil(() => gun.ammo_remains == 40, 4f));
    }
}
