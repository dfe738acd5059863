/*
 * Holds the in-game results, continue and pause panels behind a lazy singleton. The first Instance
 * access with no live instance instantiates the Results prefab from Resources. Awake registers the
 * object and mutes its music according to the saved setting.
 */
using UnityEngine;

public class scInGameMenu : MonoBehaviour {
	static scInGameMenu _instance;
	public GameObject FinalResult, ContinueMenu, PauseMenu;
    public AudioSource musicMenu;
    public static scInGameMenu Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = Instantiate(Resources.Load("Results") as GameObject).GetComponent<scInGameMenu>();
			}
			return _instance;
		}
	}
	void Awake()
	{
		_instance = this;
        bool MusicOnState = System.Convert.ToBoolean(PlayerPrefs.GetInt(SaveData.KeyMusicOnState));
        musicMenu.mute = !MusicOnState;
    }
    public void ShowContinueMenu()
    {
		ContinueMenu.SetActive (true);
    }
    public void ShowFinalResult()
    {
		ContinueMenu.SetActive (false);
		FinalResult.SetActive (true);
    }
    public void ShowPauseMenu()
    {
		PauseMenu.SetActive (true);
    }
}
