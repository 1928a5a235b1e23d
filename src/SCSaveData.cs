/*
 * A lazily created singleton that wraps Unity's PlayerPrefs for settings and unlock flags. It
 * defines the preference key names, offers typed get and set helpers, and reads the shop unlock
 * flags into fields when a new game starts. Save forces PlayerPrefs to write the pending changes.
 */
using UnityEngine;

public class SCSaveData
{
    private static SCSaveData instance;
    public static SCSaveData SharedInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new SCSaveData();
            }
            return instance;
        }
    }

    public static string LANGUAGE = "GameLanguage";

    public static string SCREEN_WIDTH = "Screenmanager Resolution Width";
    public static string SCREEN_HEIGHT = "Screenmanager Resolution Height";
    public static string SCREEN_FULL = "Screenmanager Is Fullscreen mode";

    public static string TUTORIAL_PLAYED = "TUTORIAL_PLAYED";
    public static string DIFFICULTY_LEVEL = "DIFFICULTY_LEVEL";

    public static string BGM_VOLUME = "BGM_VOLUME";
    public static string SFX_VOLUME = "SFX_VOLUME";
    public static string SHAKE_VOLUME = "SHAKE_VOLUME";

    public enum DataKey
    {
        WeaponShop,
        BadgeShop,
        PiggyBank,
        BossCore
    }

    public bool HasWeaponShop;
    public bool HasBadgeShop;
    public bool HasPiggyBank;

    public void NewGameSetup()
    {
        // Enum names double as the keys, so renaming a DataKey member orphans its saved value; any
        // nonzero stored int counts as unlocked.
        HasWeaponShop = GetInt(DataKey.WeaponShop.ToString()) == 0 ? false : true;
        HasBadgeShop = GetInt(DataKey.BadgeShop.ToString()) == 0 ? false : true;
        // The piggy bank is available regardless of the saved data.
        HasPiggyBank = true;
    }

    public void ResetAllData()
    {
        // Only the two shop flags are cleared; the settings, PiggyBank and BossCore keys are kept.
        PlayerPrefs.DeleteKey(DataKey.WeaponShop.ToString());
        PlayerPrefs.DeleteKey(DataKey.BadgeShop.ToString());
    }

    public void Save()
    {
        PlayerPrefs.Save();
    }

    public void SetInt(string key, int level)
    {
        PlayerPrefs.SetInt(key, level);
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public string GetString(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public bool GetBool(string key)
    {
        // Booleans are stored as 1 or 0, and a missing key reads as false.
        return PlayerPrefs.GetInt(key, 0) == 0 ? false : true;
    }
    public void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public float GetFloat(string key, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }



}
