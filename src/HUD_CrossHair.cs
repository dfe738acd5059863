using UnityEngine;

/// <summary>
/// Crosshair whose parts spread apart with the target FPSPlayer sets each frame (0 to 1). A target
/// of 0 (aiming, reloading, changing weapon) hides the parts.
/// </summary>
public class HUD_CrossHair:MonoBehaviour
{
	static HUD_CrossHair P;
	/// <summary>
	/// Each part moves along the direction of its inspector position from the centre.
	/// </summary>
	public Transform[] parts;
	public float minSpread = 10f;
	public float maxSpread = 60f;
	public float speed = 10f;
	Vector3[] dirs;
	float target;
	float current;

	void Awake ()
	{
		P = this;
		dirs = new Vector3[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			dirs [i] = parts [i].localPosition.normalized;
	}

	public static void SetTarget (float value)
	{
		if (P)
			P.target = Mathf.Clamp01 (value);
	}

	void Update ()
	{
		current = Mathf.Lerp (current, target, Mathf.Clamp01 (Time.unscaledDeltaTime * speed));
		float spread = Mathf.Lerp (minSpread, maxSpread, current);
		bool visible = target > 0f;
		for (int i = 0; i < parts.Length; i++) {
			if (parts [i].gameObject.activeSelf != visible)
				parts [i].gameObject.SetActive (visible);
			parts [i].localPosition = dirs [i] * spread;
		}
	}
}
