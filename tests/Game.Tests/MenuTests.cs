/*
 * Launches the main menu scene with chosen saved data and a chosen publishing store. Each test
 * then drives the menu by taps, toggles and direct calls and checks the panel text, pages,
 * settings, energy, rewards, messages and mission start. Menu sets the store before loading,
 * because launch behaviour depends on it. Later calls to Menu relaunch the scene over the same
 * PlayerPrefs, which tests how saved values and a finished level's results carry across launches.
 * The test class re-implements IDisposable to restore the screen size, store and quit flag before
 * the base cleanup runs. Shown and Mixers read the message text and the volumes of both audio
 * mixers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuTest;
using States = MenuManager.States;
using Store = SaveData.Publish_Mode;

/// <summary>Main menu: panel, pages, settings, energy, daily reward, messages, starting a mission.</summary>
public class MenuTests : GameTest, IDisposable
{
	static string Active => SceneManager.GetActiveScene().name;
	static MenuManager M => Scenes.Menu;
	static GameData.Weapons_Menu Items => GameData.instance.weapons_menu;

	/// <summary>
	/// Captured when the test object is built, before any menu can change the resolution.
	/// </summary>
	readonly (int, int) screen = (Screen.width, Screen.height);

	public MenuTests() { GameClass.Reset(); }

	/// <summary>
	/// The explicit re-implementation makes this the Dispose that xUnit calls through IDisposable.
	/// It must still call the base Dispose last so the host is reset and the prefs folder is
	/// deleted.
	/// </summary>
	void IDisposable.Dispose()
	{
		(Screen.width, Screen.height) = screen;   // the menu's quality setting changes the resolution
		// Tests run one at a time and share these statics, so the store and the quit flag are put
		// back for the next test.
		SaveData.publish_mode = Store.Google_Store;
		Application.quitRequested = false;
		Dispose();
	}

	/// <summary>Loads the main menu (a launch of the menu scene) and runs it until its Start calls are done.</summary>
	static void Menu(Store store = Store.Google_Store)
	{
		SaveData.publish_mode = store;
		Host.LoadFirstScene("MainMenus");
		Host.Run(0.2f);
	}

	static (float, float) Mixers(string name)
	{
		// Returns the same exposed parameter from the HUD and main mixers. This shows whether a
		// setting reached both of them.
		Scenes.MixerHud.GetFloat(name, out float hud);
		Scenes.MixerMain.GetFloat(name, out float main);
		return (hud, main);
	}

	/// <summary>
	/// Null means no message is open, so asserting null checks that a message was closed.
	/// </summary>
	static string Shown => Scenes.Message.OBJMessage.activeSelf ? Scenes.Message.txtMassage.text : null;

	[Fact]
	public void PanelShowsCoinsEnergyAndNameAndRaisesSeveralLevelsKeepingTheRestOfTheXp()
	{
		SaveData.Coin = 1234;
		SaveData.Current_Energy = 3;
		SaveData.Current_Xp = 10 + 21 + 33 + 5;   // thresholds from level 0: 10, 21, 33, then 46
		Menu();
		MainMenu p = Scenes.Panel;

		Assert.Equal(("1234", "3", ""), (p.txtcoin.text, Scenes.Energy.txtEnergy.text, p.txtUserName.text));
		// The 69 xp pass the thresholds 10, 21 and 33, which makes level 3 with 5 xp left over.
		// The next threshold is 46, and that becomes the slider's maximum.
		Assert.Equal(("03", "5", "46"), (p.txtLvl.text, p.txtXp.text, p.txtXPC.text));
		Assert.Equal((46f, 5f), (p.sliderXp.maxValue, p.sliderXp.value));
		// The level-up is written back to SaveData, not only displayed.
		Assert.Equal((3, 5, 33), (SaveData.Level, SaveData.Current_Xp, SaveData.XpCO));

		// A saved name redraws the panel, laid out through Fa.
		SaveData.UserName = "سارا";
		Assert.Equal(Fa.Fix("سارا"), p.txtUserName.text);
		Assert.NotEqual("سارا", p.txtUserName.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FirstLaunchWritesAndAppliesDefaultsAndGivesWeaponZeroLaterLaunchesApplyTheSavedSettings()
	{
		InputSystem.ControlSensitivity = 1f;
		// Non-default values are set before launch so the test can show that the first launch
		// overwrites them.
		InputSystem.ControlMode = 9;
		Menu();
		Assert.Equal((0, 2.5f, 1), (PlayerPrefs.GetInt(SaveData.KeyLanguage), PlayerPrefs.GetFloat(SaveData.KeyCameraSensitivity), PlayerPrefs.GetInt(SaveData.KeyQualityMode)));
		Assert.Equal((2.5f, 0), (InputSystem.ControlSensitivity, InputSystem.ControlMode));
		Assert.Equal((0f, 0f), Mixers("volumeFX"));
		Assert.Equal((0f, 0f), Mixers("volumeMusic"));
		Assert.False(M.musicMenu.mute);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.True(Scenes.Setting.Toggle_Medum.isOn);
		Assert.True(M.iconShop.activeSelf);
		// Weapon 0 is owned with 300 rounds after a first launch. Weapon 1 is not given.
		Assert.Equal((true, 300), (Items.weapon[0].IsOwned, Items.weapon[0].CurrentBullet));
		Assert.False(Items.weapon[1].IsOwned);

		Items.weapon[0].CurrentBullet = 7;
		PlayerPrefs.SetFloat(SaveData.KeyCameraSensitivity, 4f);
		PlayerPrefs.SetInt(SaveData.KeyControlState, 1);
		PlayerPrefs.SetInt(SaveData.KeySoundOnState, 0);
		PlayerPrefs.SetInt(SaveData.KeyMusicOnState, 0);
		PlayerPrefs.SetInt(SaveData.KeyQualityMode, 2);
		// Second launch: the saved prefs are applied, and the weapon's 7 rounds are kept, not
		// refilled to 300.
		Menu();
		Assert.Equal((4f, 1), (InputSystem.ControlSensitivity, InputSystem.ControlMode));
		// Off means −80 on both mixers for each channel.
		Assert.Equal((-80f, -80f), Mixers("volumeFX"));
		Assert.Equal((-80f, -80f), Mixers("volumeMusic"));
		Assert.True(M.musicMenu.mute);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(7, Items.weapon[0].CurrentBullet);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PagesOpenAndBackOrEscapeReturnsAndBackOnTheMainPageAsksToQuit()
	{
		Menu();
		Tap("btnSetting");
		Assert.Equal((false, true), (M.PageMain.activeSelf, M.PageSetting.activeSelf));
		M.GoToPageWeapons();
		Assert.Equal((false, true), (M.PageSetting.activeSelf, M.PageWeapons.activeSelf));
		// Back pops one page: from weapons to settings. Escape then pops from settings to main.
		M.Back();
		Assert.Equal((true, false), (M.PageSetting.activeSelf, M.PageWeapons.activeSelf));
		Escape();
		Assert.Equal((true, false), (M.PageMain.activeSelf, M.PageSetting.activeSelf));

		// Profile opens over the main page; going back saves and hides it.
		Tap("btnProfile");
		Assert.Equal((true, true), (M.PageMain.activeSelf, M.PageProfile.activeSelf));
		Tap("btnSave");
		Assert.Equal((true, false), (M.PageMain.activeSelf, M.PageProfile.activeSelf));

		Escape();
		// On the main page Escape opens the quit prompt instead of popping. Answering No leaves
		// only the MainMenu state on the stack.
		Assert.Equal((true, true), (M.PageMain.activeSelf, M.PageQuit.activeSelf));
		Tap("btnNo");
		Assert.Equal((true, false), (M.PageMain.activeSelf, M.PageQuit.activeSelf));
		Assert.Equal(new[] { States.MainMenu }, M.stackState);
		M.ShowQuit();
		Tap("btnYes");
		Assert.True(Application.quitRequested);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StoresSwapTheShopIconLoadTheirPrefabsAndMciHasNoShop()
	{
		Menu(Store.MCI);
		// This store hides the shop icon, swaps the chest icon's sprite and size, and loads only
		// its own store component.
		Assert.False(M.iconShop.activeSelf);
		Assert.Same(M.sp_iconChest, M.iconChest.GetComponent<Image>().sprite);
		Assert.Equal(new Vector2(290, 120), M.iconChest.GetComponent<RectTransform>().sizeDelta);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<Api_Zalvonex>());
		Assert.Null(UnityEngine.Object.FindObjectOfType<MTN>());
		Assert.Equal(1, PlayerPrefs.GetInt(SaveData.KeyLanguage));   // the store's default language
		M.GoToPageShop();
		// Opening the shop under this store does not open the page. It shows the no-shop message
		// instead.
		Assert.False(M.PageShop.activeSelf);
		Assert.Equal(LanguageManager.Translate("keymsgnoshop"), Shown);

		SaveData.DayOfYear_MTN = SaveData.DayOfYear;   // no daily reward message over the page
		Menu(Store.MTN);
		Assert.True(M.iconShop.activeSelf);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MTN>());
		Assert.Null(UnityEngine.Object.FindObjectOfType<Api_Zalvonex>());
		Tap("iconShop");
		Assert.Equal((false, true), (M.PageMain.activeSelf, M.PageShop.activeSelf));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SettingsShowTheSavedChoicesAndEachChangeIsSavedAndApplied()
	{
		Menu();
		Tap("btnSetting");
		Host.Step(0.02f);
		Setting s = Scenes.Setting;
		Toggle Lang(string code) => s.LanguageGP.transform.Find(code).GetComponent<Toggle>();
		Text title = s.transform.Find("Title").GetComponent<Text>();
		Assert.True(Lang("En").isOn);
		Assert.Equal((2.5f, true, true, true, true), (s.sliderSensitivity.value, s.ControlMode1.isOn, s.Toggle_Medum.isOn, s.Sound.isOn, s.Music.isOn));
		Assert.True(s.Privacy.activeSelf);
		Assert.Equal("Settings", title.text);
		int mediumWidth = Screen.width;

		Lang("Pe").isOn = true;
		Assert.Equal(1, PlayerPrefs.GetInt(SaveData.KeyLanguage));
		// Choosing the Pe language re-translates the title from its fa_value through Fa.Fix and
		// switches to the Persian font.
		Assert.Equal(Fa.Fix(Scenes.Language.items.Find(i => i.key == "keysetting").fa_value), title.text);
		Assert.Same(Scenes.Language.faFont, title.font);
		s.sliderSensitivity.value = 4f;
		Assert.Equal((4f, 4f), (PlayerPrefs.GetFloat(SaveData.KeyCameraSensitivity), InputSystem.ControlSensitivity));
		s.ControlMode2.isOn = true;
		Assert.Equal((1, 1), (PlayerPrefs.GetInt(SaveData.KeyControlState), InputSystem.ControlMode));
		s.Toggle_High.isOn = true;
		Assert.Equal((2, 2), (PlayerPrefs.GetInt(SaveData.KeyQualityMode), QualitySettings.GetQualityLevel()));
		Assert.Equal(mediumWidth * 3 / 2, Screen.width);   // 300 dpi against the medium 200
		s.Sound.isOn = false;
		// Sound off silences effects on both mixers but leaves music at 0. Music off then silences
		// music and mutes the menu music source.
		Assert.Equal((0, (-80f, -80f), (0f, 0f)), (PlayerPrefs.GetInt(SaveData.KeySoundOnState), Mixers("volumeFX"), Mixers("volumeMusic")));
		s.Music.isOn = false;
		Assert.Equal((0, (-80f, -80f), true), (PlayerPrefs.GetInt(SaveData.KeyMusicOnState), Mixers("volumeMusic"), M.musicMenu.mute));
		s.Privacy.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("http://privacy.example/privacy-policy.html", Application.lastOpenedUrl);

		// The next launch shows the saved choices; this store has no privacy link.
		Menu(Store.MCI);
		Tap("btnSetting");
		Host.Step(0.02f);
		s = Scenes.Setting;
		Assert.True(Lang("Pe").isOn);
		// The relaunch under another store reads every saved choice back into its control.
		Assert.Equal((4f, true, true, false, false), (s.sliderSensitivity.value, s.ControlMode2.isOn, s.Toggle_High.isOn, s.Sound.isOn, s.Music.isOn));
		Assert.False(s.Privacy.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EnergyComesBackForTimeClosedAndOverTimeUpToTheCapAndAMissionSpendsOne()
	{
		SaveData.Current_Energy = 1;
		PlayerPrefs.SetString("TimerGenerator_" + SaveData.KeyValueEnergy + "_closeTimer", DateTime.Now.AddSeconds(-650).ToString());
		Menu();
		// 650 s closed is two whole 300 s periods, so energy goes from 1 to 3.
		Assert.Equal("3", Scenes.Energy.txtEnergy.text);   // two whole periods of 300 s, 50 s kept

		Tap("btnPlay");
		Assert.Equal((2, "2"), (SaveData.Current_Energy, Scenes.Energy.txtEnergy.text));
		// The closed timestamp was written in one culture and is read under fa-IR. Energy must
		// still parse, or the load would fail.
		CultureInfo.CurrentCulture = new CultureInfo("fa-IR");   // closed in one culture, opened in another
		Host.Run(0.1f);
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Assert.Equal("Jungle", Active);

		Menu();
		// Energy is 2 after the spend. The 50 s kept plus 250 s complete one period, giving 3.
		// Then 900 s gives three more, which is capped at 5.
		Host.Run(250f, 1f);
		Assert.Equal("3", Scenes.Energy.txtEnergy.text);
		Host.Run(900f, 1f);
		Assert.Equal((5, "5"), (SaveData.Current_Energy, Scenes.Energy.txtEnergy.text));
	}

	[Fact]
	public void EachStoreGivesItsDailyCoinsOncePerServerDayWithAMessage()
	{
		SaveData.DayOfYear_MTN = SaveData.DayOfYear - 1;
		Menu(Store.MTN);
		// The daily coins for this store are 200, taking 5000 to 5200. The same message shows the
		// amount with the collect button.
		Assert.Equal(5200, SaveData.Coin);
		Assert.Contains("200", Shown);
		Assert.Same(Scenes.Message.icons[0], Scenes.Message.icon.sprite);
		Assert.Equal("keybtncollect", Scenes.Message.txtMassageBtn.GetComponent<LanguageText>().key);
		Tap("btnMessage");
		Assert.Equal(("5200", null), (Scenes.Panel.txtcoin.text, Shown));

		// Relaunching on the same server day gives nothing and shows no message.
		Menu(Store.MTN);   // the same day: nothing more
		Assert.Equal((5200, null), (SaveData.Coin, Shown));
		Menu(Store.MCI);   // MCI only for a registered player
		Assert.Equal(5200, SaveData.Coin);
		SaveData.Registre_MCI = true;
		Menu(Store.MCI);
		// Once registered this store gives 250 (5200 → 5450). The next store gives 200 (→ 5650),
		// and the default store gives none.
		Assert.Equal(5450, SaveData.Coin);
		Menu(Store.Hw_IN);
		Assert.Equal(5650, SaveData.Coin);
		Menu(Store.Google_Store);
		Assert.Equal((5650, null), (SaveData.Coin, Shown));
	}

	[Fact]
	public void MessagesShowKeysCountsAndRawTextAndTheirButtonsRunTheirActions()
	{
		Menu();
		Message msg = Scenes.Message;
		msg.Show_Message(5, 0, 3);
		// The third argument chooses the icon index; here icons[3] is shown.
		Assert.Equal((LanguageManager.Translate("keymsgnoammo"), "OK"), (Shown, msg.txtMassageBtn.text));
		Assert.Same(msg.icons[3], msg.icon.sprite);
		// An open message pushes a Message state over MainMenu, and closing it pops that state.
		Assert.Equal(new[] { States.Message, States.MainMenu }, M.stackState);
		Tap("btnMessage");
		Assert.Null(Shown);
		Assert.Equal(new[] { States.MainMenu }, M.stackState);

		msg.Show_Message("Saved. See you", "Close", 2, 2);
		// The ". " in the raw text is broken at the period, giving a new line that keeps the
		// leading space. This button's action requests quitting.
		Assert.Equal(("Saved" + Environment.NewLine + " See you", "Close"), (Shown, msg.txtMassageBtn.text));
		Tap("btnMessage");
		Assert.True(Application.quitRequested);

		SaveData.Coin = 42;
		msg.Show_Message(6, 1, 0, 250, 1);
		Assert.Equal(("Daily reward:" + Environment.NewLine + "250 coins", "Collect"), (Shown, msg.txtMassageBtn.text));
		Tap("btnMessage");
		// Collecting from this message does not add the 250 itself: the panel still shows 42.
		Assert.Equal("42", Scenes.Panel.txtcoin.text);

		// 3 sends the score to the three boards, 4 shows the all-time board.
		msg.Show_Message(4, 3, 1, 3);
		Tap("btnMessage");
		Assert.True(Scenes.SyncBoard.all_sync && Scenes.SyncBoard.mount_sync && Scenes.SyncBoard.week_sync);
		msg.Show_Message(4, 3, 1, 4);
		Tap("btnMessage");
		Assert.True(Scenes.Leaderboard.content.GetChild(0).GetComponent<scContentItem>().Owner.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StartGameTakesOwnedItemsWithAmmoSpendsEnergyAndLoadsJungleThroughTheLoader()
	{
		Menu();
		// Sets up ownership and ammo so that only weapon 0 and equipment 0 are both owned and
		// loaded. These are the only items the mission should take.
		Items.weapon[1].IsOwned = true;          // owned, no ammo
		Items.weapon[2].CurrentBullet = 40;      // ammo, not owned
		Items.equipment[0].IsOwned = true;
		Items.equipment[0].CurrentBullet = 5;
		Items.equipment[1].IsOwned = true;       // no ammo

		Tap("btnPlay");
		GameClass g = GameClass.current;
		Assert.Equal((true, 1, 1, true), (g.inLevel, g.level, g.mission, g.loadFromOtherScene));
		Assert.Same(Items.weapon[0], Assert.Single(g.WeaponList));
		// Weapon 0's saved 300 rounds become its in-game ammo.
		Assert.Equal(300, g.WeaponList[0].CurrenBulletInGame);
		Assert.Same(Items.equipment[0], Assert.Single(g.EquipmentList));
		Assert.Equal(4, SaveData.Current_Energy);
		// Starting goes through the Loader scene for one step, then on to Jungle.
		Host.Step(0.02f);
		Assert.Equal("Loader", Active);
		Host.Step(0.02f);
		Assert.Equal("Jungle", Active);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WithoutEnergyOrAmmoStartGameStaysOnTheMenuWithTheMatchingMessages()
	{
		Menu();
		SaveData.Current_Energy = 0;
		Tap("btnPlay");
		Host.Step(0.02f);
		Assert.Equal(("MainMenus", false), (Active, GameClass.current.inLevel));
		Assert.Equal(LanguageManager.Translate("keymsgnoenergy"), Shown);
		Tap("btnMessage");

		SaveData.Current_Energy = 5;
		// Weapon 0 is the only loaded weapon, so with no ammo left the play is refused and energy
		// stays at 5.
		Items.weapon[0].CurrentBullet = 0;
		Tap("btnPlay");
		Host.Step(0.02f);
		Assert.Equal(("MainMenus", 5), (Active, SaveData.Current_Energy));
		Assert.Equal(LanguageManager.Translate("keymsgnoammo"), Shown);
		Tap("btnMessage");

		SaveData.Current_Energy = 0;
		Tap("btnPlay");
		// With energy and ammo both at zero, two message states are stacked and the one showing is
		// the no-energy message.
		Assert.Equal(new[] { States.Message, States.Message, States.MainMenu }, M.stackState);
		Assert.Equal("keymsgnoenergy", Scenes.Message.txtMassage.GetComponent<LanguageText>().key);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AFinishedLevelsResultsReachTheMenuOnce()
	{
		Menu();
		// Simulates a level ending: start a game, write its results, and relaunch the menu, which
		// collects the results from GameClass.current.
		void Finish(int xp, int kill, int headShot, int ammoLeft)
		{
			GameClass.StartGame();
			GameClass g = GameClass.current;
			(g.level, g.xp, g.kill, g.headShot) = (1, xp, kill, headShot);
			g.WeaponList = new List<GameData.Weapons_Menu.Weapons> { Items.weapon[0] };
			g.WeaponList[0].CurrenBulletInGame = ammoLeft;
			Menu();
		}

		Finish(69, 12, 3, 120);
		Assert.False(GameClass.current.inLevel);
		// 69 xp gives level 3 with 5 left over, the same thresholds as the panel test. The 120
		// rounds left become weapon 0's saved ammo.
		Assert.Equal((3, 5, "03"), (SaveData.Level, SaveData.Current_Xp, Scenes.Panel.txtLvl.text));
		Assert.Equal(120, Items.weapon[0].CurrentBullet);
		// Kills feed task group 0 and head shots feed task group 1. Kills also set the best score
		// for level 1.
		Assert.Equal((12, 3), (Scenes.TaskData.taskGroup[0].Valuetask, Scenes.TaskData.taskGroup[1].Valuetask));
		Assert.Equal(12, SaveData.BestScore(1));
		Assert.True(Scenes.SyncBoard.all_sync);

		Menu();   // back to the menu again: nothing is counted twice
		// The first collection clears inLevel, so a further relaunch adds nothing.
		Assert.Equal((3, 5, 12), (SaveData.Level, SaveData.Current_Xp, Scenes.TaskData.taskGroup[0].Valuetask));

		Finish(2, 4, 0, 90);   // a weaker level keeps the best score
		// 5 + 2 gives 7 xp, with no level-up. Kills add up to 16, the best score stays at 12, and
		// the saved ammo becomes the latest 90.
		Assert.Equal((7, 16, 12, 90), (SaveData.Current_Xp, Scenes.TaskData.taskGroup[0].Valuetask, SaveData.BestScore(1), Items.weapon[0].CurrentBullet));
		Assert.Empty(Host.Errors);
	}
}
