// Stand-in for the Unity engine: GameObject with its components, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool isAsset;
		bool selfActive = true;
		Transform mainTransform;

		/// <summary>
		/// Any string is accepted, whereas Unity throws when the tag is not defined in its tag
		/// list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			mainTransform = new Transform();
			Attach(mainTransform);
			Host.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool bare)
		{
			this.name = name;
		}

		public Transform transform { get { return mainTransform; } }

		public GameObject gameObject { get { return this; } }

		internal void Attach(Component c)
		{
			if (c is Transform t)
			{
				if (mainTransform != null && !ReferenceEquals(mainTransform, t))
				{
					t.TakeOver(mainTransform);
					components[components.IndexOf(mainTransform)] = t;
					mainTransform.destroyed = true;
				}
				else components.Insert(0, t);
				mainTransform = t;
			}
			else components.Add(c);
			c.owner = this;
		}

		internal void SetTransformForClone(Transform t) { mainTransform = t; }

		internal bool IsAsset { get { GameObject root = transform.root.gameObject; return root.isAsset; } }

		public bool activeSelf { get { return selfActive; } }

		internal void SetActiveSilently(bool value) { selfActive = value; }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !selfActive) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			var before = Host.ActiveStates(this);
			selfActive = value;
			Host.ApplyActiveChanges(before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			if (type == typeof(Transform) && mainTransform != null) return mainTransform;
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Host.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && !(c is Object o && !o)) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Host.CallMessage(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour c in GetComponentsInChildren<MonoBehaviour>()) received |= Host.CallMessage(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
	}
}
