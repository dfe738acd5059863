using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh player (no objects, time 0), its own PlayerPrefs and backend folder,
/// the scene builders of the start registered (Jungle without its soldiers), and the web stand-in running on this machine.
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
		JungleScene.withSoldiers = false;
	}

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(prefsDir, true); } catch (IOException) { }
	}
}
