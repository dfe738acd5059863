// The start: plays the Unity player's part for the game's scenes.
using System;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		// The web stand-in answers the connection test (through the proxy) and the store services.
		WebServer.Start();
		System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(WebServer.BaseUrl);
		UnityEngine.Networking.UnityWebRequest.Rewrite = WebServer.SellerRewrite;

		Scenes.Register();
		Host.LoadFirstScene("Logo");
		string scene = null;
		for (int frame = 0; frame < 3000; frame++)   // at most 60 s of game time
		{
			if (SceneManager.GetActiveScene().name != scene)
			{
				scene = SceneManager.GetActiveScene().name;
				Console.WriteLine("Scene: " + scene);
				if (scene == "MainMenus") { Host.Run(0.5f); break; }
			}
			Host.Step(0.02f);
		}

		if (scene == "MainMenus")
		{
			Console.WriteLine("Coins:  " + MainMenu.Instance.txtcoin.text);
			Console.WriteLine("Level:  " + MainMenu.Instance.txtLvl.text);
			Console.WriteLine("XP:     " + MainMenu.Instance.txtXp.text + " / " + MainMenu.Instance.txtXPC.text);
			Console.WriteLine("Energy: " + Energy.Instance.txtEnergy.text);
			Console.WriteLine("Name:   " + MainMenu.Instance.txtUserName.text);
		}
		foreach (Exception e in Host.Errors) Console.WriteLine("Error: " + e);
		WebServer.Stop();
		return Host.Errors.Count == 0 && scene == "MainMenus" ? 0 : 1;
	}
}
