/*
 * Covers what a player can do with nearby objects. A fallen partner's ghost revives them. Objects
 * within reach glow and show a device-specific prompt. NPCs, notes and stories open panels with
 * localized, typed-out text. A building hides its roof while someone is inside. PanelUIManager
 * keeps cloned prompt panels per player, which Panel<T> finds by name and order. Players are
 * placed, or buttons pressed, and the engine loop steps before each check. Languages are switched
 * with LocalizationManager between checks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using I2.Loc;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class InteractableTests : EngineTest
{
    /// <summary>
    /// A plain sprite object of component T at (x, 0); the glow and prompt checks need the
    /// renderer.
    /// </summary>
    static T Obj<T>(float x) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = new Vector3(x, 0);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite();
        return go.AddComponent<T>();
    }

    static PlayerController NewPlayer(int i, float x, ControllerType device = ControllerType.Joystick)
    {
        // The last active device is set before the player is created, so its prompts use that
        // device's button labels.
        ReInput.players.GetPlayer(i).SetLastActiveController(device);
        var body = GameController.SharedInstance.CreatePlayer(i, i, ReInput.players.GetPlayer(i));
        body.transform.position = new Vector3(x, 0);
        return body.GetComponentInChildren<PlayerController>();
    }

    static void Press(string button = "Interaction") => Press(ReInput.players.GetPlayer(0), button);

    // The clones PanelUIManager made of a prompt template, in order (per-player ones: player 0's first).
    static T Panel<T>(string name, int n = 0) where T : Component =>
        PanelUIManager.SharedInstance.transform.Cast<Transform>().Where(t => t.name == name + "(Clone)").ElementAt(n).GetComponent<T>();

    /// <summary>
    /// An object counts as highlighted while its SpriteGlow is enabled.
    /// </summary>
    static bool Glows(Component c) => c.GetComponent<SpriteGlow.SpriteGlow>().enabled;
    /// <summary>
    /// True once SFXManager has recorded a sound of that name at any point in the test.
    /// </summary>
    static bool Played(string name) => SFXManager.SharedInstance.PlayedSounds.Any(s => s.name == name);

    [Fact]
    public void HoldingInteractionFiveSecondsOnAFallenPartnersGhostRevivesThem()
    {
        NewRoom();
        var game = GameController.SharedInstance;
        NewPlayer(0, 0);
        var fallen = NewPlayer(1, 4);
        game.StartGame();
        EngineLoop.Frame();
        // The partner survives, so the run is not over.
        fallen.Damage(new DamageInfo { sourceId = -1, damage = 999 });
        Assert.True(fallen.isDead && !game.IsGameOver);
        PlayerGhost ghost = null;
        Assert.True(EngineLoop.RunUntil(() => (ghost = Object.FindObjectOfType<PlayerGhost>()) != null, 2f));
        EngineLoop.Frame();
        // The ghost wears its character's skin and starts with the out_from_body animation; its
        // outline is off until someone is close.
        Assert.Equal(("ponpon_ghost", "out_from_body", false), (ghost.ghost.Skeleton.Skin.Name, ghost.ghost.AnimationState.GetCurrent(0).Animation.Name, ghost.ghostOutline.enabled));

        // The partner walks up: the outline lights; holding Interaction fills the heart over 5 s.
        var input = ReInput.players.GetPlayer(0);
        input.SetAxis("Horizontal", 1);
        // The partner walks toward the ghost until the outline shows, within a second.
        Assert.True(EngineLoop.RunUntil(() => ghost.ghostOutline.enabled, 1f));
        input.SetAxis("Horizontal", 0);
        input.SetButton("Interaction", true);
        EngineLoop.Run(2.5f);
        // Held 2.5 s of the 5 s, so the heart is half full.
        Assert.True(ghost.heartUI.gameObject.activeSelf && Mathf.Abs(ghost.heart.fillAmount - 0.5f) < 0.05f);
        // The rest of the 5 s, with a little slack, revives the player.
        Assert.True(EngineLoop.RunUntil(() => !fallen.isDead, 2.6f));
        EngineLoop.Frame();

        // The ghost is gone, the revived player briefly ignores damage and the revive sound was
        // played.
        Assert.True(ghost == null && fallen.isIgnoreDmg && Played("revive"));
        Assert.Equal(1f, fallen.PlayerHP);
        // The revived body has HP 1, every collider is switched back on and the one-handed weapon
        // slot is drawn again.
        Assert.All(fallen.CreatureObject.GetComponents<Collider2D>(), c => Assert.True(c.enabled));
        Assert.NotNull(fallen.GetComponentInParent<PlayerObject>().spine.skeleton.FindSlot("one_hand").Attachment);
        var steam = (NorbeVex.Steam)typeof(GameController).GetField("steam", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        // Each revive adds one to dead_medic_master.
        Assert.Equal(1, steam.GetProgress("dead_medic_master"));
        EngineLoop.Run(1.05f);
        // The damage immunity lasts about a second.
        Assert.False(fallen.isIgnoreDmg);
    }

    [Fact]
    public void EachPlayerHighlightsTheNearestObjectWithinTwoUnitsWithItsDevicePrompt()
    {
        NewRoom();
        var altar = Obj<Altar>(1);
        var diary = Obj<Diary>(3);
        var npc = Obj<NPC>(-6);
        var p0 = NewPlayer(0, 0, ControllerType.Keyboard);
        var p1 = NewPlayer(1, -5);
        EngineLoop.Frame();
        // Player 0 at x = 0 is 1 from the altar and 3 from the diary. Only the altar, within two
        // units, glows.
        Assert.True(Glows(altar) && !Glows(diary));

        // An NPC shows the chat icon above it instead; the prompt ("SetCustomUI" from UI data) follows the device.
        var icon0 = Panel<PlatformInteractionUI>("ChatIcon");
        var icon1 = Panel<PlatformInteractionUI>("ChatIcon", 1);
        // Player 1 at x = −5 is 1 from the NPC, so only the second chat icon (player 1's) shows,
        // at the NPC's info point.
        Assert.True(icon1.gameObject.activeSelf && !icon0.gameObject.activeSelf);
        Assert.Equal(npc.InfoPanelPos, icon1.transform.position);
        icon1.SetCustomUI(1);
        icon0.SetCustomUI(0);
        // The same prompt reads "X" for the joystick player and "E" for the keyboard player.
        Assert.Equal(("X", "E"), (icon1.buttonTip.text, icon0.buttonTip.text));

        // Moving on hands the highlight to the nearer one; the previous one is told "OnCancelHighlight".
        p0.transform.parent.position = new Vector3(2.4f, 0);
        p1.transform.parent.position = new Vector3(-9, 0);
        EngineLoop.Frame();
        // At 2.4 the diary is 0.6 away and the altar 1.4, so the diary takes the highlight. At −9
        // player 1 is 3 from the NPC, out of reach, so its icon hides.
        Assert.True(Glows(diary) && !Glows(altar) && !icon1.gameObject.activeSelf);

        // A disabled object leaves the room's list, so the altar is nearest; using it opens nothing.
        diary.gameObject.SetActive(false);
        Press();
        Assert.True(Glows(altar));
        // The altar opens neither a chat nor a story panel.
        Assert.False(Object.FindObjectsOfType<PanelChat>().Any() || Object.FindObjectsOfType<PanelStory>().Any());
    }

    [Fact]
    public void NpcsNotesAndStoriesShowTheirTermsInTheCurrentLanguage()
    {
        NewRoom();
        var npc = Obj<NPC>(1);
        npc.conversationList = new[] { "NPC/Hello" };
        NewPlayer(0, 0);
        EngineLoop.Frame();
        var chat = Panel<PanelChat>("Chat");
        Press();
        // Talking opens the chat panel at the NPC's info point, hides the chat icon and plays the
        // chat sound.
        Assert.True(chat.gameObject.activeSelf && !Panel<Transform>("ChatIcon").gameObject.activeSelf && Played("chat"));
        Assert.Equal(npc.InfoPanelPos, chat.transform.position);
        EngineLoop.Run(0.4f);
        // After 0.4 s only part of the line is typed.
        Assert.InRange(chat.msg.text.Length, 2, 6);
        EngineLoop.Run(0.6f);
        Assert.Equal("你好，冒險者！", chat.msg.text);
        EngineLoop.Run(2.9f);
        // Fully typed by 1 s, the line stays up until about 3.9 s and is gone by 4.1 s.
        Assert.True(chat.gameObject.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.False(chat.gameObject.activeSelf);

        // Released, it speaks its release line a second later, now in English.
        LocalizationManager.CurrentLanguage = "English";
        npc.gameObject.AddComponent<NPCReleaseAction>().releaseTalk = "NPC/Thanks";
        EngineLoop.Run(2.1f);
        // The release line is looked up in the language current when it is spoken.
        Assert.Equal("Thanks for letting me out!", chat.msg.text);

        // A diary opens the note panel half a unit over its info point, an adventure note 1 unit over itself.
        npc.gameObject.SetActive(false);
        var diary = Obj<Diary>(1);
        diary.intro = "Note/Diary";
        Press();
        // The note uses a second chat clone, not the NPC's.
        var note = Panel<PanelChat>("Chat", 1);
        Assert.Equal(diary.InfoPanelPos + new Vector3(0, 0.5f), note.transform.position);
        EngineLoop.Run(1f);
        Assert.Equal("The basement leaked again today.", note.msg.text);
        diary.gameObject.SetActive(false);
        var adventure = Obj<AdventureNote>(1);
        Press();
        // The adventure note at (1, 0) places the panel at (1, 1).
        Assert.Equal(new Vector3(1, 1), note.transform.position);

        // A story opens the story panel, translated again when the language changes, until any button.
        adventure.gameObject.SetActive(false);
        var story = Obj<AdventureStory>(1);
        story.story = "Story/Forest";
        var panel = Panel<PanelStory>("Story");
        Press();
        var text = panel.localizeText.GetComponent<Text>();
        Assert.Equal("The fruits of the forest woke up.", text.text);
        LocalizationManager.CurrentLanguage = "Chinese (Traditional)";
        // The open story re-translates as soon as the language changes.
        Assert.Equal("森林裡的果實醒了過來。", text.text);
        EngineLoop.Run(1f);
        Assert.True(panel.gameObject.activeSelf);
        Press("Fire");
        // After a second, any button, Fire here, closes it.
        Assert.False(panel.gameObject.activeSelf);

        // Another story read next stays open until the press after it.
        story.gameObject.SetActive(false);
        Obj<AdventureStory>(1).story = "Note/Diary";
        Press();
        // Opened while the language is Chinese, the story shows that term in Chinese, and the
        // press that opened it does not close it.
        Assert.Equal(("今天地下室又漏水了。", true), (text.text, panel.gameObject.activeSelf));
        Press();
        Assert.False(panel.gameObject.activeSelf);

        // A stick held as it opens leaves it open; tilted anew, it closes it.
        var stick = ReInput.players.GetPlayer(0);
        stick.SetAxis("UIVertical", 1);
        EngineLoop.Frame();
        Press();
        EngineLoop.Run(0.2f);
        // A stick already tilted when the panel opens does not close it, even 0.2 s later.
        Assert.True(panel.gameObject.activeSelf);
        stick.SetAxis("UIVertical", 0);
        EngineLoop.Frame();
        stick.SetAxis("UIVertical", 1);
        EngineLoop.Run(0.05f);
        // Released and tilted again, the stick closes it within 0.05 s.
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void ABuildingHidesItsRoofWhileAPlayerIsInsideAndThePromptPanelsShowTheirValues()
    {
        var house = new GameObject("House");
        var box = house.AddComponent<BoxCollider2D>();
        (box.isTrigger, box.size, box.offset) = (true, new Vector2(4, 4), new Vector2(0, 2));
        house.AddComponent<Animator>();
        var building = house.AddComponent<IndoorBuilding>();
        (building.ceiling, building.hideList) = (new GameObject("Roof"), new[] { new GameObject("Inside") });
        building.hideList[0].SetActive(false);
        var touch = house.AddComponent<SwitchTouchUI>().ui = new GameObject("TouchUI");
        var body = NewPlayer(0, 0).transform.parent;
        body.position = new Vector3(0, 1);
        EngineLoop.Run(0.1f);
        // Inside, the roof is hidden, the interior is shown and the touch prompt is off.
        Assert.True(!building.ceiling.activeSelf && building.hideList[0].activeSelf && !touch.activeSelf);
        body.position = new Vector3(0, -2);
        EngineLoop.Run(0.1f);
        Assert.True(building.ceiling.activeSelf && !building.hideList[0].activeSelf);
        // Leaving restores roof and interior and fires the GetOut trigger on the building's
        // Animator.
        Assert.Contains("GetOut", house.GetComponent<Animator>().triggerHistory);

        // Player 2's prompts (no player 2 closes them here); the message and core counter hide after 3 s and 1.5 s.
        var ui = PanelUIManager.SharedInstance;
        ui.ShowCostPanel(120, house, 1, Vector3.one);
        ui.ShowInfoPanel("NPC/Hello", house, 1, Vector3.one);
        var pistol = Object.Instantiate(Resources.Load<GameObject>("Prefab/Weapon/Pistol")).GetComponent<RangedWeapon>();
        ui.ShowRangedWeaponPanel(pistol, house, 1, Vector3.one);
        ui.ShowBossCore(3);
        var (msg, info, core) = (Panel<PanelMessage>("Message", 1), Panel<PanelWeaponInfo>("WeaponInfo", 2), Panel<UICoreCounter>("CoreCounter"));
        // The prompts show the price, the localized message and the core count.
        Assert.Equal(("120", "你好，冒險者！", "3"), (Panel<PanelCost>("Cost", 1).price.text, msg.msg.text, core.coreCount.text));
        // Weapon info shows the pistol's ammo as "remaining / reserve".
        Assert.Equal($"{pistol.ammo_remains} / {pistol.bullet_remains}", info.ammoInfo.text);
        Assert.True(info.damageBar[0].gameObject.activeSelf && core.counterAnimator.triggerHistory.Contains("GetCoin"));
        EngineLoop.Run(1.6f);
        // After 1.6 s the weapon panel has shrunk to 0.01, the boss-core counter has hidden and
        // the message is still up.
        Assert.Equal(new Vector3(0.01f, 0.01f, 0.01f), info.transform.localScale);
        Assert.True(msg.gameObject.activeSelf && !core.gameObject.activeSelf);
        EngineLoop.Run(1.5f);
        // The message hides by about 3.1 s.
        Assert.False(msg.gameObject.activeSelf);
    }
}
