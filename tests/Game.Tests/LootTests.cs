/*
 * Checks the loot pipeline end to end: boss and random chests, breakable crates, coin drops and
 * their pick-up, the level-loot tables and CSV reader, the object pools, and the test panel that
 * spawns loot. Tests build rooms with NewRoom, spawn through the GameController and PoolManager
 * singletons, and advance time with EngineLoop. Results are read from live components, the names
 * of played sounds, and achievement progress. Progress reads a private field of the controller by
 * reflection, so renaming that field breaks every test that counts progress.
 */
using System.Linq;
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LootTests : EngineTest
{
    static GameController Game => GameController.SharedInstance;
    static PoolManager Pool => PoolManager.SharedInstance;

    /// <summary>
    /// Character and slot are both i. No frame runs, and the player stays where CreatePlayer put
    /// it.
    /// </summary>
    static PlayerController NewPlayer(int i) => Game.CreatePlayer(i, i, ReInput.players.GetPlayer(i)).GetComponentInChildren<PlayerController>();

    static Coin[] Coins() => Object.FindObjectsOfType<Coin>();
    // Walks the player onto each coin in turn.
    static void Collect(PlayerController pc)
    {
        // The coin list is taken once at the start, so coins spawned during the walk are not
        // visited. One frame on each coin lets it be picked up.
        foreach (var c in Coins()) { pc.transform.parent.position = c.transform.position; EngineLoop.Frame(); }
    }
    static bool Played(string name) => SFXManager.SharedInstance.PlayedSounds.Any(s => s.name == name);
    /// <summary>
    /// The steam field is not public, hence reflection. If it is missing, GetField returns null and
    /// the call throws.
    /// </summary>
    static int Progress(string name) => ((NorbeVex.Steam)typeof(GameController).GetField("steam", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game)).GetProgress(name);

    [Fact]
    public void ABossRoomsChestOpensDropsLootALevelUpThatLandsAndCoinsThePlayerPicksUp()
    {
        var pc = NewPlayer(0);
        Game.StartGame();
        (Game.upgradeLoot, _) = (4, Game.GenerateLevelLoot(0)); // a weapon first, so the chest rolls an item
        NewRoom(20, safe: false, boss: true);
        // Two frames let the boss room place and fill its chest before it is searched.
        EngineLoop.Frame();
        EngineLoop.Frame();
        var chest = Assert.Single(Object.FindObjectsOfType<TreasureChest>());
        var item = chest.container.GetComponentInChildren<ItemObject>(true);
        Assert.Contains(item.name, new[] { "BadgeHPUp(Clone)", "BadgeBetterLoot(Clone)" }); // Forest 1 + 4 + 1: level 5 only
        var anim = chest.GetComponent<Animator>();
        chest.Damage(new DamageInfo());
        // The first hit only hides the item, plays chest_appear and shows the hited state. It does
        // not open the chest.
        Assert.True(!item.gameObject.activeSelf && Played("chest_appear") && anim.currentState == "hited");
        EngineLoop.Run(0.4f);
        Assert.Equal("idle", anim.currentState);

        // With Interaction held, the same Damage call opens the chest, and the chest is no longer
        // the nearby interactive object.
        ReInput.players.GetPlayer(0).SetButton("Interaction", true);
        EngineLoop.Frame();
        chest.Damage(new DamageInfo());
        Assert.Equal(("open", null), (anim.currentState, Game.NearbyInteractiveObject(chest.transform.position)));
        // Only two triggers ever fired, so the first hit did not trigger open.
        Assert.Equal(new[] { "hited", "open" }, anim.triggerHistory);
        EngineLoop.Run(0.5f);
        chest.DropLoot(); // the "open" clip's event
        Assert.True(item.gameObject.activeSelf && !item.GetComponent<LootObject>());
        int money = Coins().Sum(c => c.value);
        Assert.InRange(money, 40, 74);
        // The sound depends on the total: exactly 40 plays drop_money, and 41 to 74 plays
        // somuch_money.
        Assert.True(Played(money > 40 ? "somuch_money" : "drop_money"));
        Collect(pc); // in the air
        Assert.Equal(0, pc.Money);
        EngineLoop.Run(1f);
        // After 1 s the item has landed. It is loot again and drawn on the Default sorting layer.
        Assert.True(item.GetComponent<LootObject>() && item.GetComponent<Renderer>().sortingLayerName == "Default");
        Collect(pc);
        // All coins are gone, and the achievement counter advanced by the amount collected.
        Assert.Equal((money, 0, money), (pc.Money, Coins().Length, Progress("loot_money_10000")));
    }

    [Fact]
    public void CoinsScaleByUpgradeMoneyAndAPlayersDropWaitsASecondForItsOwner()
    {
        PlayerController p1 = NewPlayer(0), p2 = NewPlayer(1);
        Game.upgradeMoney = 1.5f;
        // At 1.5, a drop of 7 becomes two gold 5s and a silver 1, 11 in all.
        Game.DropCoin(7, new Vector3(9, 0));
        Assert.Equal(new[] { "CoinGold5", "CoinGold5", "CoinSilver1" }, Coins().Select(c => c.name + c.value).OrderBy(v => v));
        Assert.True(Played("drop_money"));
        EngineLoop.Run(0.6f);
        Collect(p2);
        p1.Money = 20;
        // p1 holds 20 and is hit by p2, who is named as the damage source.
        p1.Damage(new DamageInfo { sourceId = p2.UniqueID, damage = 50, force = Vector2.right });
        EngineLoop.Run(0.6f);
        Collect(p1);
        // p2 took all 11. p1 lost 10 and, 0.6 s after the hit, cannot yet take its own coins back.
        Assert.Equal((11, 10), (p2.Money, p1.Money));
        EngineLoop.Run(0.5f);
        Collect(p1);
        // At 1.1 s p1 picks its 10 back up, and those 10 count toward loot_money_thief.
        Assert.Equal((20, 10), (p1.Money, Progress("loot_money_thief")));
    }

    [Fact]
    public void LevelLootAlternatesByTheRunsWeightAndTheTablesPickByLevel()
    {
        (Game.currentLevel, Game.upgradeLoot) = (LevelType.Forest, 2);
        // Forest with upgradeLoot 2 gives loot level 3.
        Assert.Equal(3, Game.LootLevel);
        Game.StartGame();
        System.Func<bool> weapon = () => Game.GenerateLevelLoot(0).GetComponent<Weapon>();
        // After StartGame the first level loot is a weapon and the next is not. Another StartGame
        // starts again with a weapon.
        Assert.True(weapon() && !weapon());
        Game.StartGame();
        Assert.True(weapon());

        var data = new ItemDataManager();
        // Draws 200 picks and keeps the distinct last path segments, sorted, so the sets stay
        // stable even though the picks are random.
        System.Func<int, bool, string[]> picks = (level, weapon) => Enumerable.Range(0, 200).Select(_ => data.GetLevelLoot(level, weapon).Split('/').Last()).Distinct().OrderBy(k => k).ToArray();
        Assert.Equal(new[] { "Pistol", "Sword" }, picks(0, true));
        Assert.Equal(new[] { "Sword" }, picks(9, true));
        Assert.Equal(new[] { "BadgeBetterLoot", "BadgeHPUp" }, picks(6, false));
        Assert.Equal(new[] { "MachineGun", "Shotgun", "SteamGun", "Sword" }, picks(3, true));
        // An unknown id maps to null rather than throwing.
        Assert.Equal(("Prefab/Weapon/Pistol", "Prefab/Item/HealPotion", null), (data.GetItemPath(1001), data.GetItemPath(3001), data.GetItemPath(9999)));
        // Rows may also end in a bare LF; a quoted cell loses its quotes and keeps one of each doubled quote.
        Assert.Equal(new[] { new[] { "id", "key" }, new[] { "1", "Big \"Bomb\", red" } }, CSVReader.LoadCSV("id,key\n1,\"Big \"\"Bomb\"\", red\"\n"));
    }

    // A random chest: animator, container, the enemies it may let out.
    static TreasureChestRandom RandomChest(float enemy, float loot, float money)
    {
        // The Animator is needed by the chest, and the container child gets the CenterShow
        // component.
        var go = new GameObject("Chest", typeof(Animator));
        var box = new GameObject("Container", typeof(SpriteRenderer));
        box.transform.SetParent(go.transform, false);
        var c = go.AddComponent<TreasureChestRandom>();
        (c.container, c.enemyRate, c.lootRate, c.moneyRate) = (box.AddComponent<CenterShow>(), enemy, loot, money);
        // Avocado is the only enemy the chest can release.
        c.enemyList = new[] { Resources.Load<GameObject>("Prefab/Enemy/Avocado") };
        return c;
    }

    [Fact]
    public void ARandomChestGivesEnemiesLootOrCoinsAndCountsEachOpening()
    {
        NewRoom(20, boss: true);
        TreasureChestRandom a = RandomChest(1, 0, 0), b = RandomChest(0, 1, 0), c = RandomChest(0, 0, 1);
        EngineLoop.Frame();
        foreach (var chest in new[] { a, b, c }) chest.DropLoot();
        // Only Avocados carrying DropObject are counted, which are the ones let out of the chest.
        Assert.InRange(Object.FindObjectsOfType<Avocado>().Count(e => e.GetComponent<DropObject>()), 1, 3);
        Assert.InRange(Coins().Sum(x => x.value), 5, 14);
        Assert.True(b.container.GetComponentInChildren<ItemObject>().gameObject.activeSelf);
        // Each DropLoot counts as one opening, whatever the chest gave.
        Assert.Equal(3, Progress("loot_random_chest"));
    }

    [Fact]
    public void ABreakableLetsOutItsEnemyDropsLootAndScattersBombs()
    {
        NewRoom(20, boss: true);
        var go = new GameObject("Crate");
        // The crate is set up while inactive, and activating it is what places its Avocado as an
        // inactive child.
        go.SetActive(false);
        go.transform.position = new Vector3(2, 0);
        var crate = go.AddComponent<BreakableObject>();
        go.AddComponent<EnemyDropGenerator>().type = EnemyType.Avocado;
        var drop = go.AddComponent<BreakDropLoot>();
        (drop.coinRate, drop.itemRate, drop.noDropRate, drop.itemList) = (0, 1, 0, new[] { Resources.Load<GameObject>("Prefab/Item/HealPotion") });
        var bombs = new GameObject("Bombs");
        (bombs.transform.parent, bombs.transform.position) = (go.transform, new Vector3(-8, 0)); // out of the enemy's way
        bombs.AddComponent<BombCreater>().bomb = Resources.Load<GameObject>("Prefab/Damage/ThrownBomb");
        go.SetActive(true);
        var enemy = go.GetComponentInChildren<Avocado>(true);
        var tree = enemy.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
        Assert.False(enemy.gameObject.activeSelf);

        // One point of damage with a rightward force breaks the crate.
        crate.Damage(new DamageInfo { damage = 1, force = Vector2.right });
        Assert.True(enemy.gameObject.activeSelf);
        // The potion lies exactly where the crate stood.
        Assert.Equal(new Vector3(2, 0), Object.FindObjectsOfType<HealItem>().Single(h => h.GetComponent<LootObject>()).transform.position);
        Assert.InRange(Object.FindObjectsOfType<Bomb>().Length, 3, 5);
        EngineLoop.Run(0.55f);
        // After 0.55 s the Avocado's behaviour tree runs, and the Avocado has moved about 2 units
        // right, the way the hit pushed.
        Assert.True(tree.IsRunning && (enemy.transform.position - new Vector3(4, 0)).magnitude < 0.2f);
    }

    [Fact]
    public void PoolsReuseTheLastFreeEntityGrowHideOnSceneLoadAndCapTheQueues()
    {
        var prefab = new GameObject("Spark");
        // Two are created up front, so the third request below grows the pool.
        Pool.CreateEntity(prefab, 2);
        GameObject first = Pool.GetEntity("Spark"), second = Pool.GetEntity(prefab), third = Pool.GetEntity("Spark");
        // All three live under the pool's transform.
        Assert.Equal(3, Pool.transform.Cast<Transform>().Count(t => t.name == "Spark"));
        first.SetActive(false);
        second.SetActive(false);
        Assert.Same(first, Pool.GetEntity("Spark")); // the last free one in the pool
        Object.Destroy(second); // by game code; the others are still hidden on the next load
        // The flag is set to true before the scene load and is still true after it.
        LootController.SharedInstance.isFirstLoot = true;
        EngineLoop.Frame();
        SceneManager.LoadScene("Forest_01");
        EngineLoop.Frame();
        // Entities still in the pool are hidden by the scene load.
        Assert.False(first.activeSelf || third.activeSelf);
        Assert.True(LootController.SharedInstance.isFirstLoot);

        Pool.CreateQueuePool();
        var frags = Enumerable.Range(0, 201).Select(i => new GameObject()).ToList();
        var stains = Enumerable.Range(0, 101).Select(i => new GameObject()).ToList();
        // Each queue gets one object more than it keeps.
        frags.ForEach(Pool.EnqueueFragment);
        stains.ForEach(Pool.EnqueueResidue);
        EngineLoop.Frame();
        // After a frame only the first object of each queue is destroyed, so the oldest is the one
        // dropped.
        Assert.True(frags[0] == null && frags[1] != null && stains[0] == null && stains[1] != null);
    }

    [Fact]
    public void TheTestPanelCreatesTypedLootAtThePlayerAndNothingForAnUnknownId()
    {
        NewRoom(20, boss: true);
        var pc = NewPlayer(0);
        pc.transform.parent.position = new Vector3(3, 1);
        EngineLoop.Frame();
        var panel = PCTestPanel.SharedInstance;
        var create = panel.GetComponentInChildren<Button>();
        // Id 1002 gives the machine gun at the player's position, (3, 1).
        panel.input.text = "1002";
        create.Press();
        var gun = Object.FindObjectsOfType<LootObject>().Single();
        Assert.Equal(("machine_gun", new Vector3(3, 1)), (gun.GetComponent<Weapon>().keyName, gun.transform.position));
        panel.input.text = "9999";
        create.Press();
        // Id 9999 has no item path, so nothing new is spawned.
        Assert.Single(Object.FindObjectsOfType<LootObject>());
    }
}
