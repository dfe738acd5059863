// Stand-in for the Unity engine: the player's own part (not Unity API). The host registers scene builders
// and prefabs, loads the first scene and steps frames; it runs the MonoBehaviour lifecycle in Unity's order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal class Invocation { public string method; public float due; public float rate; }

		class Timed { public float due; public Action action; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Timed> timed = new List<Timed>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		static int building;
		static readonly List<Component> deferred = new List<Component>();
		internal static string pendingScene;
		internal static AsyncOperation pendingOperation;

		/// <summary>Exceptions thrown by game code during lifecycle calls, coroutines and messages (logged, as Unity does).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Registers the builder of a scene that SceneManager.LoadScene(name) runs.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			scenes[name] = builder;
		}

		/// <summary>Registers an asset that Resources.Load(name) returns.</summary>
		public static void RegisterPrefab(string name, Object asset) { prefabs[name] = asset; }

		/// <summary>Creates a prefab: an object outside every scene, never awoken, kept across scene loads.</summary>
		public static GameObject NewPrefab(string name, params Type[] components)
		{
			GameObject go;
			building++;
			try { go = new GameObject(name); go.isAsset = true; foreach (Type t in components) go.AddComponent(t); }
			finally { building--; }
			objects.Remove(go);
			deferred.RemoveAll(c => c.owner == go);
			return go;
		}

		/// <summary>Runs a builder with the lifecycle held back until it returns, as a scene's objects are
		/// deserialized before their Awake.</summary>
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally
			{
				if (--building == 0)
				{
					Component[] list = deferred.ToArray();
					deferred.Clear();
					foreach (Component c in list) if (!c.owner.IsAsset && c.owner.activeInHierarchy) Wake(c);
				}
			}
		}

		public static void LoadFirstScene(string name) { LoadSceneNow(name); }

		/// <summary>Runs one frame of the given length in seconds (scaled by Time.timeScale).</summary>
		public static void Step(float seconds)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.unscaledTime += seconds;
			Time.realtimeSinceStartup += seconds;
			Time.scaledDelta = seconds * Time.timeScale;
			Time.time += Time.scaledDelta;

			foreach (MonoBehaviour b in Live()) if (!b.started) { b.started = true; Call(b, "Start"); }
			Time.inFixedStep = true;
			// No cap limits how many fixed steps one long frame runs, unlike Unity, where
			// Time.maximumDeltaTime limits the time a single frame may add.
			while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Live()) if (b.started) Call(b, "FixedUpdate");
				Resume(Coroutine.Phase.Fixed);
			}
			Time.inFixedStep = false;

			foreach (MonoBehaviour b in Live()) if (!b.started) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Live()) if (b.started) Call(b, "Update");
			RunInvokes();
			RunTimed();
			Resume(Coroutine.Phase.Update);
			foreach (MonoBehaviour b in Live()) if (b.started) Call(b, "LateUpdate");
			Resume(Coroutine.Phase.EndOfFrame);
			FlushDestroy();
			if (pendingScene != null)
			{
				string name = pendingScene;
				AsyncOperation op = pendingOperation;
				pendingScene = null;
				pendingOperation = null;
				LoadSceneNow(name);
				op?.Complete();
			}
		}

		/// <summary>Steps frames of frameSeconds until the given game time has passed.</summary>
		public static void Run(float seconds, float frameSeconds = 0.02f)
		{
			float end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end - 1e-5f) Step(frameSeconds);
		}

		/// <summary>Destroys every object, clears registrations and resets time: a fresh player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); timed.Clear(); deferred.Clear();
			scenes.Clear(); prefabs.Clear(); Errors.Clear();
			pendingScene = null; pendingOperation = null; building = 0;
			SceneManagement.SceneManager.activeName = null;
			Time.ResetAll();
			Input.Clear();
			Screen.SetResolution(1920, 1080, true);
		}

		/// <summary>Sends a message to every live script, as the player sends OnApplicationQuit and OnApplicationPause.</summary>
		public static void SendToAll(string methodName, object value = null)
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b && b.awoken) CallMessage(b, methodName, value);
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Errors.Add(e);
			Debug.LogException(e);
		}

		internal static void Schedule(float seconds, Action action) { timed.Add(new Timed { due = Time.time + seconds, action = action }); }

		static void RunTimed()
		{
			foreach (Timed t in timed.Where(t => t.due <= Time.time).ToArray())
			{
				timed.Remove(t);
				try { t.action(); } catch (Exception e) { Report(e); }
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b || b.invokes.Count == 0) continue;
				foreach (Invocation i in b.invokes.ToArray())
				{
					if (i.due > Time.time || !b.invokes.Contains(i)) continue;
					if (i.rate > 0f) i.due += i.rate; else b.invokes.Remove(i);
					MethodInfo m = FindMethod(b.GetType(), i.method, 0);
					if (m != null) Invoke(b, m, null);
				}
			}
		}

		static void Resume(Coroutine.Phase phase)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b || b.coroutines.Count == 0 || !b.gameObject.activeInHierarchy) continue;
				foreach (Coroutine co in b.coroutines.ToArray())
					if (!co.finished && (co.lastFrame != Time.frameCount || phase != Coroutine.Phase.Update) && co.WaitPhase == phase && co.Ready()) co.Advance();
			}
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return behaviours.ToArray().Where(b => !b.destroyed && b.isEnabled && b.awoken && b.owner.activeInHierarchy);
		}

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed && !o.IsAsset).ToArray(); }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (building > 0) { deferred.Add(c); return; }
			if (!c.owner.IsAsset && c.owner.activeInHierarchy) Wake(c);
		}

		internal static void Adopt(GameObject go)
		{
			objects.Add(go);
			foreach (Component c in go.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
		}

		internal static void WakeTree(GameObject root)
		{
			if (building > 0) { foreach (GameObject go in Tree(root)) deferred.AddRange(go.components); return; }
			foreach (GameObject go in Tree(root)) if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
		}

		static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.destroyed) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.isEnabled && !mb.destroyed && mb.owner.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.awoken || !mb.owner.activeInHierarchy) return;
			Call(mb, mb.isEnabled ? "OnEnable" : "OnDisable");
		}

		internal static List<(GameObject, bool)> ActiveStates(GameObject root)
		{
			return Tree(root).Select(g => (g, g.activeInHierarchy)).ToList();
		}

		internal static void ApplyActiveChanges(List<(GameObject, bool)> before)
		{
			foreach (var (go, was) in before)
			{
				bool now = go.activeInHierarchy;
				if (was == now || go.IsAsset) continue;
				if (building > 0) { if (now) deferred.AddRange(go.components); continue; }
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb)) continue;
					if (now) Wake(mb);
					else
					{
						if (mb.awoken && mb.isEnabled) Call(mb, "OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
		}

		internal static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (Transform c in root.transform.children.ToArray())
				foreach (GameObject g in Tree(c.gameObject)) yield return g;
		}

		internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

		static void FlushDestroy()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (GameObject g in Tree(go).ToArray()) foreach (Component c in g.components.ToArray()) Teardown(c);
				foreach (GameObject g in Tree(go).ToArray()) { g.destroyed = true; objects.Remove(g); }
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c) { Teardown(c); c.owner.components.Remove(c); }
			else obj.destroyed = true;
		}

		static void Teardown(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken && mb.isEnabled && mb.owner.activeInHierarchy) Call(mb, "OnDisable");
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.awoken) Call(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		internal static void LoadSceneNow(string name)
		{
			if (name == null || !scenes.TryGetValue(name, out Action builder))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not registered by the host.");
				return;
			}
			FlushDestroy();
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(go);
			timed.RemoveAll(t => true);
			SceneManagement.SceneManager.activeName = name;
			Build(builder);
			SendToAll("OnLevelWasLoaded", 0); // after the new scene's Awake, before its Start; no build indices here
		}

		static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			if (m == null) return;
			object r = Invoke(b, m, null);
			if (r is System.Collections.IEnumerator e && !b.destroyed) b.StartCoroutine(e);
		}

		internal static bool CallMessage(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 1);
			if (m == null || (value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) m = FindMethod(c.GetType(), name, 0);
			if (m == null) return false;
			if (Invoke(c, m, value) is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			return true;
		}

		internal static object Invoke(object target, MethodInfo m, object value)
		{
			try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null); }
			catch (Exception e) { Report(e); return null; }
		}

		/// <summary>Finds an instance method by name (any access, base classes too) with the given parameter count (-1 any).</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && (parameters < 0 || m.GetParameters().Length == parameters) && !m.IsGenericMethodDefinition);
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}
	}
}
