// Stand-in for the Unity engine: SceneManager builds scenes through the builders the host registered.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static string activeName;

		public static Scene GetActiveScene() { return new Scene { name = activeName }; }

		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Host.pendingScene = sceneName;
			Host.pendingOperation = new AsyncOperation();
			return Host.pendingOperation;
		}
	}
}
