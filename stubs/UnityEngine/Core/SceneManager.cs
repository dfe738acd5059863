// Stand-in for the Unity engine: SceneManager builds scenes through the builders the host registered.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return name != null; } }
		public bool IsValid() { return name != null; }
	}

	public static class SceneManager
	{
		internal static string activeName;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static int sceneCountInBuildSettings { get { return Host.sceneOrder.Count; } }

		public static Scene GetActiveScene() { return new Scene { name = activeName, buildIndex = Host.sceneOrder.IndexOf(activeName) }; }

		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

		public static void LoadScene(int sceneBuildIndex) { LoadScene(Host.sceneOrder[sceneBuildIndex]); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Host.pendingScene = sceneName;
			Host.pendingOperation = new AsyncOperation();
			return Host.pendingOperation;
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Host.sceneOrder[sceneBuildIndex]); }

		internal static void RaiseLoaded(string name)
		{
			sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
		}
	}
}
