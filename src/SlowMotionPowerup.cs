using UnityEngine;

/// <summary>
/// The slow motion power-up. GameManager writes its timeScale into Time.timeScale every frame,
/// so this blends GameManager.P.timeScale down to slowTimeScale on Active and back to the value it
/// had on DeActive, at blendSpeed per real second; ForceDeActive (the revive) restores it at once.
/// While active, reloads are instant (FPSPlayer.Reload) and the HUD shows overlay.
/// </summary>
public class SlowMotionPowerup:MonoBehaviour
{
	static SlowMotionPowerup P;
	public GameObject overlay;
	public float slowTimeScale = 0.4f;
	public float blendSpeed = 4f;
	bool active;
	bool blending;
	float normalTimeScale = 1f;
	float target = 1f;

	void Awake ()
	{
		P = this;
		overlay.SetActive (false);
	}

	void Update ()
	{
		if (!blending)
			return;
		// Unscaled, so the blend keeps its speed while time itself slows.
		GameManager.P.timeScale = Mathf.MoveTowards (GameManager.P.timeScale, target, Time.unscaledDeltaTime * blendSpeed);
		blending = GameManager.P.timeScale != target;
	}

	public static void Active ()
	{
		if (P && !P.active) {
			P.active = true;
			// Already on the way back from an earlier run: the earlier normal speed still holds.
			if (!P.blending)
				P.normalTimeScale = GameManager.P.timeScale;
			P.target = P.slowTimeScale;
			P.blending = true;
			P.overlay.SetActive (true);
		}
	}

	public static void DeActive ()
	{
		if (P && P.active) {
			P.active = false;
			P.target = P.normalTimeScale;
			P.blending = true;
			P.overlay.SetActive (false);
		}
	}

	public static void ForceDeActive ()
	{
		if (P && (P.active || P.blending)) {
			P.active = false;
			P.blending = false;
			GameManager.P.timeScale = P.target = P.normalTimeScale;
			P.overlay.SetActive (false);
		}
	}

	public static bool IsActive ()
	{
		return P != null && P.active;
	}
}
