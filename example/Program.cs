// The start: plays the Unity player's part for the game's scenes.
using System;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	static string scene;
	static int errorsShown;

	public static int Main(string[] args)
	{
		// The web stand-in answers the connection test (through the proxy) and the store services.
		WebServer.Start();
		System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(WebServer.BaseUrl);
		UnityEngine.Networking.UnityWebRequest.Rewrite = WebServer.SellerRewrite;

		// The store the game was built for (SaveData.publish_mode), given by name: Google_Store by default.
		if (args.Length > 0) SaveData.publish_mode = Enum.Parse<SaveData.Publish_Mode>(args[0]);
		Scenes.Register();
		Host.LoadFirstScene("Logo");
		for (int frame = 0; frame < 3000 && scene != "MainMenus"; frame++)   // at most 60 s of game time
		{
			Frame();
			if (scene == "MainMenus") Host.Run(0.5f);
		}
		bool reached = scene == "MainMenus";

		if (reached)
		{
			Console.WriteLine("Coins:  " + MainMenu.Instance.txtcoin.text);
			Console.WriteLine("Level:  " + MainMenu.Instance.txtLvl.text);
			Console.WriteLine("XP:     " + MainMenu.Instance.txtXp.text + " / " + MainMenu.Instance.txtXPC.text);
			Console.WriteLine("Energy: " + Energy.Instance.txtEnergy.text);
			Console.WriteLine("Name:   " + MainMenu.Instance.txtUserName.text);
			// The player's actions, one a line, until the input ends or the game quits.
			string line;
			while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0) continue;
				Console.WriteLine("> " + line.Trim());
				Act(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
				Show();
			}
		}
		// The player quits: every live script hears it.
		Host.SendToAll("OnApplicationQuit");
		ShowErrors();
		WebServer.Stop();
		return Host.Errors.Count == 0 && reached ? 0 : 1;
	}

	/// <summary>One 20 ms frame, printing the scene when it changes.</summary>
	static void Frame()
	{
		if (SceneManager.GetActiveScene().name != scene)
		{
			scene = SceneManager.GetActiveScene().name;
			Console.WriteLine("Scene: " + scene);
		}
		Host.Step(0.02f);
	}

	static void Frames(float seconds)
	{
		for (float t = 0f; t < seconds - 1e-4f && !Application.quitRequested; t += 0.02f) Frame();
	}

	/// <summary>Carries out one action on the next frames; an unknown action or name says so.</summary>
	static void Act(string[] a)
	{
		string name = a.Length > 1 ? a[1] : "";
		switch (a[0])
		{
			case "tap":
				Button button = Active<Button>(name);
				Toggle toggle = Active<Toggle>(name);
				EventTrigger pressed = Active<EventTrigger>(name);
				if ((button && !button.interactable) || (toggle && !toggle.interactable)) { Console.WriteLine(name + " is not interactable"); return; }
				if (!button && !toggle && !pressed) { Console.WriteLine("No button, toggle or touch area named " + name); return; }
				// A tap is a press of one frame: pointer down and up, then the click.
				if (pressed) { pressed.OnPointerDown(new PointerEventData(null)); Frame(); pressed.OnPointerUp(new PointerEventData(null)); }
				if (button) button.onClick.Invoke();
				else if (toggle) toggle.isOn = !toggle.isOn;
				break;
			case "type":
				InputField field = Active<InputField>(name);
				if (!field) { Console.WriteLine("No input field named " + name); return; }
				field.text = string.Join(" ", a.Skip(2));
				field.onEndEdit.Invoke(field.text);
				break;
			case "slide":
				Slider slider = Active<Slider>(name);
				if (!slider || a.Length < 3 || !float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) { Console.WriteLine("No slider named " + name + " or no value"); return; }
				slider.value = value;
				break;
			case "key":
				if (!Enum.TryParse(name, out KeyCode key)) { Console.WriteLine("No key named " + name); return; }
				Input.SetKey(key, true);
				Frame();
				Input.SetKey(key, false);
				break;
			case "drag":
				Drag(name, a.Skip(2).ToArray());
				break;
			case "wait":
				if (!float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) { Console.WriteLine("No seconds given"); return; }
				Frames(seconds);
				return;
			case "pause":
			case "resume":
				Host.SendToAll("OnApplicationPause", a[0] == "pause");
				break;
			default:
				Console.WriteLine("Unknown action " + a[0]);
				return;
		}
		Frames(0.5f);
	}

	/// <summary>Mouse0 held along the screen points, frame by frame, and the same pointer events to the named object's EventTrigger.</summary>
	static void Drag(string name, string[] points)
	{
		GameObject target = Active<Transform>(name)?.gameObject;
		Vector2[] path = points.Select(Point).Where(p => p.HasValue).Select(p => p.Value).ToArray();
		if (!target || path.Length == 0 || path.Length != points.Length) { Console.WriteLine("No object named " + name + " or no points X,Y"); return; }
		EventTrigger trigger = target.GetComponent<EventTrigger>();
		for (int i = 0; i < path.Length; i++)
		{
			Input.mousePosition = path[i];
			var data = new PointerEventData(null) { position = path[i], delta = i > 0 ? path[i] - path[i - 1] : Vector2.zero };
			if (i == 0) { Input.SetKey(KeyCode.Mouse0, true); if (trigger) trigger.OnPointerDown(data); }
			else if (trigger) trigger.OnDrag(data);
			Frame();
		}
		Input.SetKey(KeyCode.Mouse0, false);
		if (trigger) trigger.OnPointerUp(new PointerEventData(null) { position = path[path.Length - 1] });
	}

	static Vector2? Point(string text)
	{
		string[] xy = text.Split(',');
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
			return new Vector2(x, y);
		return null;
	}

	static T Active<T>(string name) where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name && Shown(c));
	}

	/// <summary>A disabled Canvas shows nothing and takes no touch.</summary>
	static bool Shown(Component c)
	{
		Canvas canvas = c.GetComponentInParent<Canvas>();
		return !canvas || canvas.enabled;
	}

	/// <summary>What the player sees: the scene, each active text and the errors logged since the last look.</summary>
	static void Show()
	{
		Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			if (text.text.Length > 0 && Shown(text)) Console.WriteLine("  " + text.gameObject.name + ": " + text.text.Replace("\n", " / "));
		ShowErrors();
	}

	static void ShowErrors()
	{
		foreach (Exception e in Host.Errors.Skip(errorsShown)) Console.WriteLine("Error: " + e);
		errorsShown = Host.Errors.Count;
	}
}
