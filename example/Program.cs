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
		// The web stand-in answers the connection test (through the proxy, unless HTTP_PROXY names another) and the store services.
		WebServer.Start();
		if (Environment.GetEnvironmentVariable("HTTP_PROXY") == null)
			System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(WebServer.BaseUrl);
		UnityEngine.Networking.UnityWebRequest.Rewrite = WebServer.SellerRewrite;

		// The store the game was built for (SaveData.publish_mode), given by name: Google_Store by default.
		if (args.Length > 0)
			SaveData.publish_mode = Enum.Parse<SaveData.Publish_Mode>(args[0]);
		Scenes.Register();
		Host.LoadFirstScene("Logo");
		for (int frame = 0; frame < 3000 && scene != "MainMenus"; frame++)   // at most 60 s of game time
		{
			Frame();
			if (scene == "MainMenus")
				Host.Run(0.5f);
		}
		bool reached = scene == "MainMenus";

		if (reached)
		{
			Console.WriteLine("Coins:  " + MainMenu.Instance.txtcoin.text);
			Console.WriteLine("Level:  " + MainMenu.Instance.txtLvl.text);
			Console.WriteLine("XP:     " + MainMenu.Instance.txtXp.text + " / " + MainMenu.Instance.txtXPC.text);
			Console.WriteLine("Energy: " + Energy.Instance.txtEnergy.text);
			Console.WriteLine("Name:   " + MainMenu.Instance.txtUserName.text);
		}
		// The player's actions, one a line, on the scene the game stopped in, until the input ends or the game quits.
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			Act(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
			Show();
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
		for (float t = 0f; t < seconds - 1e-4f && !Application.quitRequested; t += 0.02f)
			Frame();
	}

	/// <summary>Carries out one action on the next frames; an unknown action or name says so. A whole number N
	/// after the name (the last word of a tap, else followed by more) picks the N-th shown control of that name.</summary>
	static void Act(string[] a)
	{
		string name = a.Length > 1 ? a[1] : "";
		int index = 1;
		string[] rest = a.Skip(2).ToArray();
		if (a.Length > 2 && int.TryParse(a[2], out int n) && n > 0 && (a[0] == "tap" || a.Length > 3))
		{
			index = n;
			rest = a.Skip(3).ToArray();
		}
		switch (a[0])
		{
			case "tap":
				Button button = Active<Button>(name, index);
				Toggle toggle = Active<Toggle>(name, index);
				EventTrigger pressed = Active<EventTrigger>(name, index);
				if ((button && !button.interactable) || (toggle && !toggle.interactable))
				{
					Console.WriteLine(name + " is not interactable");
					return;
				}
				if (!button && !toggle && !pressed)
				{
					Console.WriteLine("No button, toggle or touch area named " + name);
					return;
				}
				// A tap is a press of one frame: pointer down and up, then the click.
				if (pressed)
				{
					Handle(() => pressed.OnPointerDown(new PointerEventData(null)));
					Frame();
					Handle(() => pressed.OnPointerUp(new PointerEventData(null)));
				}
				if (button)
					Handle(button.onClick.Invoke);
				else if (toggle)
					Handle(() => toggle.isOn = !toggle.isOn);
				break;
			case "type":
				InputField field = Active<InputField>(name, index);
				if (!field)
				{
					Console.WriteLine("No input field named " + name);
					return;
				}
				field.text = string.Join(" ", rest);
				Handle(() => field.onEndEdit.Invoke(field.text));
				break;
			case "slide":
				Slider slider = Active<Slider>(name, index);
				if (!slider || rest.Length == 0 || !float.TryParse(rest[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
				{
					Console.WriteLine("No slider named " + name + " or no value");
					return;
				}
				Handle(() => slider.value = value);
				break;
			case "key":
				if (!Enum.TryParse(name, out KeyCode key))
				{
					Console.WriteLine("No key named " + name);
					return;
				}
				Input.SetKey(key, true);
				Frame();
				Input.SetKey(key, false);
				break;
			case "drag":
				Drag(name, index, rest);
				break;
			case "wait":
				if (!float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
				{
					Console.WriteLine("No seconds given");
					return;
				}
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

	/// <summary>Runs a control's handler as Unity's event system does: an exception is logged and the game goes on.</summary>
	static void Handle(Action handler)
	{
		try
		{
			handler();
		}
		catch (Exception e)
		{
			Host.Errors.Add(e);
		}
	}

	/// <summary>Mouse0 held along the screen points, frame by frame, and the same pointer events to the named object's EventTrigger.</summary>
	static void Drag(string name, int index, string[] points)
	{
		GameObject target = Active<Transform>(name, index)?.gameObject;
		Vector2[] path = points.Select(Point).Where(p => p.HasValue).Select(p => p.Value).ToArray();
		if (!target || path.Length == 0 || path.Length != points.Length)
		{
			Console.WriteLine("No object named " + name + " or no points X,Y");
			return;
		}
		EventTrigger trigger = target.GetComponent<EventTrigger>();
		for (int i = 0; i < path.Length; i++)
		{
			Input.mousePosition = path[i];
			var data = new PointerEventData(null) { delta = i > 0 ? path[i] - path[i - 1] : Vector2.zero };
			if (i == 0)
			{
				Input.SetKey(KeyCode.Mouse0, true);
				if (trigger)
					Handle(() => trigger.OnPointerDown(data));
			}
			else if (trigger)
				Handle(() => trigger.OnDrag(data));
			Frame();
		}
		Input.SetKey(KeyCode.Mouse0, false);
		if (trigger)
			Handle(() => trigger.OnPointerUp(new PointerEventData(null)));
	}

	static Vector2? Point(string text)
	{
		string[] xy = text.Split(',');
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
			return new Vector2(x, y);
		return null;
	}

	/// <summary>The index-th (from 1) shown component of that type on an object of that name.</summary>
	static T Active<T>(string name, int index) where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.gameObject.name == name && Shown(c)).Skip(index - 1).FirstOrDefault();
	}

	/// <summary>A disabled Canvas shows nothing and takes no touch.</summary>
	static bool Shown(Component c)
	{
		Canvas canvas = c.GetComponentInParent<Canvas>();
		return !canvas || canvas.enabled;
	}

	/// <summary>What the player sees: the scene, each shown text, toggle, slider, filled image and world text, and the errors logged since the last look.</summary>
	static void Show()
	{
		Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			if (text.text.Length > 0 && Shown(text))
				Console.WriteLine("  " + text.gameObject.name + ": " + text.text.Replace("\n", " / "));
		foreach (Toggle toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
			if (Shown(toggle))
				Console.WriteLine("  " + toggle.gameObject.name + " (toggle): " + (toggle.isOn ? "on" : "off"));
		foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
			if (Shown(slider))
				Console.WriteLine("  " + slider.gameObject.name + " (slider): " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
		foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
			if (image.type == Image.Type.Filled && Shown(image))
				Console.WriteLine("  " + image.gameObject.name + " (fill): " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
		foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			if (mesh.text.Length > 0)
				Console.WriteLine("  " + mesh.gameObject.name + " (world): " + mesh.text);
		ShowErrors();
	}

	static void ShowErrors()
	{
		foreach (Exception e in Host.Errors.Skip(errorsShown))
			Console.WriteLine("Error: " + e);
		errorsShown = Host.Errors.Count;
	}
}
