using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The profile page and the store accounts (MCI sign-up, MTN subscription, Keniya report, analytics).</summary>
public class AccountTests : MenuTest
{
	const string Offline = "http://127.0.0.1:9/";   // a closed port

	[Fact]
	public void ProfileShowsAndSavesNameMobileAndEmailAndTheNameGoesThroughTheBackend()
	{
		Load();
		Open("btnProfile");
		Ctrl_Profile page = Scenes.Profile;
		Assert.True(page.Mobile.interactable);
		Assert.False(page.UnSub.activeSelf);
		Assert.Equal("", page.inName.text);

		// Back from the page saves it; the name is stored by the backend, which redraws the panel.
		page.inName.text = "سارا 7";
		page.inName.onEndEdit.Invoke(page.inName.text);
		Assert.Equal("7 اراس", page.txtShowName.text);
		page.Mobile.text = "09121234567";
		page.Email.text = "sara@example.com";
		Tap("btnSave");
		Assert.False(Scenes.Menu.PageProfile.activeSelf);
		Assert.Equal("سارا 7", AMGAPI.nickname);
		Assert.Equal(Fa.Fix("سارا 7"), Scenes.Panel.txtUserName.text);
		Assert.Equal(("09121234567", "sara@example.com"), (SaveData.Mobile, SaveData.Email));

		Open("btnProfile");
		Assert.Equal("7 اراس", page.txtShowName.text);
		Assert.Equal(("09121234567", "sara@example.com"), (page.Mobile.text, page.Email.text));

		// A backend failure keeps the old name; mobile and email are still stored.
		AMGAPI.FailAll = true;
		page.inName.text = "Other";
		page.Email.text = "x@example.com";
		page.Save();
		Assert.Equal("سارا 7", AMGAPI.nickname);
		Assert.Equal("x@example.com", SaveData.Email);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MciSignUpChecksTheNumberSubscribesVerifiesTheCodeAndUnsubscribes()
	{
		Load(SaveData.Publish_Mode.MCI);
		Api_Zalvonex api = Api_Zalvonex.Instance;
		Assert.True(api.Sub.activeSelf);

		// Empty, short and non-MCI numbers each show their message.
		foreach (var (number, message) in new[] { ("", "شماره نمی تواند خالی باشد"), ("0912123", "شماره تلفن 11 رقمی صحیح می باشد"), ("09351234567", "شماره صحیح نمی باشد") })
		{
			api.inputMobileNumber.text = number;
			Tap("btnOk");
			Assert.Equal(Fa.Fix(message), Scenes.Message.txtMassage.text);
			Assert.False(Scenes.Menu.Wait.activeSelf);
			Close();
		}

		// A valid number: checked (not subscribed), then subscribed; the code page shows the number.
		api.inputMobileNumber.text = "09121234567";
		Tap("btnOk");
		Host.Run(0.1f);
		Assert.True(api.Verfys.activeSelf);
		Assert.False(api.Sub.activeSelf);
		Assert.Equal("09121234567", api.txtNumberShow.text);
		Assert.Equal(new[] { "/mci/check", "/mci/" }, WebServer.Requests.Select(r => r.Path).Where(p => p.StartsWith("/mci")));

		// A short code, then a code the service refuses; back to the number page and on to the code page again.
		api.inputVerfyCode.text = "12";
		Tap("btnOk");
		Assert.Equal(Fa.Fix("کد تائید صحیح  نمی باشد"), Scenes.Message.txtMassage.text);
		Close();
		api.inputVerfyCode.text = "1234";
		Tap("btnOk");
		Host.Run(0.1f);
		Assert.Equal("Invalid code", Scenes.Message.txtMassage.text);
		Close();
		api.Url = Offline;   // no connection: the failure is shown and the wait overlay goes
		Tap("btnOk");
		Host.Run(0.1f);
		Assert.Equal(("Cannot connect to destination host", false), (Scenes.Message.txtMassage.text, Scenes.Menu.Wait.activeSelf));
		Close();
		api.Url = WebServer.MciUrl;
		Tap("btnBack");
		Assert.True(api.Sub.activeSelf && !api.Verfys.activeSelf);
		Tap("btnOk");
		Host.Run(0.1f);
		Assert.False(SaveData.Registre_MCI);

		// Accepted: registered, the menu reloads, the check passes and the daily reward is paid.
		WebServer.AcceptCodes = true;
		Tap("btnOk");
		Host.Run(0.3f);
		Assert.True(WebServer.IsSubscribed("989121234567"));
		Assert.True(SaveData.Registre_MCI);
		Assert.Equal("09121234567", SaveData.Mobile);
		Assert.Equal("MainMenus", SceneManager.GetActiveScene().name);
		Assert.Equal("keymsgdaily", Shown());
		Assert.Equal(5250, SaveData.Coin);
		Close();

		// Unsubscribe from the profile page.
		Open("btnProfile");
		Assert.True(Scenes.Profile.UnSub.activeSelf);
		Assert.False(Scenes.Profile.Mobile.interactable);
		Click(Scenes.Profile.UnSub);
		Host.Run(0.1f);
		Assert.Equal("keymsgunsubdone", Shown());
		Assert.False(WebServer.IsSubscribed("989121234567"));
		Assert.False(SaveData.Registre_MCI);

		// Unsubscribing again: the service refuses and the failure is shown.
		Close();
		Click(Scenes.Profile.UnSub);
		Host.Run(0.1f);
		Assert.Equal("keymsgunsubfail", Shown());

		// Registered, launched without a connection: the failed check shows the number page, and a check from it fails the same way.
		SaveData.Registre_MCI = true;
		(Resources.Load("MCI") as GameObject).GetComponent<Api_Zalvonex>().Url = Offline;
		Load(SaveData.Publish_Mode.MCI);
		Assert.True(Api_Zalvonex.Instance.Sub.activeSelf);
		Api_Zalvonex.Instance.inputMobileNumber.text = "09121234567";
		Tap("btnOk");
		Host.Run(0.1f);
		Assert.Equal(("Cannot connect to destination host", false), (Scenes.Message.txtMassage.text, Scenes.Menu.Wait.activeSelf));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MtnIntroSubscribesUnpaidThroughTheStoreAndPageViewsReachAnalytics()
	{
		Amaroid.pageViews.Clear();
		Load(SaveData.Publish_Mode.MTN);
		Close();   // the daily reward
		Assert.Equal(("YOUR_AMAROID_ID", "1.3.1"), (Amaroid.amaroidId, Amaroid.tags));
		MTN mtn = MTN.Instance;
		Assert.True(mtn.BG.activeSelf && mtn.Intro1.activeSelf);
		Tap("btnNext");
		Assert.True(mtn.Intro2.activeSelf && !mtn.Intro1.activeSelf);

		Tap("btnAccept");
		Assert.False(mtn.BG.activeSelf);
		Assert.False(Scenes.Menu.Wait.activeSelf);
		Assert.False(SaveData.Registre_MTN);
		MainMenu before = Scenes.Panel;
		Host.Step(0.02f);
		Assert.NotSame(before, Scenes.Panel);
		Assert.Equal("MainMenus", SceneManager.GetActiveScene().name);

		Host.Run(0.1f);
		Open("btnWeapons");
		Escape();
		Open("btnProfile");
		Click(Scenes.Profile.UnSub);
		Host.Run(0.1f);
		Assert.Equal("keymsgunsubdone", Shown());
		Assert.Equal(new[] { "iw_Weapons", "iw_Profile" }, Amaroid.pageViews);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void KeniyaSessionReportIsSentWhenTheGameIsPaused()
	{
		Load(SaveData.Publish_Mode.Keniya);
		Assert.False(Scenes.Menu.Logo.activeSelf);
		Open("iconShop");
		Click(Scenes.Shop.Parent.GetComponentsInChildren<Slot_Shop>()[0].gameObject);
		SaveData.SetBestScore(SaveData.Level, 9);
		GameClass.current.kill = 9;

		KeniyaAPI.instance.OnApplicationPause(true);
		Request report = Assert.Single(WebServer.KeniyaReports);
		Assert.Equal("9", report.Fields["points"]);
		Assert.Equal("0", report.Fields["level"]);
		Assert.Equal("1000", report.Fields["EarnCoin"]);
		Assert.Equal("9", report.Fields["BestScore"]);
		Assert.NotEmpty(report.Fields["startTime"]);
		Assert.NotEmpty(report.Fields["stopTime"]);
		Assert.Empty(Host.Errors);
	}
}
