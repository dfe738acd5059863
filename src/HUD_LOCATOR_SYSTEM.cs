using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One screen marker per located target, made from the hidden sample with the LocatorNode's icon,
/// colour and text (plus the distance in metres when showDistance is on). A marker sits over its
/// target; off screen it sticks to the screen edge toward the target when the node is _360 and
/// hides otherwise. Markers go when removed or when their target is destroyed.
/// </summary>
public class HUD_LOCATOR_SYSTEM:MonoBehaviour
{
	static HUD_LOCATOR_SYSTEM P;
	public GameObject sampleMarker;
	public RectTransform container;
	/// <summary>
	/// How far toward the screen edge an off-screen marker goes, 1 being the edge itself.
	/// </summary>
	public float edge = 0.9f;

	class Marker
	{
		public Transform target;
		public LocatorNode node;
		public GameObject obj;
		public Text text;
	}
	List<Marker> markers = new List<Marker> ();

	void Awake ()
	{
		P = this;
		sampleMarker.SetActive (false);
	}

	public static void Make (Transform target, LocatorNode node)
	{
		P._make (target, node);
	}

	public static void Remove (Transform target)
	{
		P._remove (target);
	}

	void _make (Transform target, LocatorNode node)
	{
		// A target has one marker; setting it again replaces the old one.
		_remove (target);
		GameObject obj = Instantiate (sampleMarker, container);
		obj.SetActive (true);
		Image icon = obj.GetComponentInChildren<Image> (true);
		if (icon) {
			if (node.icon)
				icon.sprite = node.icon;
			icon.color = node.color;
		}
		Text text = obj.GetComponentInChildren<Text> (true);
		if (text)
			text.color = node.color;
		markers.Add (new Marker { target = target, node = node, obj = obj, text = text });
	}

	void _remove (Transform target)
	{
		markers.RemoveAll (m => {
			if (m.target == target) {
				Destroy (m.obj);
				return true;
			}
			return false;
		});
	}

	void LateUpdate ()
	{
		markers.RemoveAll (m => {
			if (!m.target || !m.obj) {
				if (m.obj)
					Destroy (m.obj);
				return true;
			}
			return false;
		});
		if (!GameCamera.instance)
			return;
		Camera cam = GameCamera.instance.worldCam;
		foreach (Marker m in markers) {
			// Projects the target by the camera's field of view: -1 to 1 across the screen.
			Vector3 local = cam.transform.InverseTransformPoint (m.target.position);
			float h = Mathf.Tan (cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Mathf.Max (Screen.height, 1);
			Vector2 v = new Vector2 (local.x / (h * aspect), local.y / h);
			bool onScreen = local.z > 0.01f && Mathf.Abs (v.x) <= local.z && Mathf.Abs (v.y) <= local.z;
			if (onScreen) {
				v /= local.z;
			} else {
				if (!m.node._360 || v.sqrMagnitude < 0.0001f) {
					m.obj.SetActive (false);
					continue;
				}
				// Off screen or behind: pushed out along its direction to the screen's edge.
				v /= Mathf.Max (Mathf.Abs (v.x), Mathf.Abs (v.y));
				v *= edge;
			}
			m.obj.SetActive (true);
			m.obj.transform.position = new Vector3 ((v.x * 0.5f + 0.5f) * Screen.width, (v.y * 0.5f + 0.5f) * Screen.height, 0f);
			if (m.text) {
				string s = m.node.text;
				if (m.node.showDistance)
					s += " " + Vector3.Distance (cam.transform.position, m.target.position).ToString ("0") + "m";
				m.text.text = s;
			}
		}
	}
}
