/*
 * Checks shops, sellers, the piggy bank and saved unlocks through player 0's Interaction button.
 * NewPlayer builds a safe LevelRoom with no exits before starting the game. At moves the player's
 * body to a spot and runs a frame so nearby objects react, and Pay sets the player's money and
 * then presses Interaction. Sale slots are sprite objects with CenterShow spaced 3 units apart,
 * and Of reads the first matching component under a slot. Sounds lists the names SFXManager has
 * played, which tells a sale from a refusal.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using I2.Loc;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests : EngineTest
{
    static Player In => ReInput.players.GetPlayer(0);

    static PlayerController NewPlayer()
    {
        // The room is tagged Terrain and has an AstarPath, and the game starts only after player 0
        // is created.
        var (lr, game) = (new GameObject { tag = "Terrain" }.AddComponent<LevelRoom>(), GameController.SharedInstance);
        (lr.isSafeRoom, lr.exitList) = (true, new List<RoomExit>());
        lr.gameObject.AddComponent<AstarPath>();
        var pc = game.CreatePlayer(0, 0, In).GetComponentInChildren<PlayerController>();
        game.StartGame();
        EngineLoop.Frame();
        return pc;
    }
    /// <summary>
    /// Moves the parent body, not the controller itself, to (x, −1).
    /// </summary>
    static void At(PlayerController pc, float x) { pc.transform.parent.position = new Vector3(x, -1); EngineLoop.Frame(); }
    static void Press() => Press(In, "Interaction");
    static void Pay(PlayerController pc, int money) { pc.Money = money; Press(); }
    static string[] Sounds => SFXManager.SharedInstance.PlayedSounds.Select(s => s.name).ToArray();
    static GameObject Obj(float x, float y = 0, GameObject parent = null)
    {
        var go = new GameObject();
        go.AddComponent<SpriteRenderer>().sprite = new Sprite();
        go.transform.SetParent(parent?.transform);
        go.transform.position = new Vector3(x, y);
        return go;
    }
    /// <summary>
    /// Makes n slots at x, x + 3, x + 6 and so on.
    /// </summary>
    static GameObject[] Slots(float x, int n) => Enumerable.Range(0, n).Select(i => Obj(x + 3 * i).AddComponent<CenterShow>().gameObject).ToArray();
    static T New<T>() where T : Component => new GameObject().AddComponent<T>();
    static T Of<T>(GameObject slot) => slot.GetComponentInChildren<T>();

    [Fact]
    public void ShopsStockTheirShelvesAndSellOnlyForEnoughMoney()
    {
        var pc = NewPlayer();
        var (gun, badges, pro) = (New<GunShop>(), New<BadgeShop>(), New<ProGun>());
        (gun.saleSlot, pro.saleSlot) = (Slots(0, 4), Slots(40, 2));
        badges.gadgetList = new[] { "CritUp", "HPUp", "SpeedUp" }.Select(n => Resources.Load<GameObject>("Prefab/Item/Badge" + n)).ToArray();
        badges.saleSlot = Slots(20, 3);
        EngineLoop.Frame();
        // Weapons of loot level 1 or 99, three different badges on sale, free pro guns.
        Assert.All(gun.saleSlot.Concat(pro.saleSlot), s => Assert.Contains(Of<Weapon>(s).id, new[] { 1001, 2001 }));
        Assert.Equal(3, badges.saleSlot.Select(s => Of<SaleItem>(s).GetComponent<Badge>().id).Distinct().Count());
        // Pro gun slots hold loot with no SaleItem, so those guns cost nothing.
        Assert.All(pro.saleSlot, s => Assert.True(Of<LootObject>(s) && !Of<SaleItem>(s)));

        // Near a stand its price and weapon info are shown (the only active prompts), placed in the world.
        var weapon = Of<Weapon>(gun.saleSlot[0]);
        At(pc, 0);
        var ui = PanelUIManager.SharedInstance;
        var (cost, info) = (ui.GetComponentInChildren<PanelCost>(), ui.GetComponentInChildren<PanelWeaponInfo>());
        // For the stand at x = 0, the price 10 sits at (0.8, 0.05) and the weapon info sits at (0,
        // 0.7).
        Assert.Equal(("10", weapon.keyName, new Vector3(0.8f, 0.05f), new Vector3(0, 0.7f)),
            (cost.price.text, info.weaponName.Term, cost.transform.position, info.transform.position));

        int refused = 0; pc.MoneyNotEnough += () => refused++;
        // 5 is below the price of 10, so the money stays, MoneyNotEnough fires once, no_money
        // plays and the weapon stays on sale.
        Pay(pc, 5);
        Assert.Equal((5, 1, "no_money", true), (pc.Money, refused, Sounds.Last(), (bool)weapon.GetComponent<SaleItem>()));
        // 25 buys it (25 − 10 = 15), the weapon goes into the player's hand, and it loses its
        // SaleItem.
        Pay(pc, 25);
        Assert.Equal((15, weapon, true, false), (pc.Money, pc.CurrentWeapon, Sounds.Contains("use_money"), (bool)weapon.GetComponent<SaleItem>()));
    }

    [Fact]
    public void SellersDropTheirGoodsAsLootAfterAPurchase()
    {
        var pc = NewPlayer();
        var potion = Resources.Load<GameObject>("Prefab/Item/HealPotion");
        var a = Obj(0).AddComponent<Autoseller>();
        a.gameObject.AddComponent<Animator>();
        (a.sellItem, a.outPosition) = (potion.GetComponent<Item>(), Obj(0, 1, a.gameObject));
        At(pc, 0);
        // 30 is refused and 60 buys (60 − 50 = 10), so the price is 50, and the animator records
        // NoMoney and then Sell.
        Pay(pc, 30); Pay(pc, 60);
        Assert.Equal((10, "NoMoney,Sell"), (pc.Money, string.Join(",", a.GetComponent<Animator>().triggerHistory)));

        // The "Sell" animation event: the loot hops out, pickable once landed.
        a.DropNewItem();
        var drop = Object.FindObjectOfType<HealItem>();
        (Vector3, bool) Drop() => (drop.transform.position, drop.GetComponent<LootObject>());
        // The drop starts at outPosition (0, 1) without a LootObject. After 1.05 s it has landed
        // at y = −0.5 and can be picked up.
        Assert.Equal((new Vector3(0, 1), false), Drop());
        EngineLoop.Run(1.05f);
        Assert.Equal((new Vector3(0, -0.5f), true), Drop());

        // The hamburger machine drops a copy of its prefab after its squash.
        var h = Obj(10).AddComponent<AutosellerHamburger>();
        (h.sellItem, h.outPosition) = (potion, Obj(10, 1, h.gameObject));
        At(pc, 10);
        Pay(pc, 50);
        EngineLoop.Run(1.8f);
        // Paying exactly 50 empties the purse. The two LootObjects are the landed potion and the
        // hamburger machine's copy.
        Assert.Equal((0, 2), (pc.Money, Object.FindObjectsOfType<LootObject>().Length));
    }

    static PiggyBank Piggy()
    {
        var (go, text) = (Obj(0), New<Text>());
        go.AddComponent<BreakableObject>().HP = 1;
        var bank = go.AddComponent<PiggyBank>();
        (bank.panel, bank.moneyValue) = (Obj(0, 0, go).AddComponent<RectTransform>(), New<Text>());
        (bank.depositText, bank.sfx, bank.maxTerm) = (text.gameObject.AddComponent<Localize>(), go.AddComponent<SoundMod>(), "Shop/PiggyBankFull");
        EngineLoop.Frame();
        return bank;
    }

    [Fact]
    public void PiggyBankTakesTenAtATimeUpTo200KeepsItAcrossRunsAndPaysOutWhenBroken()
    {
        LocalizationManager.CurrentLanguage = "English";
        var pc = NewPlayer();
        var bank = Piggy();
        pc.Money = 205;
        // 205 allows 20 deposits of 10, reaching the 200 cap and leaving 5. The 21st press is
        // refused with no_money and the full-bank text.
        for (int i = 0; i < 21; i++) Press();
        Assert.Equal((5, "200/200", 200), (pc.Money, bank.moneyValue.text, PlayerPrefs.GetInt("PiggyBank")));
        Assert.Equal(("The piggy bank is full", "no_money"), (bank.depositText.GetComponent<Text>().text, Sounds.Last()));

        // Quit; next run, broken, it pays the 200 out (40 gold coins) once.
        Application.Quit(); EngineLoop.Reset();
        NewPlayer();
        // After the reset the deposit is still in PlayerPrefs. Breaking the rebuilt bank (HP 1,
        // damage 1) pays the 200 out as 40 active coins, 5 each.
        Piggy().GetComponent<BreakableObject>().Damage(new DamageInfo { damage = 1 });
        Assert.Equal(40, Object.FindObjectsOfType<Coin>().Count(c => c.gameObject.activeSelf));
        // Paying out clears the saved amount and HasPiggyBank.
        Assert.Equal((0, false), (PlayerPrefs.GetInt("PiggyBank"), SCSaveData.SharedInstance.HasPiggyBank));
    }

    [Fact]
    public void UnlocksAreSavedAtOnceAndResetClearsOnlyTheShopUnlocks()
    {
        NewPlayer();
        var save = SCSaveData.SharedInstance;
        // The first Towser kill saves WeaponShop and drops a chest, the second neither.
        for (int kill = 0; kill < 2; kill++)
        {
            var boss = Object.Instantiate(Resources.Load<GameObject>("Prefab/Boss/Towser")).GetComponent<Towser>();
            EngineLoop.Frame();
            boss.isWeak = true;
            // isWeak is set first, then 300 damage from source −1 kills the boss, and 3 s lets its
            // death play out.
            boss.Damage(new DamageInfo { sourceId = -1, damage = 300 });
            EngineLoop.Run(3f);
            // Assert.Single passes on both rounds, so the second kill added no chest.
            Assert.Single(Object.FindObjectsOfType<TreasureChest>());
        }
        // WeaponShop is already in the PlayerPrefs file, before any quit.
        Assert.Contains("\"WeaponShop\"", File.ReadAllText(Application.persistentDataPath + "/PlayerPrefs.json"));
        var cage = New<BreakCallbackSave>();
        (cage.key, cage.level) = (SCSaveData.DataKey.BadgeShop, 2);
        // Breaking the cage saves BadgeShop at level 2.
        cage.OnBreak();

        // Next start, without quitting.
        EngineLoop.Reset();
        // The loader exists before NewPlayer starts the game, and it turns successGO on because
        // WeaponShop is saved.
        var loader = New<SaveLoader>();
        (loader.saveKey, loader.successGO) = (SCSaveData.DataKey.WeaponShop, new GameObject());
        loader.successGO.SetActive(false);
        NewPlayer();
        Assert.True(loader.successGO.activeSelf && save.HasWeaponShop && save.HasBadgeShop);

        save.SetInt("PiggyBank", 50); save.SetInt("BossCore", 2);
        string Keys() => string.Join(",", new[] { "WeaponShop", "BadgeShop", "PiggyBank", "BossCore" }.Select(k => save.GetInt(k)));
        Assert.Equal("1,2,50,2", Keys());
        // The reset and the new-game setup zero the two shop keys, while PiggyBank and BossCore
        // keep 50 and 2.
        save.ResetAllData(); save.NewGameSetup();
        Assert.False(save.HasWeaponShop || save.HasBadgeShop);
        Assert.Equal("0,0,50,2", Keys());
    }
}
