// Stand-in for the Unity engine (plain): Camera, renderers, Material, Shader, Mesh, Light, TextMesh, ParticleSystem,
// RenderSettings and QualitySettings; they keep what is set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum AmbientMode { }
}

namespace UnityEngine
{
	public enum FogMode { Exponential = 2, ExponentialSquared = 3 }

	public partial class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		/// <summary>Pinhole projection through the screen point (pixels, origin bottom left) with the Screen's size.</summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float w = Screen.width > 0 ? Screen.width : 1, h = Screen.height > 0 ? Screen.height : 1;
			float x = pos.x / w * 2f - 1f, y = pos.y / h * 2f - 1f;
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			// The ray starts at the camera's position and is always a perspective ray, whereas
			// Unity's starts on the near clip plane.
			return new Ray(transform.position, transform.TransformDirection(new Vector3(x * t * aspect, y * t, 1f).normalized));
		}
	}

	public partial class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
	}

	public partial class Shader : Object
	{
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static float GetGlobalFloat(string name) { return globals.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
	}

	public partial class Mesh : Object { }

	public partial class Renderer : Component
	{
		Material[] mats = new Material[0];

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		/// <summary>
		/// The getter hands out the array the renderer holds, so writing to an element changes the
		/// renderer; Unity returns a copy.
		/// </summary>
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
		public Material material
		{
			// The getter returns the first material itself, or null when there are none; Unity's
			// getter instantiates a copy for this renderer.
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length > 0) mats[0] = value; else mats = new[] { value }; }
		}
	}

	public partial class MeshRenderer : Renderer
	{
		public Mesh additionalVertexStreams { get; set; }
	}

	public partial class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public partial class Light : Behaviour { }

	public partial class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public partial class ParticleSystem : Component
	{
		bool emitting = true;

		/// <summary>A handle like Unity's: setting <c>enabled</c> on a copy changes the system.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
		}

		public EmissionModule emission { get { return new EmissionModule(this); } }
	}

	public static partial class RenderSettings
	{
		public static Light sun { get; set; }
		public static Material skybox { get; set; }
		public static Rendering.AmbientMode ambientMode { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	public static partial class QualitySettings
	{
		static int level;

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}
}
