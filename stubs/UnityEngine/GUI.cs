// Stand-in for the Unity engine (plain): immediate-mode GUI and Gizmos; they keep their colour and draw nothing.
namespace UnityEngine
{
	public static partial class GUI
	{
		public static Color color { get; set; } = Color.white;
	}

	public static partial class GUILayout
	{
		public static void Label(string text) { }
	}

	public static partial class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
