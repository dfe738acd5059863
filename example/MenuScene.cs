// The start: the main menu scene (MainMenus) and the prefabs the game loads with Resources.Load.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
	// The scene's scripts, for tests (each is also reachable through the game's own statics where it has one).
	public static MenuManager Menu;
	public static MainMenu Panel;
	public static Energy Energy;
	public static Setting Setting;
	public static LanguageManager Language;
	public static Message Message;
	public static Ctrl_Profile Profile;
	public static Weapons Weapons;
	public static Ctrl_Shop Shop;
	public static Ctrl_Task Tasks;
	public static Task_Data TaskData;
	public static scLeaderBoard Leaderboard;
	public static SyncLeaderBoard SyncBoard;

	/// <summary>The two mixers of the project (assets shared by the menu and the level's pause menu).</summary>
	public static AudioMixer MixerHud, MixerMain;

	/// <summary>
	/// The main menu: managers (GameData, LanguageManager, Task_Data, Message, SyncLeaderBoard, RewardOP,
	/// IAPManager, InAppHelper, AmaroidPanel, KeniyaAPI) and a Canvas with the pages that MenuManager opens:
	/// PageMain (MainMenu, Energy), PageQuit, PageProfile, PageSetting, PageLeaderboard, PageWeapons,
	/// PageShop, PageTask, PageSuport, the Wait panel and the message panel. Only PageMain is shown.
	/// </summary>
	static void MainMenus()
	{
		// Managers first: LanguageText finds LanguageManager when its text is enabled.
		Language = LanguageFromData();

		GameData data = new GameObject("GameData").AddComponent<GameData>();
		LoadGameData(data);

		TaskData = new GameObject("Task_Data").AddComponent<Task_Data>();
		LoadInto("tasks.json", TaskData);

		new GameObject("IAPManager").AddComponent<IAPManager>();
		new GameObject("InAppHelper").AddComponent<InAppHelper>();
		new GameObject("AmaroidPanel").AddComponent<AmaroidPanel>();
		new GameObject("KeniyaAPI").AddComponent<KeniyaAPI>().Url = WebServer.IsRunning ? WebServer.KeniyaUrl : "";

		Transform canvas = Ui("Canvas", null).transform;

		Menu = Ui("MenuManager", canvas).AddComponent<MenuManager>();
		Menu.musicMenu = Menu.gameObject.AddComponent<AudioSource>();
		Menu.musicMenu.clip = AudioClip.Create("MenuMusic", 60f);
		Menu.musicMenu.loop = true;
		Menu.audioGameHud = MixerHud;
		Menu.audioGameMain = MixerMain;
		Menu.Logo = Ui("Logo", canvas, typeof(Image));
		Menu.sp_iconChest = Art("iconChestStore");

		// ---- main page: the player panel
		GameObject main = Menu.PageMain = Ui("PageMain", canvas);
		Panel = main.AddComponent<MainMenu>();
		Panel.txtcoin = Label("txtcoin", main.transform);
		Panel.txtLvl = Label("txtLvl", main.transform);
		Panel.txtXp = Label("txtXp", main.transform);
		Panel.txtXPC = Label("txtXPC", main.transform);
		Label("txtProfile", main.transform, "keyprofile");
		Panel.txtUserName = Label("txtUserName", main.transform);
		Panel.sliderXp = Ui("sliderXp", main.transform, typeof(Slider)).GetComponent<Slider>();
		GameObject energy = Ui("Energy", main.transform, typeof(TimerGenerator));
		energy.GetComponent<TimerGenerator>().perSecounds = 300;
		Energy = energy.AddComponent<Energy>();
		Energy.txtEnergy = Label("txtEnergy", energy.transform);
		Menu.iconShop = Btn("iconShop", main.transform, () => Menu.GoToPageShop()).gameObject;
		Menu.iconChest = Btn("iconChest", main.transform).gameObject;
		Label("Play", Btn("btnPlay", main.transform, () => Menu.StartGame()).transform, "keyplay");
		Label("Text", Btn("btnWeapons", main.transform, () => Menu.GoToPageWeapons()).transform, "keyweapons");
		Label("Text", Btn("btnTask", main.transform, () => Menu.GoToPageTask()).transform, "keytasks");
		Label("Text", Btn("btnLeaderboard", main.transform, () => Menu.GoToPageLeaderboard()).transform, "keyleaderboard");
		Label("Text", Btn("btnSetting", main.transform, () => Menu.GoToPageSetting()).transform, "keysetting");
		Btn("btnProfile", main.transform, () => Menu.GoToPageProfile());
		Btn("btnSuport", main.transform, () => Menu.GoToPageSuport());

		// ---- quit dialog
		GameObject quit = Menu.PageQuit = Page("PageQuit", canvas);
		Label("Text", quit.transform, "keyquitask");
		Label("Text", Btn("btnYes", quit.transform, () => Menu.YesQuit()).transform, "keyyes");
		Label("Text", Btn("btnNo", quit.transform, () => Menu.NoQuit()).transform, "keyno");

		// ---- profile
		GameObject profile = Menu.PageProfile = Page("PageProfile", canvas);
		Profile = profile.AddComponent<Ctrl_Profile>();
		Profile.inName = Field("inName", profile.transform);
		Profile.inName.onEndEdit.AddListener(n => Profile.RefreshName());
		Profile.Mobile = Field("Mobile", profile.transform);
		Profile.Email = Field("Email", profile.transform);
		Profile.txtShowName = Label("txtShowName", profile.transform);
		Label("Text", Btn("btnSave", profile.transform, () => Profile.ClickClose()).transform, "keysave");
		Profile.UnSub = Btn("UnSub", profile.transform, () => Profile.UnSubKardan()).gameObject;
		Label("Text", Profile.UnSub.transform, "keyunsub");

		// ---- settings
		GameObject setting = Menu.PageSetting = Page("PageSetting", canvas);
		Setting = Menu._setting = setting.AddComponent<Setting>();
		Setting.LanguageGP = Ui("LanguageGP", setting.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		// Children in the order of the stored language codes (InitLanguage picks the child by code);
		// code 2 has no choice in the settings, so its child is hidden.
		foreach (string code in new[] { "En", "Pe", "Ar", "Kn", "Fr" })
			Check(code, Setting.LanguageGP.transform, Setting.LanguageGP, Setting.ChangeLanguage).gameObject.SetActive(code != "Ar");
		Setting.sliderSensitivity = Ui("sliderSensitivity", setting.transform, typeof(Slider)).GetComponent<Slider>();
		Setting.sliderSensitivity.minValue = 0.5f;
		Setting.sliderSensitivity.maxValue = 5f;
		Setting.sliderSensitivity.onValueChanged.AddListener(v => Setting.ChangeCameraSensitivity());
		ToggleGroup quality = Ui("Quality", setting.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		Setting.Toggle_Low = Check("Low", quality.transform, quality, () => Setting.SetQuality(0));
		Setting.Toggle_Medum = Check("Medium", quality.transform, quality, () => Setting.SetQuality(1));
		Setting.Toggle_High = Check("High", quality.transform, quality, () => Setting.SetQuality(2));
		Setting.Sound = Check("Sound", setting.transform, null, Setting.ChangeSound);
		Setting.Music = Check("Music", setting.transform, null, Setting.ChangeMusic);
		ToggleGroup control = Ui("Control", setting.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		Setting.ControlMode1 = Check("ControlMode1", control.transform, control, Setting.ChangeControl);
		Setting.ControlMode2 = Check("ControlMode2", control.transform, control, Setting.ChangeControl);
		Setting.Privacy = Btn("Privacy", setting.transform, Setting.PrivacyPolicy).gameObject;
		Label("Title", setting.transform, "keysetting");

		// ---- leaderboard
		GameObject board = Menu.PageLeaderboard = Page("PageLeaderboard", canvas);
		Leaderboard = board.AddComponent<scLeaderBoard>();
		Leaderboard.content = Ui("Content", board.transform).GetComponent<RectTransform>();
		Leaderboard.item = LeaderboardRow();
		Leaderboard.TimeTG = Ui("TimeTG", board.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		Check("All", Leaderboard.TimeTG.transform, Leaderboard.TimeTG, Leaderboard.ShowLeaderBoardAll);
		Check("Month", Leaderboard.TimeTG.transform, Leaderboard.TimeTG, Leaderboard.ShowLeaderBoardMount);
		Check("Week", Leaderboard.TimeTG.transform, Leaderboard.TimeTG, Leaderboard.ShowLeaderBoardWeekly);
		Label("Title", board.transform, "keyleaderboard");

		// ---- weapons and equipment: slots 0-3 weapons, 4 on equipment
		GameObject weapons = Menu.PageWeapons = Page("PageWeapons", canvas);
		Weapons = weapons.AddComponent<Weapons>();
		Weapons.WeaponEquip = new List<GameObject>();
		Transform list = Ui("List", weapons.transform).transform;
		for (int i = 0; i < 4 + data.weapons_menu.equipment.Count; i++)
		{
			string title = i < 4 ? data.weapons_menu.weapon[i].Object_weapon.Name : data.weapons_menu.equipment[i - 4].Object_Equipment.Name;
			int id = i;
			Weapons.WeaponEquip.Add(WeaponSlot("Slot" + i, list, title, () => Weapons.ItemClick(id)));
		}
		Weapons.ActiveFrame = Ui("ActiveFrame", list, typeof(Image));
		Weapons.btnBye = Btn("btnBye", weapons.transform, () => Weapons.Bye());
		Weapons.txtBuy = Label("txtBuy", Weapons.btnBye.transform);
		Weapons.btnUpgarade = Btn("btnUpgarade", weapons.transform, () => Weapons.Upgrade());
		Weapons.txtUpgrade = Label("txtUpgrade", Weapons.btnUpgarade.transform);
		Weapons.btnByeAmmo = Btn("btnByeAmmo", weapons.transform, () => Weapons.ByeAmmo());
		Weapons.txtBulletBuy = Label("txtBulletBuy", Weapons.btnByeAmmo.transform);
		Weapons.txtFeeBullet = Label("txtFeeBullet", Weapons.btnByeAmmo.transform);
		Weapons.imgBullet = Ui("imgBullet", Weapons.btnByeAmmo.transform, typeof(Image)).GetComponent<Image>();

		// ---- shop
		GameObject shop = Menu.PageShop = Page("PageShop", canvas);
		Shop = shop.AddComponent<Ctrl_Shop>();
		Shop.Parent = Ui("Parent", shop.transform).GetComponent<RectTransform>();
		Shop.slotDefult = ShopSlot();
		Shop.Suport = Btn("Suport", shop.transform, () => Menu.GoToPageSuport()).gameObject;
		Label("Title", shop.transform, "keyshop");

		// ---- tasks
		GameObject task = Menu.PageTask = Page("PageTask", canvas);
		Tasks = task.AddComponent<Ctrl_Task>();
		Tasks.Content = Ui("Content", task.transform).GetComponent<RectTransform>();
		Tasks.RowTask = TaskRow();
		Label("Title", task.transform, "keytasks");

		// ---- support
		GameObject support = Menu.PageSuport = Page("PageSuport", canvas);
		Label("Text", support.transform, "keysupport");

		// ---- wait panel and message dialog (over every page)
		Menu.Wait = Page("Wait", canvas);
		Message = Ui("Message", canvas).AddComponent<Message>();
		Message.OBJMessage = Page("OBJMessage", Message.transform);
		Message.txtMassage = Label("txtMassage", Message.OBJMessage.transform, "");
		Message.icon = Ui("icon", Message.OBJMessage.transform, typeof(Image)).GetComponent<Image>();
		Message.txtMassageBtn = Label("txtMassageBtn", Btn("btnMessage", Message.OBJMessage.transform, () => Message.ClickButton()).transform, "");
		LoadInto("message.json", Message);
		JArray icons = (JArray)JObject.Parse(System.IO.File.ReadAllText(DataPath("message.json")))["iconNames"];
		Message.icons = new Sprite[icons.Count];
		for (int i = 0; i < icons.Count; i++)
			Message.icons[i] = Art((string)icons[i]);

		SyncBoard = new GameObject("SyncLeaderBoard").AddComponent<SyncLeaderBoard>();
		new GameObject("RewardOP").AddComponent<RewardOP>();
	}

	/// <summary>Loads data/game_data.json into GameData and gives every item blank art named after it.</summary>
	public static void LoadGameData(GameData data)
	{
		LoadInto("game_data.json", data);
		foreach (var w in data.weapons_menu.weapon)
		{
			w.Object_weapon.name = w.Object_weapon.Name;
			w.Object_weapon.Sprite = Art(w.Object_weapon.Name);
			w.Object_weapon.BulletSprite = Art(w.Object_weapon.Name + "_bullet");
		}
		foreach (var e in data.weapons_menu.equipment)
		{
			e.Object_Equipment.name = e.Object_Equipment.Name;
			e.Object_Equipment.Sprite = Art(e.Object_Equipment.Name);
			e.Object_Equipment.BulletSprite = Art(e.Object_Equipment.Name + "_bullet");
		}
		foreach (var g in data.shop.PacksGoldIran)
			g.icon = Art(g.Name);
		foreach (var g in data.shop.PacksGoldInternational)
			g.icon = Art(g.Name);
	}

	/// <summary>
	/// The prefabs the game loads with Resources.Load: "MCI" (Api_Zalvonex, its Url on the stand-in server),
	/// "MTN" (the subscription intro) and "RewardOP" (the daily reward); the level registers "Results".
	/// </summary>
	static void RegisterPrefabs()
	{
		MixerHud = new AudioMixer { name = "GameHud" };
		MixerMain = new AudioMixer { name = "GameMain" };
		Host.Build(() =>
		{
			GameObject mci = Host.NewPrefab("MCI", typeof(RectTransform));
			Api_Zalvonex api = mci.AddComponent<Api_Zalvonex>();
			api.Url = WebServer.IsRunning ? WebServer.MciUrl : "";
			api.Object = Page("Object", mci.transform);
			api.Sub = Page("Sub", api.Object.transform);
			api.inputMobileNumber = Field("inputMobileNumber", api.Sub.transform);
			Btn("btnOk", api.Sub.transform, api._Check_Action);
			api.Verfys = Page("Verfys", api.Object.transform);
			api.inputVerfyCode = Field("inputVerfyCode", api.Verfys.transform);
			api.txtNumberShow = Label("txtNumberShow", api.Verfys.transform);
			Btn("btnOk", api.Verfys.transform, api._VerfyAction);
			Btn("btnBack", api.Verfys.transform, api.BackToSub);
			Host.RegisterPrefab("MCI", mci);

			GameObject mtn = Host.NewPrefab("MTN", typeof(RectTransform));
			MTN m = mtn.AddComponent<MTN>();
			m.BG = Page("BG", mtn.transform);
			m.Intro1 = Page("Intro1", m.BG.transform);
			m.Intro2 = Page("Intro2", m.BG.transform);
			Btn("btnNext", m.Intro1.transform, m.ShowIntro2);
			Btn("btnAccept", m.Intro2.transform, m.AcceptIntro);
			Host.RegisterPrefab("MTN", mtn);

			Host.RegisterPrefab("RewardOP", Host.NewPrefab("RewardOP", typeof(RewardOP)));
		});
	}

	// ---- parts of the menu

	/// <summary>A page or panel, hidden until something shows it.</summary>
	static GameObject Page(string name, Transform parent)
	{
		GameObject go = Ui(name, parent, typeof(Image));
		go.SetActive(false);
		return go;
	}

	static InputField Field(string name, Transform parent)
	{
		return Ui(name, parent, typeof(Image), typeof(InputField)).GetComponent<InputField>();
	}

	/// <summary>A Toggle (in the group, if any) whose change calls the handler, as its OnValueChanged list does
	/// (in a group, only when it is turned on).</summary>
	static Toggle Check(string name, Transform parent, ToggleGroup group, UnityEngine.Events.UnityAction onChange)
	{
		Toggle t = Ui(name, parent, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
		t.group = group;
		t.onValueChanged.AddListener(on =>
		{
			if (on || group == null)
				onChange();
		});
		return t;
	}

	/// <summary>One slot of the weapons page, children as Weapons.cs reads them: 0 level (text at 0/0),
	/// 1 bullet icon, 2 ammo text, 3 item image, 4 name, 5 damage or time bar (value text at 5/2), 6 lock panel (text at 6/0).</summary>
	static GameObject WeaponSlot(string name, Transform parent, string title, UnityEngine.Events.UnityAction onClick)
	{
		GameObject slot = Btn(name, parent, onClick).gameObject;
		Label("Text", Ui("Level", slot.transform, typeof(Image)).transform);
		Ui("Bullet", slot.transform, typeof(Image));
		Label("Ammo", slot.transform);
		Ui("Item", slot.transform, typeof(Image));
		Label("Name", slot.transform).text = title;
		GameObject bar = Ui("Bar", slot.transform, typeof(Slider));
		Ui("Background", bar.transform, typeof(Image));
		Ui("Fill", bar.transform, typeof(Image));
		Label("Value", bar.transform);
		Label("Text", Ui("Locked", slot.transform, typeof(Image)).transform);
		return slot;
	}

	/// <summary>The shop's slot template (a prefab): value, fee, icon and the pay key's text.</summary>
	static Slot_Shop ShopSlot()
	{
		GameObject go = Host.NewPrefab("Slot_Shop", typeof(RectTransform), typeof(Image), typeof(Button));
		Slot_Shop s = go.AddComponent<Slot_Shop>();
		s.txtValue = Label("txtValue", go.transform);
		s.txtFee = Label("txtFee", go.transform);
		s.icon = Ui("icon", go.transform, typeof(Image)).GetComponent<Image>();
		s.txtpay = Label("txtpay", go.transform, "");
		go.GetComponent<Button>().onClick.AddListener(s.Buy);
		return s;
	}

	/// <summary>The task row template (a prefab): 0 task text, 1 progress count, 2 in progress (0 reward,
	/// 1 bar, 2 count), 3 complete (0 reward, 1 claim text), 4 all done.</summary>
	static GameObject TaskRow()
	{
		GameObject go = Host.NewPrefab("RowTask", typeof(RectTransform), typeof(Image));
		Slot_Task s = go.AddComponent<Slot_Task>();
		s.txtTask = Label("txtTask", go.transform, "");
		s.txtProcess = Label("txtProcess", go.transform);
		s.TaskProssesing = Ui("TaskProssesing", go.transform);
		Label("Reward", s.TaskProssesing.transform);
		Ui("Bar", s.TaskProssesing.transform, typeof(Slider));
		Label("Count", s.TaskProssesing.transform);
		s.TaskCompelete = Btn("TaskCompelete", go.transform, s.GetReward).gameObject;
		Label("Reward", s.TaskCompelete.transform);
		Label("Claim", s.TaskCompelete.transform);
		s.TaskAllCompelete = Ui("TaskAllCompelete", go.transform);
		Label("Text", s.TaskAllCompelete.transform, "keyalldone");
		s.TaskAllCompelete.SetActive(false);
		return go;
	}

	/// <summary>The leaderboard's row template (a prefab).</summary>
	static scContentItem LeaderboardRow()
	{
		GameObject go = Host.NewPrefab("Row", typeof(RectTransform), typeof(Image));
		scContentItem row = go.AddComponent<scContentItem>();
		row.Rank = Label("Rank", go.transform);
		row.User = Label("User", go.transform);
		row.HeadShot = Label("HeadShot", go.transform);
		row.TotalKill = Label("TotalKill", go.transform);
		row.HiScore = Label("HiScore", go.transform);
		row.Owner = Ui("Owner", go.transform, typeof(Image));
		return go.GetComponent<scContentItem>();
	}
}
