// Stand-in for the Unity engine: the base Object with Unity's null semantics, Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only two of Unity's flags are declared here, with the same values Unity gives them.
	/// </summary>
	public enum HideFlags { HideInInspector = 2, NotEditable = 8 }

	public partial class Object
	{
		static int lastId;
		int instanceId = ++lastId;
		internal bool destroyed;
		string objectName;

		public virtual string name
		{
			get { return objectName ?? ""; }
			set { objectName = value; }
		}

		public HideFlags hideFlags { get; set; }

		internal void NewIdentity() { instanceId = ++lastId; destroyed = false; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !this); }

		public override int GetHashCode() { return instanceId; }

		public static implicit operator bool(Object exists) { return exists is not null && !exists.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null, true); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, null, false); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation, true); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			if (t > 0f) Host.Schedule(t, () => Host.QueueDestroy(obj));
			else Host.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
