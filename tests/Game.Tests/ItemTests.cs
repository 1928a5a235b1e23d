/*
 * Drives item and weapon pick-up through real input and engine frames. Each test makes players
 * with GameController.CreatePlayer, drops loot at known spots, presses Rewired buttons, advances
 * time with EngineLoop, and then checks skeleton slots, HUD icons, panel messages and stats. A
 * fresh 20-wide room is built before every test. The static helpers read results back by searching
 * the scene for live components, so each assertion sees what the running game shows.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

public class ItemTests : EngineTest
{
    /// <summary>
    /// Every helper reaches the game through this one shared instance.
    /// </summary>
    static GameController Game => GameController.SharedInstance;

    // The room as its scene holds it: "Terrain" with LevelRoom, a painted tilemap and the pathfinder.
    public ItemTests()
    {
        // xUnit builds a new instance of the class for each test, so every test starts in its own
        // new room.
        NewRoom(20);
    }

    static Player In(int i) => ReInput.players.GetPlayer(i);

    /// <summary>
    /// Character is always 0 and i picks both the slot and the Rewired player. The joystick is
    /// marked as the last active controller before the player is created. The player is moved by
    /// its parent root, and one frame runs before the controller is handed back.
    /// </summary>
    static PlayerController NewPlayer(int i, float x = 0)
    {
        In(i).SetLastActiveController(ControllerType.Joystick);
        var pc = Game.CreatePlayer(0, i, In(i)).GetComponentInChildren<PlayerController>();
        pc.transform.parent.position = new Vector3(x, 0);
        EngineLoop.Frame();
        return pc;
    }

    // Loot lying in the room, as a chest drops it.
    static GameObject Loot(int id, float x = 0.5f)
    {
        // GenerateLoot only makes the object. Adding LootObject is what puts it on the floor, and
        // the tests read the removal of that component as the sign of a pick-up.
        var go = Game.GenerateLoot(id);
        go.transform.position = new Vector3(x, 0);
        go.AddComponent<LootObject>();
        return go;
    }

    /// <summary>
    /// Acts for player 0 unless a player is given.
    /// </summary>
    static void Press(string button, int player = 0) => Press(In(player), button);

    /// <summary>
    /// First throws when no HUD belongs to this controller.
    /// </summary>
    static UIPlayerHUD Hud(PlayerController pc) => Object.FindObjectsOfType<UIPlayerHUD>().First(h => h.Player == pc);
    /// <summary>
    /// Reads the attachment name in a named slot of the host's Spine skeleton. An empty hand reads
    /// as null.
    /// </summary>
    static string Slot(PlayerController pc, string s) => pc.GetComponentInParent<HostObject>().spine.Skeleton.FindSlot(s).Attachment?.Name;
    /// <summary>
    /// Only icons whose object is active are kept, in their given order, so a hidden slot drops out
    /// of the array.
    /// </summary>
    static string[] Shown(IEnumerable<Image> icons) => icons.Where(i => i.gameObject.activeSelf).Select(i => i.sprite.name).ToArray();
    static string[] Messages() => Object.FindObjectsOfType<PanelMessage>().Select(p => p.msg.text).ToArray();
    static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;
    /// <summary>
    /// Single throws unless exactly one weapon info panel exists.
    /// </summary>
    static string WeaponName() => Object.FindObjectsOfType<PanelWeaponInfo>().Single().weaponName.GetComponent<Text>().text;

    [Fact]
    public void InteractionFillsTwoWeaponSlotsAndTheItemSlotAndUseItemThrowsTheBomb()
    {
        var pc = NewPlayer(0);
        var hud = Hud(pc);
        var pistol = pc.CurrentWeapon.gameObject;
        // A new player holds the pistol one-handed, has nothing in two_hands, and the save key
        // manual_pistol already reads 1.
        Assert.Equal(("pistol", null, 1), (Slot(pc, "one_hand"), Slot(pc, "two_hands"), SCSaveData.SharedInstance.GetInt("manual_pistol")));
        var gun = Loot(1002);
        Press("Interaction");
        // The pick-up strips LootObject from the gun. Because the machine gun is two-handed, the
        // one-hand slot is left empty.
        Assert.Null(gun.GetComponent<LootObject>());
        Assert.Equal((null, "machine_gun"), (Slot(pc, "one_hand"), Slot(pc, "two_hands")));
        Assert.Equal(new[] { "pistol", "machine_gun" }, Shown(hud.weaponIcons));
        // Switching goes back to the pistol, the first of the two weapon slots.
        Press("SwitchWeapon");
        Assert.Equal(("pistol", "pistol"), (pc.CurrentWeapon.keyName, hud.currentWeaponIcon.sprite.name));

        // A third weapon drops the one in hand back into the room at the player's feet.
        // Standing at a weapon on the floor shows its name in the current language.
        Loot(2001);
        // One frame lets the weapon lying nearby raise its info panel before its name is read.
        EngineLoop.Frame();
        Assert.Equal("劍", WeaponName());
        Press("Interaction");
        Assert.Equal(new[] { "machine_gun", "sword" }, Shown(hud.weaponIcons));
        Assert.Equal(("sword", "sword"), (Slot(pc, "one_hand"), hud.currentWeaponIcon.sprite.name));
        // The dropped pistol is the same object as before. It is loot again, visible, and lies
        // exactly at the player's position.
        Assert.True(pistol.GetComponent<LootObject>() && pistol.GetComponent<Renderer>().enabled && pistol.transform.position == pc.transform.position);
        // The panel's text follows CurrentLanguage only after a frame has passed.
        LocalizationManager.CurrentLanguage = "English";
        EngineLoop.Frame();
        Assert.Equal("Pistol", WeaponName());

        // The bomb is held hidden and thrown along the facing direction (right) with a "knock".
        pc.transform.parent.position = new Vector3(5, 0);
        // The player stands at 5 and the bomb lies at 5.5, so the bomb is near and the pistol at
        // the origin is left behind.
        Loot(3003, 5.5f);
        Press("Interaction");
        Assert.Equal("bomb", hud.itemIcon.sprite.name);
        // The held item's renderer is disabled.
        Assert.False(pc.currentActiveItem.GetComponent<Renderer>().enabled);
        Press("UseItem");
        // The throw plays on track 1 of the host skeleton.
        Assert.Equal("knock", pc.GetComponentInParent<HostObject>().spine.state.GetCurrent(1).Animation.Name);
        EngineLoop.Run(0.3f);
        // After 0.3 s the only bomb has passed 5.5, the spot it was picked from, so it moved
        // right.
        Assert.True(Object.FindObjectsOfType<Bomb>().Single().transform.position.x > 5.5f);
    }

    [Fact]
    public void AnItemRechargesFasterWithItemCDSpeedAndTheHealAreaHealsForItsDuration()
    {
        var pc = NewPlayer(0);
        var body = pc.GetComponentInParent<PlayerObject>();
        Loot(3006);
        Press("Interaction");
        // HP is lowered below max before use so that healing can be measured.
        body.HP = 50;
        Press("UseItem");
        EngineLoop.Run(3.2f);
        // 3.2 s after use, HP has gone from 50 to 80 and the heal area is gone.
        Assert.Equal((80f, 0), (body.HP, Count<AreaHeal>()));

        // The 10 s cooldown is not over after 5 s; the badge doubles the recharge, so it is 2.5 s later.
        EngineLoop.Run(1.8f);
        // This press comes 5 s after the first use, inside the 10 s cooldown, so no area appears.
        Press("UseItem");
        Loot(3011);
        Press("Interaction");
        // Worked example: the remaining 5 s at speed 2 needs 2.5 s. At 2.3 s the item is still not
        // ready, and at 2.6 s it is.
        EngineLoop.Run(2.3f);
        Press("UseItem");
        Assert.Equal((2f, 0), (pc.itemCDSpeed, Count<AreaHeal>()));
        EngineLoop.Run(0.3f);
        Press("UseItem");
        Assert.Equal(1, Count<AreaHeal>());
    }

    // A still enemy: a hurt box on the Enemy layer and a controller.
    static CreatureObject Enemy(Vector3 pos)
    {
        var go = new GameObject("Enemy") { layer = LayerMask.NameToLayer("Enemy") };
        go.SetActive(false);
        (go.transform.position, go.AddComponent<BoxCollider2D>().isTrigger) = (pos, true);
        var co = go.AddComponent<CreatureObject>();
        (co.HPMax, co.HP, co.spine) = (100, 100, go.AddComponent<SkeletonAnimation>());
        (co.spine.skeletonDataAsset, co.spine.AnimationName) = (Resources.Load<SkeletonDataAsset>("Spine/Enemy"), "idle");
        // The controller sits on a child object under the enemy.
        new GameObject("Controller").AddComponent<CreatureController>().transform.SetParent(go.transform, false);
        go.SetActive(true);
        return co;
    }

    [Fact]
    public void PetsFollowTheirMasterAttackNearEnemiesAndGoWithTheMaster()
    {
        var pc = NewPlayer(0);
        Loot(3007);
        Press("Interaction");
        Press("UseItem");
        var rabbit = Object.FindObjectsOfType<GearRabbit>().Single();
        // The player walks right for 1 s, then stands for 1.5 s so the rabbit can settle beside
        // them.
        In(0).SetAxis("Horizontal", 1);
        EngineLoop.Run(1f);
        In(0).SetAxis("Horizontal", 0);
        EngineLoop.Run(1.5f);
        Assert.True(pc.transform.position.x > 4);
        Assert.InRange(Vector3.Distance(rabbit.transform.position, pc.transform.position), 1.5f, 2.5f);

        // The enemy stands 3 units past the rabbit. HP between 50 and 95 after 2 s means it was
        // hit at least once.
        var enemy = Enemy(rabbit.transform.position + new Vector3(3, 0));
        EngineLoop.Run(2f);
        Assert.InRange(enemy.HP, 50, 95);
        // Destroying the master's root takes the rabbit with it within a frame. Unity's == reports
        // a destroyed object as null.
        Object.Destroy(pc.transform.parent.gameObject);
        EngineLoop.Frame();
        Assert.True(rabbit == null);

        // The toad lands on a floor tile by its master and hurts what is near for 4 s, then breaks.
        var p2 = NewPlayer(1, -10);
        // GetLoot hands the toad straight to player 1, with no floor and no Interaction.
        Assert.True(p2.GetLoot(Game.GenerateLoot(3008)));
        // The target stands right on player 1, so it is within the toad's reach.
        var target = Enemy(p2.transform.position);
        Press("UseItem", 1);
        var toad = Object.FindObjectsOfType<GearToad>().Single();
        Assert.True(Vector3.Distance(toad.transform.position, p2.transform.position) < 1.5f);
        EngineLoop.Run(5f);
        Assert.InRange(target.HP, 80, 92);
        // After 5 s, past the 4 s of damage, the toad's object is inactive.
        Assert.False(toad.gameObject.activeSelf);
    }

    [Fact]
    public void ConsumablesApplyShowTheirMessageAndGoButAnAmmoSupplyAWeaponCantTakeStays()
    {
        // The English message texts are matched below.
        LocalizationManager.CurrentLanguage = "English";
        var pc = NewPlayer(0);
        var hud = Hud(pc);
        var body = pc.GetComponentInParent<PlayerObject>();
        (body.HP, pc.Money) = (50, 7);
        var potion = Loot(3001);
        Press("Interaction");
        // The potion is destroyed once it has been used.
        Assert.True(potion == null);
        Assert.Contains("HP restored", Messages());
        Loot(3009);
        Press("Interaction");
        Assert.Contains("Max energy up", Messages());
        // The HP bar reads 0.8 of max, and the money text still shows the 7 set above.
        Assert.Equal((0.8f, "7"), (hud.hpBar.fillAmount, hud.moneyText.text));
        Assert.InRange(hud.energyBar.fillAmount, 0.66f, 0.68f);

        // A full pistol refuses it, and so does a sword, with the melee tip.
        var ammo = Loot(3002);
        Press("Interaction");
        Assert.Contains("Ammo is full", Messages());
        // The sword goes straight into the hand, so the next Interaction offers the box to a melee
        // weapon.
        Assert.True(pc.GetLoot(Game.GenerateLoot(2001)));
        LocalizationManager.CurrentLanguage = "Chinese (Traditional)";
        Press("Interaction");
        Assert.Contains("近戰武器不需要彈藥", Messages());
        // Both refusals leave the box lying as loot.
        Assert.NotNull(ammo.GetComponent<LootObject>());

        Press("SwitchWeapon");
        var pistol = (RangedWeapon)pc.CurrentWeapon;
        (pistol.ammo_remains, pistol.bullet_remains) = (0, 1);
        Press("Interaction");
        // The supply refills the pistol to 48 in reserve and 8 loaded, and the box is destroyed.
        Assert.Equal((48, 8), (pistol.ammo_remains, pistol.bullet_remains));
        Assert.Contains("彈藥補充完畢", Messages());
        Assert.True(ammo == null);
    }

    [Fact]
    public void BadgesChangeTheirStatUpToThreeAndTheHUDShowsThem()
    {
        var p1 = NewPlayer(0);
        var p2 = NewPlayer(1, 10);
        var host = p1.GetComponentInParent<HostObject>();
        // Three different badges are picked up from the floor in turn.
        foreach (int id in new[] { 3004, 3005, 3010 })
        {
            Loot(id);
            Press("Interaction");
        }
        Assert.Equal(0.15f, host.baseCrit, 0.001f);
        Assert.Equal((120f, 120f, 6f), (host.HPMax, host.HP, p1.MoveSpeed));
        Assert.Equal(new[] { "badge_crit_up", "badge_hp_up", "badge_speed_up" }, Shown(Hud(p1).badgeIcons));

        // A fourth, on a shop stand, is refused with BadgeFull and costs nothing.
        var stand = new GameObject("Stand");
        stand.transform.position = new Vector3(0.5f, 0);
        Game.GenerateLoot(3014).transform.SetParent(stand.transform, false);
        stand.GetComponentInChildren<Badge>().gameObject.AddComponent<SaleItem>();
        (p1.Money, p2.Money) = (100, 100);
        Press("Interaction");
        Assert.True(Hud(p1).badgeWarning.activeSelf);
        // Neither money nor speed changes.
        Assert.Equal((100, 6f), (p1.Money, p1.MoveSpeed));

        // Badges 3012 and 3013 on p2 change the game-wide upgradeLoot and upgradeMoney, not a
        // per-player value.
        Assert.True(p2.GetLoot(Game.GenerateLoot(3012)) && p2.GetLoot(Game.GenerateLoot(3013)));
        Assert.Equal((1, 1.5f), (Game.upgradeLoot, Game.upgradeMoney));
        stand.transform.position = new Vector3(10.5f, 0);
        Press("Interaction", 1);
        // p2 had two badges, so this is its third. It pays 20 of its 100, gets its speed badge,
        // and shows three icons.
        Assert.Equal((80, 5.5f, 3), (p2.Money, p2.MoveSpeed, Shown(Hud(p2).badgeIcons).Length));

        // A fourth on the floor stays there: "no_money", the warning, and no haste.
        EngineLoop.Run(1.1f);
        var floor = Loot(3014);
        Press("Interaction");
        // Lacking money, the floor badge keeps its LootObject.
        Assert.True(floor.GetComponent<LootObject>() && Hud(p1).badgeWarning.activeSelf);
        // no_money is the most recent sound played.
        Assert.Equal(("no_money", 6f, 3), (SFXManager.SharedInstance.PlayedSounds.Last().name, p1.MoveSpeed, Shown(Hud(p1).badgeIcons).Length));
    }
}
