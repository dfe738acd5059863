// Stand-in for the Unity engine: UnityEngine.LayerMask with a layer-name table the host can extend.

namespace UnityEngine
{
	public partial struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		}

		// Host API (not Unity's): names a layer (0-31), as the project's tag manager would.
		public static void SetLayerName(int layer, string name)
		{
			if (layer < 0 || layer > 31) throw new System.ArgumentOutOfRangeException(nameof(layer));
			names[layer] = string.IsNullOrEmpty(name) ? null : name;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++) if (names[i] != null && names[i] == layerName) return i;
			return -1;
		}
	}
}
