/*
 * Exercises melee combat: sword swings and their combo timing, melee hits ending bullets, each
 * character's empty-gun last attack, and enemy bodies that hurt on touch. NewPlayer makes player 0
 * with a joystick, the queue pool, an optional weapon and a fixed aim, then runs 0.6 s before
 * handing it back. Creature builds an enemy while inactive and activates it last, adding a
 * hittable body and a touch-damage child only when asked. Assertions read track 1 of the player's
 * Spine state, the live MeleeDamage objects and HP.
 */
using Rewired;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class MeleeTests : EngineTest
{
    /// <summary>
    /// Each test gets its own instance but the same Rewired player 0, so held axes and buttons come
    /// from this object only.
    /// </summary>
    readonly Player input = ReInput.players.GetPlayer(0);

    /// <summary>
    /// Passing weapon 0 keeps the starting pistol. The aim axes stay held for the whole test.
    /// </summary>
    PlayerController NewPlayer(int weaponId, float aimX, float aimY, int character = 0)
    {
        var game = GameController.SharedInstance;
        input.SetLastActiveController(ControllerType.Joystick);
        var pc = game.CreatePlayer(character, 0, input).GetComponentInChildren<PlayerController>();
        // The queue pool is built before the first frame.
        PoolManager.SharedInstance.CreateQueuePool();
        EngineLoop.Frame();
        if (weaponId != 0) Assert.True(pc.GetLoot(game.GenerateLoot(weaponId)));
        input.SetAxis("Fire Horizontal", aimX);
        input.SetAxis("Fire Vertical", aimY);
        EngineLoop.Run(0.6f);
        return pc;
    }

    /// <summary>
    /// Counts each Damage call and ignores the amount.
    /// </summary>
    class Struck : MonoBehaviour, IDamageable { public int hits; public void Damage(DamageInfo d) => hits++; }

    // A creature as a level would hold it: the body (with its controller when it can be hit) and an optional touch hit.
    static CreatureObject Creature(Vector3 pos, bool hittable, System.Type touch = null)
    {
        var go = new GameObject("Enemy");
        go.SetActive(false);
        go.transform.position = pos;
        go.layer = LayerMask.NameToLayer("Enemy");
        go.AddComponent<MeshRenderer>();
        var co = go.AddComponent<CreatureObject>();
        co.HPMax = 100;
        if (hittable)
        {
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            co.spine = go.AddComponent<SkeletonAnimation>();
            co.spine.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/Alpha");
            co.spine.AnimationName = "idle";
            new GameObject("Controller").AddComponent<CreatureController>().transform.SetParent(go.transform, false);
        }
        if (touch != null)
        {
            var body = new GameObject("Body");
            body.transform.SetParent(go.transform, false);
            body.AddComponent<BoxCollider2D>().isTrigger = true;
            ((DamageObject)body.AddComponent(touch)).damage = 5;
        }
        go.SetActive(true);
        return co;
    }

    void Press() => Press(input, "Fire");

    static string Track1(PlayerController pc) => pc.CreatureObject.GetComponent<PlayerObject>().spine.state.GetCurrent(1).Animation.Name;
    static MeleeDamage[] LiveHits() => Object.FindObjectsOfType<MeleeDamage>();

    [Fact]
    public void SwordSwingsHitAlongTheAimAndChainTheComboWithinHalfASecondOfTheLast()
    {
        var pc = NewPlayer(2001, 0.6f, 0.8f);
        // Worked example: 0.8 along the aim (0.6, 0.8) is (0.48, 0.64). Adding the body centre's
        // 0.6 height places the enemy at (0.48, 1.24).
        var enemy = Creature(new Vector3(0.48f, 1.24f), true);
        Press();
        Assert.Equal("melee_onehand_attack_down", Track1(pc));
        // The press only starts the clip, and no hit exists yet.
        Assert.Empty(LiveHits());

        // The "melee_attack" event places the swing 0.8 (range) from the body's centre along the aim.
        EngineLoop.Run(0.15f);
        var hit = Assert.Single(LiveHits());
        Assert.True(Vector3.Distance(new Vector3(0.48f, 1.24f), hit.transform.position) < 1e-4f);
        // The swing's 53.13 degrees is atan2(0.8, 0.6).
        Assert.Equal(53.13f, hit.transform.eulerAngles.z, 0.01f);
        Assert.Equal(pc.UniqueID, hit.ownerID);
        // The hit takes 20 HP, or 40 when it crits.
        Assert.Equal(hit.isCrit ? 60f : 80f, enemy.HP);
        EngineLoop.Run(0.1f);
        // The hit's collider is off 0.1 s later.
        Assert.False(hit.GetComponent<Collider2D>().enabled);

        // Too soon: the lockout refuses the swing.
        var swing = pc.CreatureObject.GetComponent<PlayerObject>().spine.state.GetCurrent(1);
        Press();
        Assert.Same(swing, pc.CreatureObject.GetComponent<PlayerObject>().spine.state.GetCurrent(1));
        // 0-0.5 s after the 0.4 s swing ended (and a swing's length after its hit): the other half of the combo, and on.
        EngineLoop.Run(0.35f);
        Assert.False(hit.gameObject.activeSelf);
        Press();
        Assert.Equal("melee_onehand_attack_up", Track1(pc));
        EngineLoop.Run(0.6f);
        Press();
        // The combo alternates, so the press after the up swing gives the down swing again.
        Assert.Equal("melee_onehand_attack_down", Track1(pc));
        // Later than that: the plain swing.
        EngineLoop.Run(1.2f);
        Press();
        Assert.Equal("melee_onehand_attack_down", Track1(pc));
    }

    static Bullet Shot(int owner, Vector3 pos)
    {
        // Position is set after Init and Setup.
        var b = Object.Instantiate(Resources.Load<GameObject>("Prefab/Bullet/Bullet")).GetComponent<Bullet>();
        b.Init(owner, 10, 0, null, false);
        b.Setup(0, 10);
        b.transform.position = pos;
        return b;
    }

    [Fact]
    public void AMeleeHitEndsTheBulletsItTouchesForItsShortWindowOnly()
    {
        var pc = NewPlayer(2001, 1, 0);
        int shooter = Creature(new Vector3(9, 0), false).uniqueID;
        // The bullet spot is 0.8 right of the body centre, where the swing lands.
        var spot = new Vector3(0.8f, 0.6f);
        Press();
        EngineLoop.Run(0.1f);
        var early = Shot(shooter, spot);
        EngineLoop.Run(0.1f);
        // A bullet placed 0.1 s after the press ends within another 0.1 s.
        Assert.False(early.gameObject.activeSelf);
        EngineLoop.Run(0.1f);
        var late = Shot(shooter, spot);
        EngineLoop.Run(0.05f);
        // At 0.3 s the hit object is still active but no longer ends bullets.
        Assert.True(late.gameObject.activeSelf && Assert.Single(LiveHits()).gameObject.activeSelf);
        Assert.Equal(100f, pc.PlayerHP);

        // An enemy's melee body ends the player's bullets too; its other touch hits let them pass.
        var melee = Shot(pc.UniqueID, Creature(new Vector3(5, 0), false, typeof(CreatureMeleeDamage)).transform.position);
        var spec = Shot(pc.UniqueID, Creature(new Vector3(-5, 0), false, typeof(CreatureSpecDamage)).transform.position);
        EngineLoop.Run(0.1f);
        Assert.False(melee.gameObject.activeSelf);
        Assert.True(spec.gameObject.activeSelf);
    }

    // Each character starts with the pistol and hits with its own last weapon.
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void WithTheGunEmptyAndHiddenHoldingFirePlaysTheLastAttackWhoseEventHits(int character)
    {
        var pc = NewPlayer(0, 1, 0, character);
        var host = pc.CreatureObject.GetComponent<PlayerObject>();
        // Crit is zeroed so the hit does exactly 10.
        host.baseCrit = 0;
        var gun = (RangedWeapon)pc.CurrentWeapon;
        Assert.Equal("pistol", gun.keyName);
        var enemy = Creature(new Vector3(0.6f, 0.6f), true);
        gun.bullet_remains = gun.ammo_remains = 0;
        input.SetButton("Fire", true);
        EngineLoop.Frame();
        // Both counts are zero, so holding Fire hides the gun and plays last_attack.
        Assert.True(host.IsHideWeapon);
        Assert.Equal("last_attack", Track1(pc));
        EngineLoop.Run(0.25f);
        Assert.Equal(100f, enemy.HP);
        EngineLoop.Run(0.1f);
        // The hit lands between 0.25 s and 0.35 s, when the clip's event fires.
        Assert.Equal(90f, enemy.HP);
        var hit = Assert.Single(LiveHits());
        // The hit sits 0.6 right of the body centre along the aim.
        Assert.True(Vector3.Distance(new Vector3(0.6f, 0.6f), hit.transform.position) < 1e-4f);
        Assert.Equal(pc.UniqueID, hit.ownerID);
        // Held on, it plays again once the clip is over.
        EngineLoop.Run(0.3f);
        Assert.Equal("last_attack", Track1(pc));
        Assert.Same(gun, pc.CurrentWeapon);
    }

    [Fact]
    public void EnemyBodiesHitOnTouchOnceOrOverTimeWhileStaying()
    {
        // 5 a hit; staying 2 s, the lasting touch hits again past the player's 1 s immunity.
        var pc = NewPlayer(0, 1, 0);
        // HP carries over between rounds: 100 to 95 for one hit, then 90 for one hit, then 80 for
        // two hits over 2 s.
        foreach (var (touch, hp) in new[] { (typeof(CreatureMeleeDamage), 95f), (typeof(CreatureSpecDamage), 90f), (typeof(CreatureContinuesDamage), 80f) })
        {
            var enemy = Creature(new Vector3(0, 0.6f), false, touch);
            EngineLoop.Run(2f);
            Assert.Equal(hp, pc.PlayerHP);
            Object.Destroy(enemy.gameObject);
            // Waiting 1.1 s lets the 1 s immunity run out before the next enemy.
            EngineLoop.Run(1.1f);
        }

        // Two things standing in a lasting touch are each hit on touching, then every half second.
        Creature(new Vector3(5, 0), false, typeof(CreatureContinuesDamage));
        var struck = new Struck[2];
        for (int i = 0; i < 2; i++)
        {
            // A Rigidbody2D is needed so the trigger contact registers, because the touch creature
            // has none.
            var go = new GameObject("Struck", typeof(Rigidbody2D));
            (go.transform.position, go.AddComponent<BoxCollider2D>().isTrigger) = (new Vector3(5, 0), true);
            struck[i] = go.AddComponent<Struck>();
        }
        EngineLoop.Run(0.3f);
        Assert.All(struck, s => Assert.Equal(1, s.hits));
        EngineLoop.Run(0.3f);
        // Each thing is hit on first contact and again half a second later.
        Assert.All(struck, s => Assert.Equal(2, s.hits));
    }
}
