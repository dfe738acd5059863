// Stand-in for the Unity engine (plain): Physics ray tests against enabled SphereColliders (the only shapes hit),
// colliders that keep their settings, and a Rigidbody that keeps its velocity without simulating.
namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}

	public partial class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public partial class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
	}

	public static partial class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(origin, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 d = end - start;
			return Cast(start, d, out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
		}

		/// <summary>The nearest enabled SphereCollider on an active object of a masked layer that the ray enters
		/// within maxDistance (a ray starting inside a sphere does not hit it, as in Unity).</summary>
		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q)
		{
			hitInfo = default;
			float len = direction.magnitude;
			if (len <= 0f) return false;
			Vector3 dir = direction / len;
			// UseGlobal counts as Collide here; Unity reads Physics.queriesHitTriggers for
			// UseGlobal, so the results match only while that setting is true, which is its
			// default.
			bool triggers = q != QueryTriggerInteraction.Ignore;
			bool found = false;
			float best = maxDistance;
			foreach (SphereCollider s in Object.FindObjectsOfType<SphereCollider>())
			{
				if (!s.enabled || (s.isTrigger && !triggers) || ((1 << s.gameObject.layer) & layerMask) == 0) continue;
				Vector3 c = s.transform.TransformPoint(s.center);
				Vector3 scale = s.transform.lossyScale;
				float r = s.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
				Vector3 oc = origin - c;
				if (oc.sqrMagnitude <= r * r) continue;
				float b = Vector3.Dot(oc, dir);
				float disc = b * b - (oc.sqrMagnitude - r * r);
				if (disc < 0f) continue;
				float t = -b - Mathf.Sqrt(disc);
				if (t < 0f || t > best) continue;
				best = t;
				found = true;
				Vector3 p = origin + dir * t;
				hitInfo = new RaycastHit { point = p, normal = (p - c).normalized, distance = t, collider = s };
			}
			return found;
		}
	}
}
