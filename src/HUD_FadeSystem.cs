using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen black image. FadeIn brings it up to opaque, FadeOut takes it back to clear; a fade
/// lasts fadeTime, or fastFadeTime while fastMode is on (read every frame, since FadeScreenNode sets
/// it after starting the fade). Unscaled time keeps fades running while the game is paused.
/// </summary>
public class HUD_FadeSystem:MonoBehaviour
{
	public static HUD_FadeSystem P;
	public Image image;
	public float fadeTime = 1f;
	public float fastFadeTime = 0.5f;
	public bool fastMode;
	float alpha;
	float target;

	void Awake ()
	{
		P = this;
		// Starts from whatever the inspector left on the image.
		alpha = target = image.color.a;
		image.enabled = alpha > 0f;
	}

	public void FadeIn ()
	{
		target = 1f;
		image.enabled = true;
	}

	public void FadeOut ()
	{
		target = 0f;
	}

	void Update ()
	{
		if (alpha == target)
			return;
		alpha = Mathf.MoveTowards (alpha, target, Time.unscaledDeltaTime / Mathf.Max (fastMode ? fastFadeTime : fadeTime, 0.01f));
		Color c = image.color;
		c.a = alpha;
		image.color = c;
		// A clear image is switched off so it stops drawing and blocking touches.
		image.enabled = alpha > 0f;
	}
}
