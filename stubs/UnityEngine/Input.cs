// Stand-in for the Unity engine (plain): Input reads what the host or a test sets (keys, axes, mouse, tilt).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Unity's values for the keys the game reads.</summary>
	public enum KeyCode
	{
		Escape = 27, Space = 32, C = 99, R = 114, Mouse0 = 323, Mouse1 = 324,
		Joystick1Button0 = 350, Joystick1Button5 = 355, Joystick1Button6 = 356, Joystick1Button7 = 357
	}

	public static partial class Input
	{
		class KeyState { public bool held; public int downFrame = -10, upFrame = -10; public bool downSeen, upSeen; }

		static readonly Dictionary<KeyCode, KeyState> keys = new Dictionary<KeyCode, KeyState>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		/// <summary>Host API (not Unity's): presses or releases a key (mouse buttons are Mouse0..). GetKeyDown/GetKeyUp
		/// answer true during the frame this is called in, or the next frame when nothing read it in this one.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			KeyState s = State(key);
			if (s.held == down) return;
			s.held = down;
			if (down) { s.downFrame = Time.frameCount; s.downSeen = false; }
			else { s.upFrame = Time.frameCount; s.upSeen = false; }
		}

		/// <summary>Host API (not Unity's): the value GetAxis and GetAxisRaw return for the named axis.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		/// <summary>Host API (not Unity's): releases every key and zeroes the axes, mouse and tilt.</summary>
		public static void Clear() { keys.Clear(); axes.Clear(); mousePosition = Vector3.zero; acceleration = Vector3.zero; }

		public static bool GetKey(KeyCode key) { return keys.TryGetValue(key, out KeyState s) && s.held; }

		public static bool GetKeyDown(KeyCode key)
		{
			return keys.TryGetValue(key, out KeyState s) && Edge(s.downFrame, ref s.downSeen);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keys.TryGetValue(key, out KeyState s) && Edge(s.upFrame, ref s.upSeen);
		}

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		static bool Edge(int frame, ref bool seenInThatFrame)
		{
			int now = Time.frameCount;
			if (now == frame) { seenInThatFrame = true; return true; }
			return now == frame + 1 && !seenInThatFrame;
		}

		static KeyState State(KeyCode key)
		{
			if (!keys.TryGetValue(key, out KeyState s)) keys[key] = s = new KeyState();
			return s;
		}
	}
}
