/*
 * Loads the intro video scene until the FirstVideo key exists, and the main menu otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoLevel : MonoBehaviour
{
	private void End()
	{
		if (!PlayerPrefs.HasKey("FirstVideo"))
		{
			SceneManager.LoadScene("FirstVideo");
		}
		else
		{
			SceneManager.LoadScene("MainMenus");
		}
	}
}
