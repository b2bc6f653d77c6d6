/*
 * Exposes feature unlocks and on/off toggles as boolean properties stored in PlayerPrefs as the
 * ints 1 and 0, under keys from Constants.PlayerPrefsKeys; every read and write goes straight to
 * PlayerPrefs.
 */
using UnityEngine;

public static class MyPlayerPrefs
{
    #region Unlockables

    public static bool IsQuickSpinUnlocked
    {
        get { return GetBoolForKey(Constants.PlayerPrefsKeys.QuickSpinUnlocked); }
        set {
            SetBoolForKey(Constants.PlayerPrefsKeys.QuickSpinUnlocked, value);
        }
    }

    public static bool IsAutoSpinUnlocked
    {
        get { return GetBoolForKey(Constants.PlayerPrefsKeys.AutoplayUnlocked); }
        set {
            SetBoolForKey(Constants.PlayerPrefsKeys.AutoplayUnlocked, value);
        }
    }

    public static bool IsMaxBetUnlocked
    {
        get { return GetBoolForKey(Constants.PlayerPrefsKeys.MaxBetUnlocked); }
        set { SetBoolForKey(Constants.PlayerPrefsKeys.MaxBetUnlocked, value); }
    }

    #endregion

    #region Toggles

    public static bool IsQuickSpinOn
    {
        get { return GetBoolForKey(Constants.PlayerPrefsKeys.QuickSpinOn); }
        set { SetBoolForKey(Constants.PlayerPrefsKeys.QuickSpinOn, value); }
    }

    public static bool IsAudioOn
    {
        // Audio is the only setting here that reads as on when its key has never been set.
        get { return GetBoolForKey(Constants.PlayerPrefsKeys.AudioOn, true); }
        set { SetBoolForKey(Constants.PlayerPrefsKeys.AudioOn, value); }
    }

    #endregion

    #region Private

    private static bool GetBoolForKey(string key, bool defaultValue = false)
    {
        // An absent key returns defaultValue as 1 or 0.
        var intValue = PlayerPrefs.GetInt(key, defaultValue ? 1 : 0);
        // Any stored value other than 1 reads as false.
        return intValue == 1;
    }

    private static void SetBoolForKey(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    #endregion
}
