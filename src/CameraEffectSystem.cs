using UnityEngine;

/// <summary>
/// Holds the camera effect profile that ImageEffectManager applies. Every frame the current state
/// blends, at that node's blendSpeed, toward the profile of the active AreaEffectNode nearest the
/// game camera, or toward defaultProfile when the level has none. Runs in edit mode too, because
/// ImageEffectManager reads the instance there.
/// </summary>
[ExecuteInEditMode]
public class CameraEffectSystem:MonoBehaviour
{
	public static CameraEffectSystem instance;
	public CameraEffectProfile defaultProfile = new CameraEffectProfile ();
	public float defaultBlendSpeed = 1f;
	public CameraEffectProfile currentStateAreaEffect = new CameraEffectProfile ();

	void Awake ()
	{
		instance = this;
	}

	void OnEnable ()
	{
		instance = this;
	}

	void Update ()
	{
		Vector3 eye = GameCamera.instance ? GameCamera.instance.transform.position : transform.position;
		CameraEffectProfile target = defaultProfile;
		float speed = defaultBlendSpeed;
		float best = float.MaxValue;
		foreach (AreaEffectNode node in FindObjectsOfType<AreaEffectNode> ()) {
			if (!node.isActiveAndEnabled)
				continue;
			float d = (node.transform.position - eye).sqrMagnitude;
			if (d < best) {
				best = d;
				target = node.data;
				speed = node.blendSpeed;
			}
		}
		// In the editor the preview jumps straight to the target.
		float t = Application.isPlaying ? Mathf.Clamp01 (Time.deltaTime * speed) : 1f;
		Blend (currentStateAreaEffect, target, t);
	}

	/// <summary>
	/// An effect switched off in the target profile blends toward nothing: zero intensity and
	/// clear colour bands.
	/// </summary>
	static void Blend (CameraEffectProfile c, CameraEffectProfile to, float t)
	{
		Color none = new Color (0f, 0f, 0f, 0f);
		c.bloom.enabled = to.bloom.enabled;
		c.bloom.intensity = Mathf.Lerp (c.bloom.intensity, to.bloom.enabled ? to.bloom.intensity : 0f, t);
		c.bloom.threshold = Mathf.Lerp (c.bloom.threshold, to.bloom.threshold, t);
		c.bloom.blurSize = Mathf.Lerp (c.bloom.blurSize, to.bloom.blurSize, t);
		c.motionBlur.enabled = to.motionBlur.enabled;
		c.motionBlur.intensity = Mathf.Lerp (c.motionBlur.intensity, to.motionBlur.enabled ? to.motionBlur.intensity : 0f, t);
		c.ambientOcclusion.enabled = to.ambientOcclusion.enabled;
		c.ambientOcclusion.intensity = Mathf.Lerp (c.ambientOcclusion.intensity, to.ambientOcclusion.enabled ? to.ambientOcclusion.intensity : 0f, t);
		c.ambientOcclusion.radius = Mathf.Lerp (c.ambientOcclusion.radius, to.ambientOcclusion.radius, t);
		c.screenColor.enabled = to.screenColor.enabled;
		c.screenColor.upColor = Color.Lerp (c.screenColor.upColor, to.screenColor.enabled ? to.screenColor.upColor : none, t);
		c.screenColor.midColor = Color.Lerp (c.screenColor.midColor, to.screenColor.enabled ? to.screenColor.midColor : none, t);
		c.screenColor.downColor = Color.Lerp (c.screenColor.downColor, to.screenColor.enabled ? to.screenColor.downColor : none, t);
		c.fog.enabled = to.fog.enabled;
		c.fog.intensity = Mathf.Lerp (c.fog.intensity, to.fog.enabled ? to.fog.intensity : 0f, t);
		c.fog.color = Color.Lerp (c.fog.color, to.fog.color, t);
	}
}
