// Stand-in for the Unity engine (plain): Screen, Application (without internetReachability), Cursor; they keep
// what is set on them.
namespace UnityEngine
{
	public enum CursorLockMode { Locked = 1 }

	public static partial class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 320f;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static partial class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>A phone by default; the host may set it.</summary>
		public static bool isMobilePlatform { get; set; } = true;

		/// <summary>Host API (not Unity's): set once Quit() was called.</summary>
		public static bool quitRequested { get; set; }
		/// <summary>Host API (not Unity's): the last url OpenURL was given.</summary>
		public static string lastOpenedUrl { get; set; }

		public static void Quit() { quitRequested = true; }
		public static void OpenURL(string url) { lastOpenedUrl = url; }
	}

	public static partial class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
}
