/*
 * Drives the settings panel. Start copies each stored preference from PlayerPrefs onto its UI
 * control. The Change methods, called from those controls, write the new value back, save it at
 * once and push it to the running game: input system, audio mixers and quality level. The privacy
 * button is shown only for the Google_Store and Keniya publish modes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class Setting : MonoBehaviour
{
    public static Setting Instance;

    [Header("Language")]
    public ToggleGroup LanguageGP;
    [Header("Sensitivity")]
    public Slider sliderSensitivity;
    [Header("Quality")]
    public Toggle Toggle_Low, Toggle_Medum, Toggle_High;
    [Header("Sound")]
    public Toggle Sound;
    [Header("Music")]
    public Toggle Music;
    [Header("Control")]
    public Toggle ControlMode1, ControlMode2;
    [Space(10)]
    public GameObject Privacy;

    

    
    // Use this for initialization
    public void Start()
    {      
        InitLanguage();
        InitCameraSensitivity();
        InitControl();
        InItQuality();
        InitSound();
        InitMusic();


        if (SaveData.publish_mode == SaveData.Publish_Mode.Google_Store || SaveData.publish_mode == SaveData.Publish_Mode.Keniya)
        {
            Privacy.SetActive(true);
        }
        else
        {
            Privacy.SetActive(false);
        }            
    }

    public void ChangeLanguage()
    {
        //<<<<<<Languege Change>>>>>>//
        print(LanguageGP.ActiveToggles().FirstOrDefault().name);
        // The active toggle's object name picks the stored code: "En" 0, "Pe" 1, "Kn" 3, "Fr" 4;
        // any other name leaves the setting unchanged. Turning the panel off and on again runs
        // OnDisable and OnEnable on it and its children, so any of them that refresh in OnEnable
        // pick up the new language.
        switch (LanguageGP.ActiveToggles().FirstOrDefault().name)
        {
            case "En":
                PlayerPrefs.SetInt(SaveData.KeyLanguage, 0);
                PlayerPrefs.Save();
                gameObject.SetActive(false);
                gameObject.SetActive(true);                
                break;
            case "Pe":
                PlayerPrefs.SetInt(SaveData.KeyLanguage, 1);
                PlayerPrefs.Save();
                gameObject.SetActive(false);
                gameObject.SetActive(true);                
                break;
            case "Kn":
                PlayerPrefs.SetInt(SaveData.KeyLanguage, 3);
                PlayerPrefs.Save();
                gameObject.SetActive(false);
                gameObject.SetActive(true);                
                break;
            case "Fr":
                PlayerPrefs.SetInt(SaveData.KeyLanguage, 4);
                PlayerPrefs.Save();
                gameObject.SetActive(false);
                gameObject.SetActive(true);                
                break;
        }
    }

    public void InitLanguage()
    {
        //****** Init Languege ******//
        int Lang = PlayerPrefs.GetInt(SaveData.KeyLanguage, SaveData.DefultLanguage);
        // The group's children must be ordered by stored code, since the code is used directly as
        // the child index; with no stored value, SaveData.DefultLanguage picks the child.
        LanguageGP.transform.GetChild(Lang).GetComponent<Toggle>().isOn = true;
    }

    public void ChangeCameraSensitivity()
    {
        //<<<<<<Camera Sensetive Change>>>>>>//
        float sen = sliderSensitivity.value;
        PlayerPrefs.SetFloat(SaveData.KeyCameraSensitivity, sen);
        PlayerPrefs.Save();
        // Saved before being applied, so InitCameraSensitivity restores this same value next time.
        InputSystem.ControlSensitivity = sen;
    }

    public void InitCameraSensitivity()
    {
        //****** Init Camera Sensetive ******//
        float CameraSensetive = PlayerPrefs.GetFloat(SaveData.KeyCameraSensitivity);        
        // A missing key reads as 0, so the slider starts at 0 until a value has been saved.
        sliderSensitivity.value = CameraSensetive;
    }

    public void ChangeSound()
    {
        //<<<<<<Sound Change>>>>>>//
        bool sound = Sound.isOn;
        PlayerPrefs.SetInt(SaveData.KeySoundOnState, Convert.ToInt32(sound));
        PlayerPrefs.Save();
        // The exposed mixer parameter is set in decibels: 0 plays at full level and -80 is
        // effectively silent. The HUD mixer and the main mixer get the same value.
        MenuManager.instance.audioGameHud.SetFloat("volumeFX", sound ? 0 : -80);
        MenuManager.instance.audioGameMain.SetFloat("volumeFX", sound ? 0 : -80);
    }
    public void InitSound()
    {
        //****** Init Sound ******//
        bool sound = Convert.ToBoolean(PlayerPrefs.GetInt(SaveData.KeySoundOnState));
        // Stored as 1 or 0; a missing key reads as 0, so sound starts off until the player turns
        // it on.
        Sound.isOn = sound;
    }

    public void ChangeMusic()
    {
        //<<<<<<Music Change>>>>>>//
        bool sound = Music.isOn;
        PlayerPrefs.SetInt(SaveData.KeyMusicOnState, Convert.ToInt32(sound));
        PlayerPrefs.Save();
        MenuManager.instance.audioGameHud.SetFloat("volumeMusic", sound ? 0 : -80);
        MenuManager.instance.audioGameMain.SetFloat("volumeMusic", sound ? 0 : -80);
        // Besides the mixers, the menu music source is muted directly.
        MenuManager.instance.musicMenu.mute = !sound;
    }
    public void InitMusic()
    {
        //****** Init Music ******//
        bool music = Convert.ToBoolean(PlayerPrefs.GetInt(SaveData.KeyMusicOnState));
        Music.isOn = music;
    }

    public void ChangeControl()
    {
        //<<<<<<Control Change>>>>>>//
        bool control = ControlMode1.isOn;
        if (control)
        {
            PlayerPrefs.SetInt(SaveData.KeyControlState, 0); // On Mode
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt(SaveData.KeyControlState, 1); //On Off
            PlayerPrefs.Save();
        }
        // ControlMode1 on stores 0, otherwise 1, and the value is read back from PlayerPrefs for
        // InputSystem.ControlMode.
        InputSystem.ControlMode = PlayerPrefs.GetInt(SaveData.KeyControlState);
    }
    public void InitControl()
    {
        //****** Init Control ******//
        int Control = PlayerPrefs.GetInt(SaveData.KeyControlState);
        // Only 0 and 1 are handled, and any other stored value leaves both toggles as they are. A
        // missing key reads as 0, selecting ControlMode1.
        switch (Control)
        {
            case 0:
                ControlMode1.isOn = true;
                ControlMode2.isOn = false;
                break;
            case 1:
                ControlMode1.isOn = false;
                ControlMode2.isOn = true;
                break;
        }
    }

    public void SetQuality(int _value)
    {
        //<<<<<<<<< Quality >>>>>>>>>//
        PlayerPrefs.SetInt(SaveData.KeyQualityMode, _value);
        PlayerPrefs.Save();
        QualitySettings.SetQualityLevel(_value);
        // _value is expected as 0 Low, 1 Medium or 2 High, each paired with a DPI of 150, 200 or
        // 300. Another value is still saved and passed to QualitySettings, but it changes neither
        // the DPI nor a toggle.
        switch (_value)
        {
            case 0: //Low
                ScreenPro.ChangeDPI(150);
                Toggle_Low.isOn = true;
                break;
            case 1: //Med
                ScreenPro.ChangeDPI(200);
                Toggle_Medum.isOn = true;
                break;
            case 2: //High
                ScreenPro.ChangeDPI(300);
                Toggle_High.isOn = true;
                break;
        }
    }

    public void InItQuality()
    {
        // Only the toggle is restored here; QualitySettings and the DPI are not touched.
        int quality = PlayerPrefs.GetInt(SaveData.KeyQualityMode);
        switch (quality)
        {
            case 0: //Low
                Toggle_Low.isOn = true;
                break;
            case 1: //Med
                Toggle_Medum.isOn = true;
                break;
            case 2: //High
                Toggle_High.isOn = true;
                break;
        }
    }

    public void PrivacyPolicy()
    {
        Application.OpenURL("http://privacy.example/privacy-policy.html");
    }
}
