/*
 * Drives the pause menu and the settings panel inside a running game and checks what they change:
 * time scale, music, cursor, open UI and saved preferences. StartRun builds a one-player run with
 * forest music. PressMenu sends the Menu button and finds the pause menu it opens. The local Press
 * finds a named child Button under a UI object and presses it. The last test restarts the engine
 * with EngineLoop.Reset to check that the saved settings are applied and shown on the next start.
 */
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PauseSettingsTests : EngineTest
{
    /// <summary>
    /// The player is created before StartGame is called. The forest music is started so the tests
    /// can watch it pause and resume.
    /// </summary>
    static GameController StartRun()
    {
        var game = GameController.SharedInstance;
        game.CreatePlayer(0, 0, ReInput.players.GetPlayer(0));
        game.StartGame();
        BGMManager.SharedInstance.PlayBGM(LevelType.Forest);
        return game;
    }

    static UIPauseMenu PressMenu()
    {
        Press(ReInput.players.GetPlayer(0), "Menu");
        return Object.FindObjectOfType<UIPauseMenu>();
    }

    /// <summary>
    /// path is a Transform.Find path relative to ui, such as "ScreenMode/Previous". If the child or
    /// its Button is missing, a NullReferenceException fails the test.
    /// </summary>
    static void Press(GameObject ui, string path) => ui.transform.Find(path).GetComponent<Button>().Press();

    [Fact]
    public void MenuPausesOnceThePauseMenuOpensSettingsAndResumeUndoesIt()
    {
        var game = StartRun();
        Assert.False(Cursor.visible);

        var menu = PressMenu();
        var bgm = BGMManager.SharedInstance;
        Assert.True(game.pauseCamera.activeSelf && menu != null && game.IsPausingGame);
        Assert.True(Time.timeScale == 0 && bgm.IsPaused && Cursor.visible && UIManager.SharedInstance.IsUIExist());
        // The menu's character keeps moving on real time while the game is paused.
        var track = menu.GetComponentInChildren<SkeletonAnimation>().state.GetCurrent(0);
        // Time.timeScale is 0 here, so a track time gain above 0.4 over 0.5 s shows that the menu
        // animation runs on unscaled time.
        float before = track.TrackTime;
        EngineLoop.Run(0.5f);
        Assert.True(track.TrackTime - before > 0.4f);

        // A second Menu press returns the same menu and keeps the game paused instead of toggling
        // it off.
        Assert.Same(menu, PressMenu());
        Assert.True(game.IsPausingGame && Time.timeScale == 0 && bgm.IsPaused);

        menu.buttons[1].Press();
        // Opening settings with button 1 disables the resume button, button 0, until Back closes
        // the panel.
        Assert.True(game.settingMenu.activeSelf && !menu.buttons[0].interactable);
        Press(game.settingMenu, "Back");
        Assert.True(!game.settingMenu.activeSelf && menu.buttons[0].interactable && Cursor.visible);
        // Nothing was saved before, so the resolution shown, the current one, is saved.
        Assert.True(PlayerPrefs.GetInt(SCSaveData.SCREEN_WIDTH) == 1920 && PlayerPrefs.GetInt(SCSaveData.SCREEN_HEIGHT) == 1080);

        menu.buttons[0].Press();
        // Resume hides the pause camera and the menu and clears the pause flag. It also restores
        // time scale 1, unpauses the music and hides the cursor again.
        Assert.False(game.pauseCamera.activeSelf || menu.gameObject.activeSelf || game.IsPausingGame);
        Assert.True(Time.timeScale == 1 && bgm.IsPlaying && !bgm.IsPaused && !Cursor.visible);
        Assert.False(UIManager.SharedInstance.IsUIExist());
    }

    [Fact]
    public void PauseMenuRestartsOnRunningTimeOrGoesBackToTheBasement()
    {
        var game = StartRun();
        // Button 2 restarts the run. After one frame, time runs again, the players list is empty
        // and the RestartProcess scene is active.
        PressMenu().buttons[2].Press();
        EngineLoop.Frame();
        Assert.True(Time.timeScale == 1 && !game.IsPausingGame && game.IsPlaying && game.players.Count == 0);
        Assert.Equal("RestartProcess", SceneManager.GetActiveScene().name);

        // A player is created again because the restart left none. Button 3 then ends the run as
        // game over and clears the players.
        game.CreatePlayer(0, 0, ReInput.players.GetPlayer(0));
        PressMenu().buttons[3].Press();
        Assert.True(!game.IsPlaying && game.IsGameOver && game.players.Count == 0);
    }

    [Fact]
    public void SettingsStepWithinLimitsApplySaveOnCloseAndAreShownAndAppliedOnTheNextStart()
    {
        var settings = GameController.SharedInstance.settingMenu;
        settings.SetActive(true);
        Text res = settings.transform.Find("Resolution/Label").GetComponent<Text>();
        Assert.Equal("1920 X 1080", res.text);

        Press(settings, "ScreenMode/Previous");
        Assert.False(Screen.fullScreen);
        // The screen mode is saved at once, unlike the sound settings below. The default of 1
        // makes the assertion fail if the key was never written.
        Assert.Equal(0, PlayerPrefs.GetInt(SCSaveData.SCREEN_FULL, 1));
        Assert.Equal("Settings/Windowed", settings.transform.Find("ScreenMode/Label").GetComponent<I2.Loc.Localize>().Term);

        // Distinct sizes of width 800 or more, in order; the steps stop at both ends.
        var shown = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 7; i++)
        {
            // The first press goes to the smallest size and the next six step upward. The last
            // three labels show that the top size holds at the end of the list.
            Press(settings, i == 0 ? "Resolution/Previous" : "Resolution/Next");
            shown.Add(res.text);
        }
        Assert.Equal("800 X 600,1280 X 720,1366 X 768,1600 X 900,1920 X 1080,1920 X 1080,1920 X 1080", string.Join(",", shown));
        // Two steps down from 1920 X 1080 reach 1366 X 768, which is applied at once in windowed
        // mode.
        Press(settings, "Resolution/Previous");
        Press(settings, "Resolution/Previous");
        Assert.True(Screen.width == 1366 && Screen.height == 768 && !Screen.fullScreen);

        var sfx = settings.GetComponentInChildren<GUIListSFX>();
        // Nine steps down stop at -80, and one step up gives -70, so each step is 10. The mixer's
        // SFXVolume follows the slider straight away.
        for (int i = 0; i < 9; i++) Press(settings, "SFX/Previous");
        Assert.Equal(-80f, sfx.slider.value);
        Press(settings, "SFX/Next");
        sfx.mixer.GetFloat("SFXVolume", out float volume);
        Assert.Equal(-70f, volume);
        Press(settings, "Shake/Next");
        Press(settings, "Shake/Previous");
        Assert.Equal(0.8f, CameraShakeEffect.ShakeVolume, 4);
        // Sound and shake are held only in memory until Back is pressed, so SFX_VOLUME is not
        // written yet.
        Assert.False(PlayerPrefs.HasKey(SCSaveData.SFX_VOLUME));

        Press(settings, "Back");
        Assert.True(PlayerPrefs.GetInt(SCSaveData.SCREEN_WIDTH) == 1366 && PlayerPrefs.GetInt(SCSaveData.SCREEN_HEIGHT) == 768);
        Assert.Equal(-70f, PlayerPrefs.GetFloat(SCSaveData.SFX_VOLUME));
        Assert.Equal(0.8f, PlayerPrefs.GetFloat(SCSaveData.SHAKE_VOLUME), 4);

        // The next start applies the saved sound, shake and screen mode; reopened, each row shows its saved value.
        EngineLoop.Reset();
        // ShakeVolume is overwritten first, so the 0.8 read afterwards can only come from the
        // saved preference.
        CameraShakeEffect.ShakeVolume = 1;
        settings = GameController.SharedInstance.settingMenu;
        // Passing true includes inactive children, because the settings menu is closed after the
        // reset.
        sfx = settings.GetComponentInChildren<GUIListSFX>(true);
        sfx.mixer.GetFloat("SFXVolume", out volume);
        Assert.True(volume == -70f && !Screen.fullScreen);
        Assert.Equal(0.8f, CameraShakeEffect.ShakeVolume, 4);
        settings.SetActive(true);
        Assert.Equal("1366 X 768", settings.transform.Find("Resolution/Label").GetComponent<Text>().text);
        Assert.Equal("Settings/Windowed", settings.transform.Find("ScreenMode/Label").GetComponent<I2.Loc.Localize>().Term);
        Assert.Equal(-70f, sfx.slider.value);
        Assert.Equal(0.8f, settings.GetComponentInChildren<GUIListShake>().slider.value, 4);
    }
}
