// Stand-in for the Unity engine: Resources.Load returns what the host registered under that name.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Host.prefabs.TryGetValue(path, out Object o) ? o : null;
		}
	}

	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Host.FindMethod(type, "OnEnable", 0)?.Invoke(so, null);
			return so;
		}
	}
}
