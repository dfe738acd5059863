// Stand-in for the Unity engine: Instantiate's deep copy. A GameObject tree is copied with its components;
// references into the copied tree point into the copy. Game scripts copy their serialized fields (public or
// [SerializeField], not [NonSerialized]) as Unity does; engine components copy all their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// Anything that is neither a GameObject nor a component is copied shallowly, so
				// its lists, arrays and nested objects are shared with the original, whereas
				// Unity's Instantiate copies its serialized fields in full.
				var copy = (Object)MemberwiseCopy(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (GameObject g in Host.Tree(source)) map[g] = new GameObject(g.name, true) { tag = g.tag, layer = g.layer };
			foreach (GameObject g in Host.Tree(source))
			{
				var ng = (GameObject)map[g];
				if (!g.activeSelf) ng.SetActiveSilently(false);
				foreach (Component c in g.components)
				{
					if (c.destroyed) continue;
					Component nc = c is Transform || c.GetType().Assembly == engine ? (Component)MemberwiseCopy(c) : (Component)Activator.CreateInstance(c.GetType(), true);
					nc.ResetAsNew();
					if (nc is Behaviour nb) nb.isEnabled = ((Behaviour)c).isEnabled;
					nc.owner = ng;
					ng.components.Add(nc);
					if (nc is Transform nt) { nt.ResetHierarchyForClone(); ng.SetTransformForClone(nt); }
					map[c] = nc;
				}
			}
			foreach (GameObject g in Host.Tree(source))
				foreach (Transform child in g.transform.children)
					((Transform)map[g.transform]).AddChildForClone((Transform)map[child.transform]);
			var visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (GameObject g in Host.Tree(source))
				foreach (Component c in g.components)
					if (!c.destroyed && !(c is Transform)) CopyFields(c, map[c], map, visited, c.GetType().Assembly == engine);

			var root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			Transform rt = root.transform;
			if (parent != null) rt.SetParentSilently(parent, worldPositionStays || position.HasValue);
			if (position.HasValue) rt.position = position.Value;
			if (rotation.HasValue) rt.rotation = rotation.Value;
			foreach (GameObject g in Host.Tree(root)) Host.Adopt(g);
			Host.WakeTree(root);
			return original is GameObject ? root : (Object)map[original];
		}

		/// <summary>A listener whose target lies inside the copied tree calls the copy, as a persistent listener
		/// of a prefab does; a lambda's captured objects are mapped the same way.</summary>
		static Delegate Retarget(Delegate d, Dictionary<object, object> map, Dictionary<object, object> visited)
		{
			object target = d.Target;
			if (target == null) return d;
			if (target is Object) return map.TryGetValue(target, out object mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d;
			FieldInfo[] captured = target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (!captured.Any(f => f.GetValue(target) is object c && map.ContainsKey(c))) return d;
			if (!visited.TryGetValue(target, out object closure))
			{
				visited[target] = closure = MemberwiseCopy(target);
				foreach (FieldInfo f in captured)
					if (f.GetValue(target) is object c && map.TryGetValue(c, out object m)) f.SetValue(closure, m);
			}
			return Delegate.CreateDelegate(d.GetType(), closure, d.Method);
		}

		static object MemberwiseCopy(object o)
		{
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		}

		static readonly Type[] core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && !core.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly || f.IsDefined(typeof(CompilerGeneratedAttribute))) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, Dictionary<object, object> visited, bool all)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				if (all ? !f.IsInitOnly : Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, visited));
		}

		static object CopyValue(object v, Dictionary<object, object> map, Dictionary<object, object> visited)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = v.GetType();
			if (v is Delegate d) return Retarget(d, map, visited);
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (visited.TryGetValue(v, out object done)) return done;
			if (v is Array arr)
			{
				var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				visited[v] = copy;
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, visited), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				visited[v] = list;
				foreach (object item in (IList)v) list.Add(CopyValue(item, map, visited));
				return list;
			}
			// A struct is returned whole, so a reference it holds to an object of the copied tree
			// still points at the original, where Unity would point it into the copy.
			if (t.IsValueType) return v;
			// Such an object is shared with the original by reference; Unity does not copy a field
			// of a type it cannot serialize, leaving the copy's own initial value.
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null) return v;
			object nested = Activator.CreateInstance(t, true);
			visited[v] = nested;
			foreach (FieldInfo f in Fields(t))
				if (Serialized(f)) f.SetValue(nested, CopyValue(f.GetValue(v), map, visited));
			return nested;
		}
	}
}
