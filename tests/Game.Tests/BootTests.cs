/*
 * Boots the game by adding a SplashScene and running the engine loop, then checks the active
 * scene, the saved and current language, the screen resolution, and what the GameController
 * singleton sets up and keeps across a scene load.
 */
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : EngineTest
{
    static string BootAndWait(float seconds)
    {
        new GameObject("SplashScene").AddComponent<SplashScene>();
        EngineLoop.Run(seconds);
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void FirstRunChoosesTheLanguageSetsTheResolutionAndLoadsTheTutorialAfterOneSecond()
    {
        PlayerPrefs.SetInt(SCSaveData.SCREEN_WIDTH, 1280);
        PlayerPrefs.SetInt(SCSaveData.SCREEN_HEIGHT, 720);

        // Not yet loaded at 0.9 s but loaded after the 0.2 s below, at 1.1 s, so the tutorial must
        // load between the two.
        Assert.NotEqual("Tutorial", BootAndWait(0.9f));
        Assert.Equal("English", PlayerPrefs.GetString("GameLanguage"));
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);

        EngineLoop.Run(0.2f);
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnUnknownSystemLanguageFallsBackToTheFirstOfTheSource()
    {
        // Japanese is expected to be missing from the localization source, so the first language
        // of GetAllLanguages must be the one saved.
        Application.systemLanguage = SystemLanguage.Japanese;
        BootAndWait(0.1f);
        Assert.Equal(LocalizationManager.GetAllLanguages()[0], PlayerPrefs.GetString("GameLanguage"));
    }

    [Fact]
    public void AfterTheTutorialTheBasementIsLoaded()
    {
        PlayerPrefs.SetInt(SCSaveData.TUTORIAL_PLAYED, 1);
        Assert.Equal("Basement", BootAndWait(1.1f));
    }

    [Fact]
    public void GameControllerComesUpFromItsPrefabWithWhatInitMakes()
    {
        PlayerPrefs.SetInt(SCSaveData.DIFFICULTY_LEVEL, 1);

        GameController game = GameController.SharedInstance;
        Assert.NotNull(game.GetComponent<SceneTransition>());
        Assert.Equal(1, game.DifficultyLevel);
        Assert.False(game.settingMenu.activeSelf);
        Assert.False(game.tutorialMenu.activeSelf);
        Assert.NotNull(game.manualUI);

        // itemData is private, so it is read by reflection; ids 1001 and 3001 must resolve to the
        // weapon and item prefab paths.
        var items = (ItemDataManager)typeof(GameController).GetField("itemData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        Assert.Equal("Prefab/Weapon/Pistol", items.GetItemPath(1001));
        Assert.Equal("Prefab/Item/HealPotion", items.GetItemPath(3001));

        game.MakeAchievement("clear_normal_mode");
        var steam = (NorbeVex.Steam)typeof(GameController).GetField("steam", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        Assert.True(steam.IsUnlocked("clear_normal_mode"));

        // After the Basement loads, the same controller must stay the singleton with its menus
        // intact, and one frame later the scene's EventSystem and enemy radar must exist.
        SceneManager.LoadScene("Basement");
        EngineLoop.Frame();
        Assert.Same(game, GameController.SharedInstance);
        Assert.True(game.settingMenu != null && game.manualUI != null);
        Assert.NotNull(Object.FindObjectOfType<EventSystem>());
        Assert.NotNull(Object.FindObjectOfType<UIEnemyRadar>());
    }
}
