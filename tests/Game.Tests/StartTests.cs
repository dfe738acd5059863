/*
 * Runs the start-up flow from the Logo scene and checks the active scene name, the Ctrl_Logo
 * objects and PlayerPrefs at set times. A "FirstVideo" key in PlayerPrefs decides whether the
 * first-launch video plays. Host.Reset followed by Scenes.Register stands for a new launch that
 * keeps that key. The static settings the tests change (publish_mode, reachability, quitRequested)
 * are set back afterwards so later tests start from the defaults.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Logo (internet check, logos) → FirstVideo on the first launch → MainMenus; Loader between scenes.</summary>
public class StartTests : GameTest
{
	static string Active => SceneManager.GetActiveScene().name;

	[Fact]
	public void FirstLaunchPlaysTheVideoAfterTheLogosAndASecondLaunchGoesStraightToTheMenu()
	{
		Host.LoadFirstScene("Logo");
		Host.Run(1.9f);
		Assert.True(Scenes.CtrlLogo.HaveInternet);
		Assert.True(Scenes.CtrlLogo.Logo_Zalvonex.activeSelf);
		Assert.False(Scenes.CtrlLogo.Mssage_Quit.activeSelf);

		// The logo clip ends at 2 s; LogoLevel picks the first-launch video over Ctrl_Logo's menu.
		Host.Run(0.2f);
		Assert.Equal("FirstVideo", Active);
		Assert.False(PlayerPrefs.HasKey("FirstVideo"));
		// The video takes under 3.6 s, and the flag is written as 1 only once it hands over to
		// MainMenus.
		Host.Run(3.6f);
		Assert.Equal("MainMenus", Active);
		Assert.Equal(1, PlayerPrefs.GetInt("FirstVideo"));

		// The next launch: the stored flag skips the video.
		Host.Reset();
		// Scenes must be registered again after Host.Reset before Logo can load.
		Scenes.Register();
		Host.LoadFirstScene("Logo");
		Host.Run(2.1f);
		Assert.Equal("MainMenus", Active);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheKeniyaStoreGoesToTheMenuOnceTheConnectionCheckAnswers()
	{
		SaveData.publish_mode = SaveData.Publish_Mode.Keniya;
		try
		{
			Host.LoadFirstScene("Logo");
			// In this store mode the menu is active within 0.1 s, with no logo wait.
			Host.Run(0.1f);
			Assert.Equal("MainMenus", Active);
			Assert.Empty(Host.Errors);
		}
		finally { SaveData.publish_mode = SaveData.Publish_Mode.Google_Store; }
	}

	[Fact]
	public void WithoutAConnectionTheLogoStaysOnTheQuitMessageAndTryAgainReloadsIt()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		Host.LoadFirstScene("Logo");
		Host.Run(0.1f);
		Ctrl_Logo first = Scenes.CtrlLogo;
		Assert.False(first.HaveInternet);
		Assert.True(first.Mssage_Quit.activeSelf);

		// The logos end, but nothing is loaded while the message is shown.
		Host.Run(5f);
		Assert.Equal("Logo", Active);
		Assert.False(first.Logo_Zalvonex.activeSelf);
		Assert.True(first.Logo_Infinity_War.activeSelf);

		try
		{
			first.Mssage_Quit.transform.Find("Quit").GetComponent<Button>().onClick.Invoke();
			// Reset in finally so that a failed assert does not leave the quit request set for
			// later tests.
			Assert.True(Application.quitRequested);
		}
		finally { Application.quitRequested = false; }

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		first.Mssage_Quit.transform.Find("TryAgain").GetComponent<Button>().onClick.Invoke();
		// TryAgain reloads Logo, so a new Ctrl_Logo instance appears. It now sees the connection
		// and, with no stored flag, reaches FirstVideo after the 2 s logos.
		Host.Run(0.1f);
		Assert.NotSame(first, Scenes.CtrlLogo);
		Assert.True(Scenes.CtrlLogo.HaveInternet);
		Assert.False(Scenes.CtrlLogo.Mssage_Quit.activeSelf);
		Host.Run(2.1f);
		Assert.Equal("FirstVideo", Active);
	}

	[Fact]
	public void LoaderOpensTheStoredSceneAndWithNoneMenuLevelLeavesIt()
	{
		Host.LoadFirstScene("Logo");
		LevelLoader.Load("MainMenus");
		Host.Step(0.02f);
		// Load always goes through the Loader scene for one step before the target opens.
		Assert.Equal("Loader", Active);
		Host.Step(0.02f);
		Assert.Equal("MainMenus", Active);

		LevelLoader.Load(string.Empty);
		// An empty name leaves Loader active for as long as it runs, until MenuLevel.GotoMenu
		// picks a scene.
		Host.Run(0.5f);
		Assert.Equal("Loader", Active);
		Object.FindObjectOfType<MenuLevel>().GotoMenu("MainMenus");
		Host.Step(0.02f);
		Assert.Equal("MainMenus", Active);
	}
}
