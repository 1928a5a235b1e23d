/*
 * Exercises the damage path end to end: enemies, players, breakables and props are built by hand
 * the way their prefabs would be, then hit through player input, through DamageObject.DetectDamage
 * on a collider, or by calling Damage directly. Roots are built inactive, so every component is in
 * place before the engine runs Awake and OnEnable on them. Shown counts visible results such as
 * pooled effects, coins and clones. The tests read state from the shared GameController,
 * PoolManager and PlayerPrefs singletons, so a pool is created before anything draws from it.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Rewired;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class DamageTests : EngineTest
{
    /// <summary>
    /// An extra damageable part that records every DamageInfo it receives, so a test can count
    /// deliveries and read the source, amount, crit flag, force and position that arrived.
    /// </summary>
    class Probe : MonoBehaviour, IDamageable
    {
        public List<DamageInfo> got = new List<DamageInfo>();
        public void Damage(DamageInfo info) { got.Add(info); }
    }

    // A child at its parent's origin, or an inactive root at x, activated once built.
    static GameObject Obj(string name, float x = 0, GameObject parent = null)
    {
        var go = new GameObject(name);
        // A root stays inactive until the caller has configured it and calls SetActive(true); a
        // child takes its parent's active state instead.
        if (parent) go.transform.SetParent(parent.transform, false); else go.SetActive(false);
        go.transform.position = new Vector3(x, 0);
        return go;
    }

    // Skeleton data with these clips of 0.5 s; the first one loops from the start.
    static SkeletonAnimation Spine(GameObject go, params string[] clips)
    {
        // Each clip lasts a fixed 0.5 s, so the waits of 0.6 s or more below outlast a full clip.
        var data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        foreach (var c in clips) data.animations.Add(new SkeletonDataAsset.AnimationInfo { name = c, duration = 0.5f });
        var sk = go.AddComponent<SkeletonAnimation>();
        (sk.skeletonDataAsset, sk.loop, sk.AnimationName) = (data, true, clips[0]);
        return sk;
    }

    // An enemy as its prefab would be: a body with a solid and a trigger collider and a skeleton, a controller child with a tree.
    static EnemyController Enemy(float x)
    {
        var go = Obj("Enemy", x);
        // Drag 10 brings a knocked-back body to rest quickly; the first test reads the velocity
        // right after a hit, while it is still above 1.
        go.AddComponent<Rigidbody2D>().drag = 10;
        go.AddComponent<CircleCollider2D>().radius = 0.3f;
        // The trigger box is the hurt box HurtBox returns; the circle is the solid body, which is
        // hit only when triggers are ignored.
        var box = go.AddComponent<BoxCollider2D>();
        (box.isTrigger, box.size, box.offset) = (true, new Vector2(0.8f, 1.2f), new Vector2(0, 0.6f));
        // The key "dummy" becomes the PlayerPrefs key "manual_dummy" after a kill, and HPMax 25 is
        // the starting HP the tests subtract from.
        var co = go.AddComponent<HostObject>();
        (co.key, co.HPMax, co.dropCoin, co.oneHandAttacher, co.twoHandsAttacher) = ("dummy", 25, 4, "", "");
        co.bodyRenderer = go.AddComponent<MeshRenderer>();
        // The first test reads this material's _Black colour to see the hit flash.
        co.bodyRenderer.sharedMaterial = new Material((Shader)null);
        co.spine = Spine(go, "idle", "hited", "dead");
        co.aimPivot = Obj("AimPivot", 0, go).AddComponent<SkeletonUtilityBone>();
        var ctl = Obj("Controller", 0, go);
        // The Idle tree gives the controller a tree that records events such as Alert and that is
        // disabled on death.
        ctl.AddComponent<BehaviorTree>().root = new Behavior.TaskData { type = "Idle" };
        var ec = ctl.AddComponent<EnemyController>();
        // Activating only after the controller child exists lets every component start with the
        // whole hierarchy in place.
        go.SetActive(true);
        return ec;
    }

    /// <summary>
    /// Returns the first trigger collider on the component or its parents; First throws if there is
    /// none.
    /// </summary>
    static Collider2D HurtBox(Component c) => c.GetComponentsInParent<Collider2D>().First(b => b.isTrigger);

    static DamageObject Hit(int owner, float damage)
    {
        var d = new GameObject("Hit").AddComponent<DamageObject>();
        // The owner id is checked against the target's side; the 2 comes back as the length of the
        // force a part receives, (2, 0) in the second test.
        d.Init(owner, damage, 2, "", false);
        return d;
    }

    /// <summary>
    /// The lamp's Flash appears at (1, 1), so effects that use damagePosition show there.
    /// </summary>
    static DamageInfo Info(float damage) => new DamageInfo { damage = damage, force = Vector2.right, damagePosition = new Vector3(1, 1) };

    // How many active objects have this name (and position).
    static int Shown(string name, Vector3? at = null) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name && (at == null || t.position == at));

    [Fact]
    public void APlayersShotsWoundAnEnemyUntilItDiesThenItLeavesItsGhost()
    {
        var game = GameController.SharedInstance;
        var input = ReInput.players.GetPlayer(0);
        // Joystick mode is set before the player is created, so the fire axis set below steers the
        // shots right, toward the enemy at x 3.
        input.SetLastActiveController(ControllerType.Joystick);
        var pc = game.CreatePlayer(0, 0, input).GetComponentInChildren<PlayerController>();
        // The death below draws EnemyGhost from this pool, so it must exist first.
        PoolManager.SharedInstance.CreateQueuePool(); // as a room starts
        // One frame lets the player start before the enemy exists.
        EngineLoop.Frame();
        var enemy = Enemy(3);
        var co = enemy.GetComponentInParent<HostObject>();
        var tree = enemy.GetComponent<BehaviorTree>();
        input.SetAxis("Fire Horizontal", 1);
        input.SetButton("Fire", true);
        // Keeps firing until the first hit lowers HP below its maximum of 25, failing after 1 s.
        Assert.True(EngineLoop.RunUntil(() => co.HP < 25, 1f));
        Assert.Equal("hited", co.spine.state.GetCurrent(2).Animation.Name);
        Assert.Contains("Alert", tree.ReceivedEvents);
        // Right after a hit the knockback still moves the body right faster than 1 unit/s, and a
        // _Black red channel below 1 shows the flash.
        Assert.True(enemy.body2D.velocity.x > 1 && co.bodyRenderer.material.GetColor("_Black").r < 1);

        Assert.True(EngineLoop.RunUntil(() => enemy.isDead, 3f));
        input.SetButton("Fire", false);
        Assert.Equal(1, game.enemyKillCount);
        // At death every collider and the tree are off, so later shots pass through and the AI
        // stops.
        Assert.All(co.GetComponents<Collider2D>(), c => Assert.False(c.enabled));
        Assert.False(tree.enabled);
        // 0.7 s outlasts the 0.5 s dead clip, after which the body is hidden, the kill is recorded
        // and one ghost stands where it fell.
        EngineLoop.Run(0.7f);
        Assert.False(co.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("manual_dummy"));
        Assert.Equal(1, Shown("EnemyGhost", co.transform.position));
    }

    [Fact]
    public void AHitReachesEveryDamageablePartOnceAndOnlyBetweenPlayersAndEnemies()
    {
        var game = GameController.SharedInstance;
        var pc = game.CreatePlayer(0, 0, ReInput.players.GetPlayer(0)).GetComponentInChildren<PlayerController>();
        EnemyController a = Enemy(2), b = Enemy(5);
        GameObject body = a.transform.parent.gameObject;
        var probe = Obj("Part", 0, body).AddComponent<Probe>();
        body.AddComponent<DamageConvert>().power = 0.5f;
        EngineLoop.Frame();
        Collider2D box = HurtBox(a), solid = body.GetComponent<CircleCollider2D>();
        // Rejected: a hit from the other enemy, a hit from the enemy itself, and a player's hit on
        // the solid circle while triggers count; none reaches the probe.
        Assert.False(Hit(b.UniqueID, 8).DetectDamage(box) || Hit(a.UniqueID, 8).DetectDamage(box) || Hit(pc.UniqueID, 8).DetectDamage(solid));
        Assert.Empty(probe.got);

        // An unknown source passes: the buff goes on first, the convert halves the damage, a crit shows the pooled text.
        var go = Obj("Hit", 1);
        go.AddComponent<DamageParticle>().hitParticle = Obj("Spark");
        go.SetActive(true);
        var hit = go.AddComponent<DamageObject>();
        // Id 12345 belongs to no creature and passes; the buff string and crit flag travel with
        // the hit.
        hit.Init(12345, 8, 2, "BuffSlowDown(-50,5)", true);
        Assert.True(hit.DetectDamage(box));
        var info = Assert.Single(probe.got);
        // 8 is halved to 4 by power 0.5, and the force is 2 along the direction from the hit at x
        // 1 to the enemy at x 2.
        Assert.Equal((12345, 4f, true, new Vector2(2, 0)), (info.sourceId, info.damage, info.isCrit, info.force));
        // HP 25 − 4 = 21; MoveSpeed reads 2 here and 4 once the buff ends below.
        Assert.Equal((21f, 2f), (body.GetComponent<HostObject>().HP, a.MoveSpeed));
        // The position a part receives is the enemy's own, not the hit's, and one crit text and
        // one spark appear there.
        Assert.Equal((a.Position, 1, 1), (info.damagePosition, Shown("CritFontFX", a.Position), Shown("Spark", a.Position)));

        // A through object gets no particle; a bullet reports where it is; a player's hit passes.
        b.CreatureObject.AddComponent<ThroughObject>();
        // As a bullet, the hit reports its own position (1, 0) instead of the target's.
        hit.category = DamageObject.Category.Bullet;
        Assert.True(hit.DetectDamage(HurtBox(b)) && hit.DetectDamage(box) && Hit(pc.UniqueID, 2).DetectDamage(box));
        // Two sparks: the first hit and the one on a; the through object b adds none.
        Assert.Equal((2, new Vector3(1, 0)), (Shown("Spark"), probe.got[1].damagePosition));

        // With triggers ignored a solid collider is hit; the kill makes the buff see BeforeKilled and end.
        var heavy = Hit(pc.UniqueID, 100);
        // Ignoring triggers turns the rule around: the trigger box is refused and the solid circle
        // takes the hit.
        heavy.isIgnoreTrigger = true;
        Assert.False(heavy.DetectDamage(box));
        Assert.True(heavy.DetectDamage(solid) && a.isDead);
        // The kill ends the buff and gives back the speed of 4.
        Assert.Equal(4f, a.MoveSpeed);

        // Each kill counts and drops coins; about 7 % leave a mini ammo pickup in the room.
        var room = new GameObject("Room") { tag = "Terrain" };
        // A Terrain-tagged room with a LevelRoom gives dropped pickups a room; the component is
        // disabled, so its own Update does not run.
        room.AddComponent<LevelRoom>().enabled = false;
        // A fixed seed makes the drops repeatable; 300 kills at about 7 % expect around 21
        // pickups, checked loosely as 8 to 40.
        Random.InitState(5);
        for (int i = 0; i < 300; i++) game.EnemyDead(4, Vector3.zero);
        // 300 kills here plus the kill of a above.
        Assert.Equal(301, game.enemyKillCount);
        Assert.InRange(Object.FindObjectsOfType<LootObject>().Count(l => l.GetComponent<AmmoSupplyItem>()), 8, 40);
        Assert.True(Shown("CoinGold") > 0 && Shown("CoinSilver") > 0);
    }

    [Fact]
    public void APlayerIsImmuneForASecondAfterAHitPaysCoinsForAnotherPlayersHitAndDiesAtZero()
    {
        var game = GameController.SharedInstance;
        var p1 = game.CreatePlayer(1, 0, ReInput.players.GetPlayer(0)).GetComponentInChildren<PlayerController>();
        var p2 = game.CreatePlayer(0, 1, ReInput.players.GetPlayer(1)).GetComponentInChildren<PlayerController>();
        p2.transform.parent.position = new Vector3(5, 0);
        game.StartGame();
        var e = Enemy(8);
        EngineLoop.Frame();
        int enemy = e.UniqueID;
        var body = p1.GetComponentInParent<PlayerObject>();
        float hp = body.HP;

        // An enemy's hit of 10 lands, the body starts blinking with its renderer off, and a second
        // hit inside the immunity is refused.
        Assert.True(Hit(enemy, 10).DetectDamage(HurtBox(p1)));
        Assert.Equal(hp - 10, body.HP);
        Assert.False(body.bodyRenderer.enabled);
        Assert.False(Hit(enemy, 10).DetectDamage(HurtBox(p1)));
        // 1.05 s outlasts the one-second immunity, so the renderer is back on.
        EngineLoop.Run(1.05f);
        Assert.True(body.bodyRenderer.enabled);

        // Another player's hit of 20 of 100 HP takes 10 of 50 coins instead, as two gold coins.
        p1.Money = 50;
        Assert.True(Hit(p2.UniqueID, 20).DetectDamage(HurtBox(p1)));
        // HP stays at hp − 10, so the other player's hit took only coins: 50 → 40.
        Assert.Equal((hp - 10, 40, 2), (body.HP, p1.Money, Shown("CoinGold")));

        // 1000 damage leaves HP at exactly 0 and the player dead, and the game does not end.
        Assert.True(Hit(enemy, 1000).DetectDamage(HurtBox(p1)));
        Assert.True(p1.isDead && body.HP == 0 && !game.IsGameOver);
        Assert.All(body.GetComponents<Collider2D>(), c => Assert.False(c.enabled));
    }

    [Fact]
    public void ABreakableBreaksOnceRunningItsGeneratorsAndFirstCreatorThenGoes()
    {
        PoolManager.SharedInstance.CreateQueuePool();
        var crate = Obj("Crate", 3);
        var br = crate.AddComponent<BreakableObject>();
        (br.HP, br.lowHP, br.breakParticle, br.lowHPParticle) = (10, 5, new GameObject("Dust"), Obj("Smoke", 0, crate));
        br.lowHPParticle.SetActive(false);
        crate.AddComponent<SpriteRenderer>();
        var frag = crate.AddComponent<FragmentGenerator>();
        (frag.pieces, frag.basePiece) = (new[] { new Sprite(), new Sprite() }, new Sprite());
        crate.AddComponent<ResidueGenerator>().residue = new GameObject("Stain");
        foreach (var n in new[] { "Boom", "Boom2" }) Obj(n, 0, crate).AddComponent<CircleCollider2D>().gameObject.AddComponent<ExplosionCreater>();
        Obj("Lid", 0, crate).AddComponent<DamageToTarget>().target = crate;
        crate.SetActive(true);
        EngineLoop.Frame();

        // DamageToTarget passes the 4 on to the crate: HP 10 → 6, still above lowHP 5, so no
        // smoke.
        crate.GetComponentInChildren<DamageToTarget>().Damage(Info(4));
        Assert.False(br.lowHPParticle.activeSelf);
        // 6 → 4, at or below 5, so the low-HP smoke shows.
        br.Damage(Info(2));
        Assert.True(br.lowHPParticle.activeSelf);
        // 4 → 0 breaks the crate; the next hit must not break it a second time.
        br.Damage(Info(4));
        br.Damage(Info(4));
        // With no prefab set, the pieces come from the shared fragment prefabs and go to the fragment queue.
        Assert.Equal((2, 1, 1, 1), (Shown("frag_pieces(Clone)"), Shown("frag_base_piece(Clone)"), Shown("Stain(Clone)"), Shown("Dust", new Vector3(3, 0))));
        // The queue holds the fragments, then the base piece, then the stain, in the order the
        // generators sit on the crate.
        Assert.Equal(new[] { "frag_pieces(Clone)", "frag_pieces(Clone)", "frag_base_piece(Clone)", "Stain(Clone)" },
            GameObject.Find("QueuePool").transform.Cast<Transform>().Select(t => t.name));
        // Two ExplosionCreater children, but only the first one explodes.
        Assert.Single(Object.FindObjectsOfType<AOEExplosion>());
        EngineLoop.Frame();
        // The crate is destroyed at the end of the next frame.
        Assert.True(crate == null);

        // A cage lets out what it holds and runs its break callbacks; an egg breaks when a solid body walks in.
        var cage = Obj("Cage");
        var c = cage.AddComponent<Cage>();
        (c.HP, c.lockObject, c.releaseObject) = (1, Obj("Lock", 0, cage), new GameObject("Pet"));
        // Breaking runs this callback, which stores 1 under the WeaponShop key.
        cage.AddComponent<BreakCallbackSave>().key = SCSaveData.DataKey.WeaponShop;
        var egg = Obj("Egg");
        egg.AddComponent<SpiderEgg>();
        var touch = egg.AddComponent<TouchObject>();
        egg.AddComponent<Animator>().parameterNames.Add("isTouched");
        cage.SetActive(true);
        egg.SetActive(true);
        Assert.False(c.releaseObject.activeSelf);
        // One point of damage breaks a cage with HP 1 and activates the Pet it held.
        c.Damage(Info(1));
        Assert.True(c.releaseObject.activeSelf && PlayerPrefs.GetInt("WeaponShop") == 1);
        var feet = new GameObject("Feet");
        var solid = feet.AddComponent<CircleCollider2D>();
        feet.AddComponent<BoxCollider2D>().isTrigger = true;
        // Neither a solid body leaving nor a trigger entering breaks the egg; together they fire
        // isTouched once.
        touch.OnTriggerExit2D(solid);
        touch.OnTriggerEnter2D(feet.GetComponent<BoxCollider2D>());
        EngineLoop.Frame();
        Assert.True(cage == null && egg != null);
        Assert.Equal(new[] { "isTouched" }, egg.GetComponent<Animator>().triggerHistory);
        // A solid collider entering breaks the egg by the next frame.
        touch.OnTriggerEnter2D(solid);
        EngineLoop.Frame();
        Assert.True(egg == null);
    }

    [Fact]
    public void PooledEffectsHideAfterTheirShortLifeAndTheNextOneReusesThem()
    {
        foreach (var name in new[] { "CritFontFX", "EnemyGhost", "AREACLEAR" })
        {
            // Each effect is hidden within 3 s, and the next request returns that same hidden
            // object.
            var first = PoolManager.SharedInstance.GetEntity(name);
            EngineLoop.Run(3f);
            Assert.False(first.activeSelf);
            Assert.Same(first, PoolManager.SharedInstance.GetEntity(name));
        }
    }

    [Fact]
    public void ABombMushroomGrowsPerHitBlowsUpAndRegrowsAndAnIceRockShattersAndRecovers()
    {
        var m = Obj("Mushroom");
        var bomb = m.AddComponent<BombMushroom>();
        bomb.bombPeriod = new[] { 0, 1, 2, 3 }.Select(i => Obj("Stage" + i, 0, m)).ToArray();
        Obj("Bomb", 0, m).AddComponent<CircleCollider2D>().gameObject.AddComponent<ExplosionCreater>();
        var ice = Obj("Ice", 4);
        var rock = ice.AddComponent<IceRock>();
        (rock.rock, rock.icecube, rock.breakParticle, rock.recoveryTime) = (Obj("Rock", 0, ice), new GameObject("Cube"), new GameObject("Shards"), 2);
        var area = ice.AddComponent<BoxCollider2D>();
        m.SetActive(true);
        ice.SetActive(true);
        EngineLoop.Frame();
        // Index of the active stage, −1 when none is active.
        System.Func<int> stage = () => System.Array.FindIndex(bomb.bombPeriod, g => g.activeSelf);
        Assert.Equal(1, stage());
        bomb.Damage(Info(1));
        // Growth from the previous hit is not finished, so this hit does not count.
        bomb.Damage(Info(1)); // still growing: ignored
        EngineLoop.Run(0.3f);
        Assert.Equal(2, stage());
        bomb.Damage(Info(1));
        EngineLoop.Run(0.3f);
        // The third counted hit at stage 3 blows it up: back to stage 0 with one explosion.
        bomb.Damage(Info(1));
        Assert.Equal(0, stage());
        Assert.Single(Object.FindObjectsOfType<AOEExplosion>());
        bomb.Damage(Info(1));
        // A hit while it is blown up does not stop the regrowth; 10.5 s later it is at stage 1
        // again.
        EngineLoop.Run(10.5f);
        Assert.Equal(1, stage());

        // 5 damage shakes the rock off its rest position.
        rock.Damage(Info(5));
        EngineLoop.Frame();
        Assert.NotEqual(Vector3.zero, rock.rock.transform.localPosition);
        // The total of 20 shatters it: rock hidden, area collider off, one ice cube and shards at
        // (4, 0).
        rock.Damage(Info(15));
        Assert.True(!rock.rock.activeSelf && !area.enabled && Shown("Cube(Clone)") == 1 && Shown("Shards", new Vector3(4, 0)) == 1);
        // After recoveryTime 2 the rock is back but the area is still off; one more second
        // restores the collider, the scale and HP 20.
        EngineLoop.Run(2.1f);
        Assert.True(rock.rock.activeSelf && !area.enabled);
        EngineLoop.Run(1f);
        Assert.True(area.enabled && rock.rock.transform.localScale == Vector3.one && rock.HP == 20);
    }

    [Fact]
    public void PropsShakeSwayBlowAwayOrDropCoinsWhenHit()
    {
        Random.InitState(3);
        var root = Obj("Props");
        GameObject bush = Obj("Bush", 0, root), post = Obj("Post", 2, root), can = Obj("Can", 4, root), vase = Obj("Vase", 6, root);
        GameObject tree = Obj("Tree", 8, root), tower = Obj("Tower", 10, root), car = Obj("Car", 12, root), lamp = Obj("Lamp", 14, root);
        foreach (var g in new[] { bush, post, can }) g.AddComponent<SpriteRenderer>();
        bush.AddComponent<HitShake>().rotationStrength = new Vector3(0, 0, 30);
        post.AddComponent<HitShakeRecovery>().rotationStrength = new Vector3(0, 0, 30);
        can.GetComponent<SpriteRenderer>().sprite = new Sprite();
        can.AddComponent<HitBlowObject>();
        vase.AddComponent<HitDropCoin>().position = new Vector3(0, 1);
        SkeletonAnimation treeSk = Spine(tree, "idle", "shake"), towerSk = Spine(tower, "idle", "hited");
        tree.AddComponent<Trees>();
        tower.AddComponent<SignalTower>();
        var wreck = car.AddComponent<DestoryedCar>();
        wreck.sk = Spine(car, "idle", "door_drop", "shake_with_light", "hit");
        lamp.AddComponent<HitParticle>().hitParticle = new GameObject("Flash");
        root.SetActive(true);
        EngineLoop.Frame();

        // One point of damage to every damageable prop at once.
        foreach (var d in root.GetComponentsInChildren<IDamageable>()) d.Damage(Info(1));
        // The can blows away from its own position (4, 0); the lamp's flash uses the hit position
        // (1, 1).
        Assert.Equal((1, 1), (Shown("BlowFragment", new Vector3(4, 0)), Shown("Flash", new Vector3(1, 1))));
        EngineLoop.Frame();
        // The bush is tinted and turned, the can is gone, and the vase dropped coins.
        Assert.True(bush.GetComponent<SpriteRenderer>().color.r < 1 && bush.transform.rotation != Quaternion.identity);
        Assert.True(can == null && Shown("CoinGold") + Shown("CoinSilver") > 0);
        Assert.Equal(("shake", "hited"), (treeSk.AnimationName, towerSk.AnimationName));
        // 0.6 s outlasts the 0.5 s clips: the props are back to rest and idle.
        EngineLoop.Run(0.6f);
        Assert.True(post.transform.rotation == Quaternion.identity && bush.GetComponent<SpriteRenderer>().color == Color.white);
        Assert.Equal(("idle", "idle"), (treeSk.AnimationName, towerSk.AnimationName));

        // The car shakes and drops coins until its door falls off; after that a hit only plays "hit".
        for (int i = 0; i < 30 && wreck.sk.AnimationName != "door_drop"; i++) wreck.Damage(Info(1));
        // The door falls within at most 30 hits, each of which shook the car and dropped coins.
        Assert.Equal("door_drop", wreck.sk.AnimationName);
        wreck.Damage(Info(1));
        // After the door has fallen, a hit plays "hit" on track 1.
        Assert.Equal("hit", wreck.sk.state.GetCurrent(1).Animation.Name);
    }
}
