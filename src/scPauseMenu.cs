/*
 * Pause menu that restores the sound, music and camera sensitivity controls from PlayerPrefs on
 * Awake and writes each change back. The sound and music toggles store their state as 1 or 0. Each
 * toggle sets its exposed parameter on both mixers to 0 when on or -80 when off, and the music
 * toggle also mutes the menu music source. The sensitivity value is saved and pushed to
 * InputSystem.ControlSensitivity.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;


public class scPauseMenu : MonoBehaviour
{
	[Header("Sound Sourse")]
	public AudioSource musicMenu;

	public AudioMixer audioGameHud;

	public AudioMixer audioGameMain;

	public Slider CameraSensitivityImage;

	[Header("Sound")]
	public Toggle Sound;

	[Header("Music")]
	public Toggle Music;

    [HideInInspector]
	public float cameraSensitivity;

	public void BackToMainMenu()
	{
		gameObject.SetActive(false);
		GameClass.current.LevelIsDone = false;
		scInGameMenu.Instance.ShowFinalResult();
    }


	private void Awake()
	{
		// A missing key reads as 0, so both toggles start off on first run.
		Music.isOn = Convert.ToBoolean(PlayerPrefs.GetInt(SaveData.KeyMusicOnState));
		Sound.isOn = Convert.ToBoolean(PlayerPrefs.GetInt(SaveData.KeySoundOnState));
		CameraSensitivityImage.value = PlayerPrefs.GetFloat(SaveData.KeyCameraSensitivity);
    }

    public void Resume()
	{
		GameManager.UnPause();
    }

    public void ChangeSound()
    {
        bool isOn = Sound.isOn;
        PlayerPrefs.SetInt(SaveData.KeySoundOnState, Convert.ToInt32(isOn));
        audioGameHud.SetFloat("volumeFX", isOn ? 0 : -80);
        audioGameMain.SetFloat("volumeFX", isOn ? 0 : -80);

    }

    public void ChangeMusic()
    {
        bool isOn = Music.isOn;
        PlayerPrefs.SetInt(SaveData.KeyMusicOnState, Convert.ToInt32(isOn));
        audioGameHud.SetFloat("volumeMusic", isOn ? 0 : -80);
        audioGameMain.SetFloat("volumeMusic", isOn ? 0 : -80);
        this.musicMenu.mute = !isOn;

    }

    public void ChangeCameraSensitivity()
    {
        float value = this.CameraSensitivityImage.value;
        PlayerPrefs.SetFloat(SaveData.KeyCameraSensitivity, value);
        PlayerPrefs.Save();
        InputSystem.ControlSensitivity = value;
    }
}
