/*
 * Keeps one persistent settings object that survives scene loads and stores the player's audio,
 * vibration and notification choices. all_GameSettings makes itself the static GameSettings
 * instance in Awake, destroys any later duplicate and applies the texture limit. Start loads
 * SettingData from all_GameSaveController, and each setter changes the shared static copy and
 * writes it back at once through SaveSetting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Serializable so the save controller can store it; the field initializers are the values used
/// until a load replaces them.
/// </summary>
[System.Serializable]
public class SettingData {
    public bool vibration = true;
    public bool music = true;
    public bool sound = true;
    public bool pushNotifications = true;

    public float musicVolume = 0.5f;
    public float soundVolume = 0.5f;

    public Language CurrentLanguage = Language.Invalid;
}
public class all_GameSettings : MonoBehaviour {
    public static all_GameSettings GameSettings { get; private set; }
    public TextureQuality textureQuality;
    public bool debug = true;
    public bool debugAI = true;
    public bool debugSkillController = true;
    public bool debugGameStateMachine = true;
    public bool debugGameLogic = true;
    public bool debugActionController = true;


    /// <summary>
    /// Static so the static Vibrate can read it without an instance; before Start loads, it holds
    /// the defaults.
    /// </summary>
    private static SettingData
        settingdata = new SettingData();

    void Awake()
    {
        if (GameSettings != null && GameSettings != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            GameSettings = this;

            // masterTextureLimit 0 means full-resolution textures and each step up halves them;
            // the cast uses the enum's underlying number.
            QualitySettings.masterTextureLimit = (int)textureQuality;

        }
    }

    void Start()
    {
        LoadSettings();
    }

    void LoadSettings()
    {
        settingdata = all_GameSaveController.GameSavemanager.LoadSettingData();
    }

    public bool IsMusicOn()
    {
        return settingdata.music;
    }

    public void TurnMusicOn()
    {
        settingdata.music = true;
        SaveSetting();
    }

    public void TurnMusicOff()
    {
        settingdata.music = false;
        SaveSetting();
    }

    public bool IsSoundOn()
    {
        return settingdata.sound;
    }

    public void TurnSoundOn()
    {
        settingdata.sound = true;
        SaveSetting();
    }

    public void TurnSoundOff()
    {
        settingdata.sound = false;
        SaveSetting();
    }


    public float GetMusicVolume()
    {
        return settingdata.musicVolume;
    }

    public void SaveMusicVolume(float newVolume)
    {
        settingdata.musicVolume = newVolume;
        SaveSetting();
    }

    public float GetSoundVolume()
    {
        return settingdata.soundVolume;
    }

    public void SaveSoundVolume(float newVolume)
    {
        settingdata.soundVolume = newVolume;
        SaveSetting();
    }

    public bool GetPushNotifications()
    {
        return settingdata.pushNotifications;
    }

    /// <summary>
    /// Reports the stored vibration flag; the empty if does nothing.
    /// </summary>
    public static bool Vibrate()
    {
        if (settingdata.vibration)
        {
        }

        return settingdata.vibration;
    }

    /// <summary>
    /// Copies the toggle's current isOn value, so despite the name this can also turn vibration
    /// off.
    /// </summary>
    public void TurnVibrationOn(Toggle btn)
    {
        settingdata.vibration = btn.isOn;
        SaveSetting();
    }

    public void TurnPushNotificationsOn(Toggle btn)
    {
        settingdata.pushNotifications = btn.isOn;
        SaveSetting();
    }

    private void SaveSetting()
    {
        // The language is all_LocalizationController's to save; the stored one is kept.
        settingdata.CurrentLanguage = all_GameSaveController.GameSavemanager.LoadSettingData().CurrentLanguage;
        all_GameSaveController.GameSavemanager.SaveSettingData(settingdata);
    }

}
