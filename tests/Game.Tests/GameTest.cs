using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh player (no objects, time 0), its own PlayerPrefs and backend folder,
/// the scene builders of the start registered (Jungle with its two soldiers taken out after the build),
/// no continue bought yet, and the web stand-in running on this machine.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefsDir;

	protected GameTest()
	{
		prefsDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefsDir);
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefsDir);
		WebServer.Start();
		WebServer.Reset();
		System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(WebServer.BaseUrl);
		UnityEngine.Networking.UnityWebRequest.Rewrite = WebServer.SellerRewrite;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Host.Reset();
		Scenes.Register();
		Host.RegisterScene("Jungle", () =>
		{
			JungleScene.Build();
			foreach (Human soldier in JungleScene.soldiers)
			{
				soldier.gameObject.SetActive(false);
				UnityEngine.Object.Destroy(soldier.gameObject);
			}
		});
		scContinue.UsedContinue = 0;
		scContinue.currentRequiredGem = 0;
	}

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(prefsDir, true); } catch (IOException) { }
	}
}
