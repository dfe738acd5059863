/*
 * Tests for the main menu's weapons page, its coin shop under each store mode, its task list and
 * its leaderboard, all driven by loading scenes, tapping named buttons and stepping frames on the
 * test host. MenuTest loads MainMenus after setting the store mode and resetting the game state.
 * Its helpers tap buttons by name, read Text found by a path of child indices, and report the key
 * of the message on show. Dispose puts the store mode and the payment, backend and web-code
 * switches back to their defaults, so a test that flips them leaves nothing behind for the next
 * one. Checks read coins from SaveData and page state from Scenes.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Base of the main-menu tests: loads MainMenus in a store; restores the store and the test switches.</summary>
public abstract class MenuTest : GameTest, IDisposable
{
	/// <summary>
	/// The store mode is set before GameClass.Reset and the scene load so that the menu built
	/// during the load reads it; the 0.2 s run lets its first frames pass before any tap.
	/// </summary>
	protected static void Load(SaveData.Publish_Mode store = SaveData.Publish_Mode.Google_Store)
	{
		SaveData.publish_mode = store;
		GameClass.Reset();
		Host.LoadFirstScene("MainMenus");
		Host.Run(0.2f);
	}

	/// <summary>The active control of that name on the screen (the menu's or the level's).</summary>
	public static T Find<T>(string name) where T : Component { return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name); }

	/// <summary>Taps the active button of that name.</summary>
	public static void Tap(string name) { Find<Button>(name).onClick.Invoke(); }

	/// <summary>The back key (Escape) pressed for one frame.</summary>
	public static void Escape()
	{
		// The key is held for exactly one 0.02 s step and then released, so code that polls for
		// Escape sees it on that one frame only.
		Input.SetKey(KeyCode.Escape, true);
		Host.Step(0.02f);
		Input.SetKey(KeyCode.Escape, false);
	}

	protected static void Click(GameObject go) { go.GetComponent<Button>().onClick.Invoke(); }

	/// <summary>Opens a page with its button and runs one frame.</summary>
	protected static void Open(string button) { Tap(button); Host.Step(0.02f); }

	/// <summary>The key of the message on show, or null.</summary>
	protected static string Shown()
	{
		// Returns the LanguageText key rather than the displayed text, so checks don't depend on
		// the language; it returns null while the message object is inactive.
		return Scenes.Message.OBJMessage.activeSelf ? Scenes.Message.txtMassage.GetComponent<LanguageText>().key : null;
	}

	/// <summary>Closes the message with its button.</summary>
	protected static void Close() { Tap("btnMessage"); Host.Step(0.02f); }

	/// <summary>
	/// Follows the child indices in order from the object's transform, so (5, 2) means the third
	/// child of the sixth child, and returns that child's Text; an index out of range throws from
	/// GetChild.
	/// </summary>
	protected static string Child(GameObject go, params int[] path)
	{
		Transform t = go.transform;
		foreach (int i in path) t = t.GetChild(i);
		return t.GetComponent<Text>().text;
	}

	/// <summary>
	/// This is declared with new and the class lists IDisposable again, so disposal through the
	/// interface lands here; it restores every switch before the base teardown runs.
	/// </summary>
	public new void Dispose()
	{
		SaveData.publish_mode = SaveData.Publish_Mode.Google_Store;
		AMGAPI.FailAll = false;
		UnityEngine.Purchasing.FakeStore.Paid = false;
		UnityEngine.Android.JhoobinInAppHelper.Paid = false;
		WebServer.AcceptCodes = false;
		base.Dispose();
	}
}

/// <summary>Weapons and equipment, the gold shop per store, tasks, leaderboard.</summary>
public class ShopTests : MenuTest
{
	[Fact]
	public void WeaponsPageShowsSlotsAndBuysUpgradesAndAmmoForCoins()
	{
		Load();
		// The level is set after the load but before the page opens, so the page builds its locks
		// from level 4; the Hunter slot stays locked because it unlocks at level 10.
		SaveData.Level = 4;
		Open("btnWeapons");
		Weapons page = Scenes.Weapons;
		GameObject scout = page.WeaponEquip[0], ranger = page.WeaponEquip[1], hunter = page.WeaponEquip[3], grenade = page.WeaponEquip[4];
		// Slot children are read by index: (0,0) is the upgrade level, 2 is the bullets, and (5,2)
		// is the damage.
		Assert.Equal(new[] { "1", "300", "10" }, new[] { Child(scout, 0, 0), Child(scout, 2), Child(scout, 5, 2) });   // damage 10 × level 1
		Assert.Equal(1000f, scout.transform.GetChild(5).GetComponent<Slider>().maxValue);
		Assert.Equal(new[] { "0", "-", "0" }, new[] { Child(ranger, 0, 0), Child(ranger, 2), Child(ranger, 5, 2) });
		Assert.True(ranger.GetComponent<Button>().interactable);
		Assert.False(hunter.GetComponent<Button>().interactable);
		Assert.True(hunter.transform.GetChild(6).gameObject.activeSelf);
		Assert.Equal("Unlocks at level 10", Child(hunter, 6, 0));
		Assert.Equal("Grenade", grenade.transform.GetChild(3).GetComponent<Image>().sprite.name);

		// Buy the Ranger (1500), upgrade the Scout (300), buy Scout ammo (100) and a grenade (300).
		Click(ranger);
		Assert.True(page.btnBye.gameObject.activeSelf);
		Assert.Equal("1500", page.txtBuy.text);
		page.btnBye.onClick.Invoke();
		// The Ranger costs 1500 and the player starts with 5000 coins, so 5000 − 1500 = 3500, and
		// the panel's coin text shows the same value.
		Assert.Equal(3500, SaveData.Coin);
		Assert.Equal("3500", Scenes.Panel.txtcoin.text);
		Assert.Equal("300", Child(ranger, 2));
		Assert.False(page.btnBye.gameObject.activeSelf);
		Assert.True(page.btnUpgarade.gameObject.activeSelf);

		Click(scout);
		Assert.Equal("300", page.txtUpgrade.text);
		page.btnUpgarade.onClick.Invoke();
		Assert.Equal(1, GameData.instance.weapons_menu.weapon[0].CurrentUpgrade);
		// Upgrade 1 raises the shown level to 2 and the damage to 20, which is 10 × level 2.
		Assert.Equal(new[] { "2", "20" }, new[] { Child(scout, 0, 0), Child(scout, 5, 2) });
		page.btnByeAmmo.onClick.Invoke();
		// The 100-coin ammo buy takes the Scout from 300 bullets to 350.
		Assert.Equal("350", Child(scout, 2));
		Click(grenade);
		page.btnBye.onClick.Invoke();
		Assert.Equal(new[] { "5", "3" }, new[] { Child(grenade, 2), Child(grenade, 5, 2) });
		Assert.Equal(30f, grenade.transform.GetChild(5).GetComponent<Slider>().maxValue);
		// 3500 − 300 − 100 − 300 leaves 2800 coins.
		Assert.Equal(3500 - 300 - 100 - 300, SaveData.Coin);

		// The upgrade and the grenade buy reached their task groups.
		Assert.Equal(1, Task_Data.P.taskGroup.Single(g => g.type == Task_Data.type_tasks.UWeapon1).Valuetask);
		Assert.Equal(1, Task_Data.P.taskGroup.Single(g => g.type == Task_Data.type_tasks.BEquipment1).Valuetask);

		// At the last step of its upgrade list the Scout offers no upgrade.
		GameData.instance.weapons_menu.weapon[0].CurrentUpgrade = 9;
		// Clicking the slot again rebuilds the buttons from the upgrade value set just above.
		Click(scout);
		Assert.False(page.btnUpgarade.gameObject.activeSelf);

		// Coins short: the shop opens instead and nothing changes.
		SaveData.Coin = 50;
		// With 50 coins the 100-coin ammo buy can't be paid: the bullets stay at 350, the coins
		// stay at 50, and the weapons page gives way to the shop.
		Click(scout);
		page.btnByeAmmo.onClick.Invoke();
		Assert.Equal(350, GameData.instance.weapons_menu.weapon[0].CurrentBullet);
		Assert.Equal(50, SaveData.Coin);
		Assert.True(Scenes.Menu.PageShop.activeSelf);
		Assert.False(Scenes.Menu.PageWeapons.activeSelf);
		Assert.Empty(Host.Errors);
	}

	static Slot_Shop[] Packs() { return Scenes.Shop.Parent.GetComponentsInChildren<Slot_Shop>(); }

	[Fact]
	public void GoogleShopListsInternationalPacksAndAPurchaseEndsUnpaid()
	{
		// A fresh app: the store controller is a static that would still answer an earlier test's IAPManager.
		typeof(IAPManager).GetField("m_StoreController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		Load();
		Open("iconShop");
		Slot_Shop[] packs = Packs();
		Assert.Equal(6, packs.Length);
		Slot_Shop first = packs[0];
		Assert.Equal(new[] { "1000", "1", "$", "sku_pack1", "Pack1" }, new[] { first.txtValue.text, first.txtFee.text, first.txtpay.text, first.sku, first.icon.sprite.name });
		Assert.Equal("sku_pack6", packs[5].sku);
		Assert.False(Scenes.Shop.Suport.activeSelf);

		// While Paid is false the purchase ends without coins and without a message.
		Click(first.gameObject);
		Assert.Equal(5000, SaveData.Coin);
		Assert.Null(Shown());

		UnityEngine.Purchasing.FakeStore.Paid = true;
		// Once Paid is set the second pack pays out after one frame: 5000 + 2500 = 7500.
		Click(packs[1].gameObject);
		Host.Step(0.02f);
		Assert.Equal(7500, SaveData.Coin);
		Assert.Equal("keymsgcoins", Shown());
		Assert.Equal("You got 2500 coins!", Scenes.Message.txtMassage.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MtnShopListsIranPacksThroughTheAndroidStoreAndKeniyaGrantsThePack()
	{
		Load(SaveData.Publish_Mode.MTN);
		// Dismisses the message on show after the load in this mode, so the shop can be opened.
		Close();
		int coins = SaveData.Coin;
		Open("iconShop");
		Slot_Shop[] packs = Packs();
		Assert.Equal(6, packs.Length);
		Assert.Equal(new[] { "1000", "10000", "iw_coin_pack1" }, new[] { packs[0].txtValue.text, packs[0].txtFee.text, packs[0].sku });
		Assert.Equal("keytoman", packs[0].txtpay.GetComponent<LanguageText>().key);
		Assert.True(Scenes.Shop.Suport.activeSelf);

		Click(packs[0].gameObject);
		// After the unpaid purchase the Wait overlay is gone and the coins are unchanged.
		Assert.False(Scenes.Menu.Wait.activeSelf);
		Assert.Equal(coins, SaveData.Coin);
		Assert.Null(Shown());

		UnityEngine.Android.JhoobinInAppHelper.Paid = true;
		Click(packs[2].gameObject);
		// The third pack adds 6000 coins and also clears the Wait overlay.
		Assert.Equal(coins + 6000, SaveData.Coin);
		Assert.False(Scenes.Menu.Wait.activeSelf);

		// The host is reset and the scenes registered again, so the next store mode loads into a
		// fresh set of scenes.
		Host.Reset();
		Scenes.Register();
		Load(SaveData.Publish_Mode.Keniya);
		Open("iconShop");
		packs = Packs();
		Assert.Equal(new[] { "13000", "10", "sku_pack4" }, new[] { packs[3].txtValue.text, packs[3].txtFee.text, packs[3].sku });
		coins = SaveData.Coin;
		// In this mode the pack is granted at once: 13000 coins are added and the coins message
		// shows.
		Click(packs[3].gameObject);
		Assert.Equal(coins + 13000, SaveData.Coin);
		Assert.Equal("keymsgcoins", Shown());
		Assert.Empty(Host.Errors);
	}

	static Slot_Task[] Rows() { return Scenes.Tasks.Content.GetComponentsInChildren<Slot_Task>(); }

	[Fact]
	public void TasksShowProgressAndGetRewardPaysAndMovesOnUntilAllDone()
	{
		Load();
		// Gives 12 kills and 30 head shots, which is enough to complete both the kill row and the
		// head-shot row.
		Task_Data.P.OnGain(Task_Data.type_tasks.kill, 12);
		Task_Data.P.OnGain(Task_Data.type_tasks.Headshot, 30);
		Task_Data.P.OnGain(Task_Data.type_tasks.Dead, 5);   // no group counts deaths: nothing changes
		Open("btnTask");
		Slot_Task[] rows = Rows();
		Assert.Equal(4, rows.Length);
		Slot_Task kill = rows[0], head = rows[1], upgrade = rows[2];
		// The text reads as the current step of the group out of its three steps.
		Assert.Equal("01 / 03", kill.txtProcess.text);
		Assert.Equal("Kill enemies", kill.txtTask.text);
		Assert.True(kill.TaskCompelete.activeSelf);
		Assert.Equal(new[] { "100", "Claim" }, new[] { Child(kill.TaskCompelete, 0), Child(kill.TaskCompelete, 1) });
		Assert.True(upgrade.TaskProssesing.activeSelf);
		Assert.Equal("0  /  1", Child(upgrade.TaskProssesing, 2));
		Assert.All(rows, r => Assert.Equal(r == kill || r == head, r.tg.IsCompelete));

		// The claim pays 100 coins, so 5000 becomes 5100, and the row moves on to step 2 of 3 with
		// a target of 50.
		Click(kill.TaskCompelete);
		Assert.Equal(5100, SaveData.Coin);
		Assert.Equal("keymsgcoins", Shown());
		Assert.Equal("02 / 03", kill.txtProcess.text);
		Assert.True(kill.TaskProssesing.activeSelf);
		Assert.Equal("2  /  50", Child(kill.TaskProssesing, 2));
		Assert.Equal(50f, kill.TaskProssesing.transform.GetChild(1).GetComponent<Slider>().maxValue);

		// Head shots: 30 cover both tasks (5 and 25); the last claim shows all done.
		Click(head.TaskCompelete);
		Click(head.TaskCompelete);
		// The two head-shot claims pay 150 and 500 on top of the 5100.
		Assert.Equal(5100 + 150 + 500, SaveData.Coin);
		Assert.True(head.TaskAllCompelete.activeSelf);
		Assert.False(head.TaskProssesing.activeSelf || head.TaskCompelete.activeSelf);
		Assert.Empty(Host.Errors);
	}

	/// <summary>The backend's store with boards of other players: ten from 2001 above two of this month and the player.</summary>
	void WriteBoards()
	{
		JArray rows = new JArray();
		// Scores run from 1000 down to 991, all dated 2001, so none of them belong on the month or
		// week boards.
		for (int i = 0; i < 10; i++) rows.Add(Entry("old" + i, 1000 - i, new DateTime(2001, 1, 1)));
		rows.Add(Entry("new0", 100, DateTime.Now));
		rows.Add(Entry("new1", 90, DateTime.Now));
		rows.Add(Entry("me", 50, DateTime.Now));
		JObject boards = new JObject();
		// The same rows are stored under each of the three board keys, each key formed as
		// Key_score + "|" + the board type.
		foreach (string type in new[] { "AllTime", "Monthly", "Weekly" }) boards[SaveData.Key_score + "|" + type] = rows;
		JObject store = new JObject { ["playerId"] = "me", ["nickname"] = "Me", ["values"] = new JObject(), ["boards"] = boards };
		// Written to AMGAPI.json in prefsDir before Load, so the backend reads these boards.
		File.WriteAllText(Path.Combine(prefsDir, "AMGAPI.json"), store.ToString());
	}

	static JObject Entry(string id, int score, DateTime time)
	{
		// meta1 is score/10 and meta2 is score/20, so a score of 1000 gives 100 and 50, the kill
		// and head-shot columns checked below.
		return new JObject { ["playerId"] = id, ["nickname"] = id, ["score"] = score, ["meta1"] = score / 10, ["meta2"] = score / 20, ["time"] = time };
	}

	static scContentItem[] BoardRows() { return Scenes.Leaderboard.content.GetComponentsInChildren<scContentItem>(); }

	[Fact]
	public void LeaderboardShowsRowsGapsAndTheOwnerAndABackendFailureShowsTheError()
	{
		WriteBoards();
		Load();
		Open("btnLeaderboard");
		scContentItem[] rows = BoardRows();
		Toggle Board(string name) => Scenes.Leaderboard.TimeTG.transform.Find(name).GetComponent<Toggle>();
		// Top ten, three filler rows for ranks 11-12, then the owner at 13.
		Assert.Equal(14, rows.Length);
		Assert.Equal(new[] { "1", "old0", "1000", "100", "50" }, new[] { rows[0].Rank.text, rows[0].User.text, rows[0].HiScore.text, rows[0].TotalKill.text, rows[0].HeadShot.text });
		Assert.All(rows.Skip(10).Take(3), r => Assert.Equal(("", "...."), (r.Rank.text, r.User.text)));
		Assert.Equal(("13", "Me"), (rows[13].Rank.text, rows[13].User.text));
		// Exactly one row, the player's own, has Owner active.
		Assert.Equal(13, rows.Count(r => !r.Owner.activeSelf));

		Board("Month").isOn = true;
		Host.Step(0.02f);
		rows = BoardRows();
		// The month board holds only the three entries dated now.
		Assert.Equal(new[] { "new0", "new1", "Me" }, rows.Select(r => r.User.text));
		Assert.True(rows[2].Owner.activeSelf);
		Board("Week").isOn = true;
		Host.Step(0.02f);
		Assert.Equal(3, BoardRows().Length);
		Assert.False(Scenes.Menu.Wait.activeSelf);

		AMGAPI.FailAll = true;
		// With the backend failing, switching boards shows the server message, keeps the previous
		// board's three rows and leaves no Wait overlay.
		Board("All").isOn = true;
		Host.Step(0.02f);
		Assert.Equal("keymsgserver", Shown());
		Assert.Equal(3, BoardRows().Length);
		Assert.False(Scenes.Menu.Wait.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ALevelsScoreIsSentToEachBoardOnceAndAFailedSendIsRetriedFromTheMessage()
	{
		// The backend fails from the start, so sending the level's score during the menu load
		// fails and the server message is shown.
		AMGAPI.FailAll = true;
		GameClass.Reset();
		GameClass.current.inLevel = true;
		GameClass.current.xp = 40;
		GameClass.current.kill = 7;
		GameClass.current.headShot = 3;
		SaveData.publish_mode = SaveData.Publish_Mode.Google_Store;
		Host.LoadFirstScene("MainMenus");
		Host.Run(0.2f);
		Assert.Equal("keymsgserver", Shown());
		Assert.False(Scenes.SyncBoard.all_sync);

		AMGAPI.FailAll = false;
		// Closing the message retries the send, which now succeeds for all three boards.
		Close();
		Assert.True(Scenes.SyncBoard.all_sync && Scenes.SyncBoard.mount_sync && Scenes.SyncBoard.week_sync);
		// The xp is raised and the sync run again; each board still holds a single row with the
		// first values 40, 7 and 3, so a board receives the level's score only once.
		GameClass.current.xp = 900;
		Scenes.SyncBoard.Sync_Leader_Board();
		foreach (AMGAPI.LeaderboardType type in Enum.GetValues<AMGAPI.LeaderboardType>())
			AMGAPI.GetLeaderboard(SaveData.Key_score, type, board =>
			{
				AMGAPI.LeaderboardRow row = Assert.Single(board.rows);
				Assert.Equal((40, 7, 3, true), (row.score, row.meta1, row.meta2, row.isOwner));
			});
		Assert.Empty(Host.Errors);
	}
}
