// The scenes the game loads by name, built as the Unity player would deserialize them: just the objects
// and inspector fields that each scene's scripts read, with blank placeholders for art.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Scenes
{
	/// <summary>Registers a builder for every scene the game loads by name.</summary>
	public static void Register()
	{
		Host.RegisterScene("Logo", Logo);
		Host.RegisterScene("FirstVideo", FirstVideo);
		Host.RegisterScene("MainMenus", MainMenus);
		Host.RegisterScene("Loader", Loader);
		Host.RegisterScene("Jungle", Jungle);
		JungleScene.SetLayers();
		RegisterPrefabs();
	}

	// ---------------------------------------------------------------- Logo
	public static Ctrl_Logo CtrlLogo;

	/// <summary>
	/// The logo scene. The logo Animator's clip (a <see cref="ClipEvent"/> of 2 s on Ctrl_Logo's object)
	/// ends with the event End: Ctrl_Logo.End hides the first two logos, shows the title logo and, when
	/// the internet check passed, loads MainMenus; without a connection it shows the quit message.
	/// LogoLevel sits on the title logo, whose own clip (0 s) sends End at the end of the frame in which
	/// Ctrl_Logo.End showed it. SceneManager.LoadScene is processed at the end of the frame and the last
	/// call wins, so LogoLevel's choice (FirstVideo on a first launch, else MainMenus) replaces the
	/// MainMenus that Ctrl_Logo asked for in that same frame. That clip is held while the quit message is
	/// shown, so without a connection nothing is loaded and the player stays on the message (TryAgain
	/// reloads Logo). The message's text is in the saved language.
	/// </summary>
	static void Logo()
	{
		LanguageFromData();
		GameObject root = Ui("Ctrl_Logo", null, typeof(Animator));
		CtrlLogo = root.AddComponent<Ctrl_Logo>();
		ClipEvent clip = root.AddComponent<ClipEvent>();
		clip.seconds = 2f;
		CtrlLogo.Logo_Zalvonex = Ui("Logo_Zalvonex", root.transform, typeof(Image));
		CtrlLogo.Logo_Ralrero = Ui("Logo_Ralrero", root.transform, typeof(Image));
		GameObject title = Ui("TitleLogo", root.transform, typeof(Image), typeof(Animator));
		title.SetActive(false);
		CtrlLogo.Logo_Infinity_War = title;

		GameObject quit = Ui("Mssage_Quit", root.transform, typeof(Image));
		quit.SetActive(false);
		CtrlLogo.Mssage_Quit = quit;
		Label("Text", quit.transform, "keymsgnointernet");
		Btn("Quit", quit.transform, CtrlLogo.QuitGame);
		Btn("TryAgain", quit.transform, CtrlLogo.TryAgain);

		title.AddComponent<LogoLevel>();
		title.AddComponent<ClipEvent>().heldBy = quit;
	}

	// ---------------------------------------------------------------- FirstVideo
	/// <summary>The first-launch video: Level_FirstVideo with a VideoPlayer whose clip lasts 3 s.</summary>
	static void FirstVideo()
	{
		GameObject go = new GameObject("Level_FirstVideo", typeof(VideoPlayer));
		VideoPlayer player = go.GetComponent<VideoPlayer>();
		player.clip = new VideoClip { name = "FirstVideo", length = 3.0 };
		go.AddComponent<Level_FirstVideo>().videoPlayer = player;
	}

	// ---------------------------------------------------------------- Loader
	/// <summary>The scene between scenes: LevelLoader (loads the name LevelLoader.Load stored) and MenuLevel.</summary>
	static void Loader()
	{
		GameObject go = Ui("Loader", null);
		go.AddComponent<LevelLoader>();
		go.AddComponent<MenuLevel>();
	}

	// ---------------------------------------------------------------- helpers
	/// <summary>The folder of the inspector data (data/ beside the program).</summary>
	public static string DataPath(string file) { return Path.Combine(AppContext.BaseDirectory, "data", file); }

	/// <summary>Loads data/file into the object's public fields, as Unity loads inspector values.</summary>
	public static void LoadInto(string file, object target)
	{
		JsonConvert.PopulateObject(File.ReadAllText(DataPath(file)), target);
	}

	/// <summary>A LanguageManager with the translations of data/language.json.</summary>
	static LanguageManager LanguageFromData()
	{
		LanguageManager language = new GameObject("LanguageManager").AddComponent<LanguageManager>();
		language.enFont = new Font("en");
		language.faFont = new Font("fa");
		LoadInto("language.json", language);
		return language;
	}

	/// <summary>A UI object (RectTransform) under parent with the given components.</summary>
	public static GameObject Ui(string name, Transform parent, params Type[] components)
	{
		Type[] all = new Type[components.Length + 1];
		all[0] = typeof(RectTransform);
		components.CopyTo(all, 1);
		GameObject go = new GameObject(name, all);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>A Text under parent; with a key, a LanguageText shows it in the saved language.</summary>
	public static Text Label(string name, Transform parent, string key = null)
	{
		GameObject go = Ui(name, parent, typeof(Text));
		if (key != null)
			go.AddComponent<LanguageText>().key = key;
		return go.GetComponent<Text>();
	}

	/// <summary>A Button under parent whose click calls the handler, as the scene's OnClick list does.</summary>
	public static Button Btn(string name, Transform parent, UnityEngine.Events.UnityAction onClick = null)
	{
		Button b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		if (onClick != null)
			b.onClick.AddListener(onClick);
		return b;
	}

	public static Sprite Art(string name) { return new Sprite { name = name }; }
}
