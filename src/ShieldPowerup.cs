using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shield power-up (also given for a few seconds after a revive). While active FPSPlayer
/// copies IsActive into its shield each frame; the HUD shows the shield overlay, and each hit
/// taken on it flashes impactFlash, which fades at flashFadeSpeed per second.
/// </summary>
public class ShieldPowerup:MonoBehaviour
{
	static ShieldPowerup P;
	public GameObject shield;
	public Image impactFlash;
	public float flashFadeSpeed = 3f;
	bool active;
	float flash;

	void Awake ()
	{
		P = this;
		shield.SetActive (false);
		SetFlash (0f);
	}

	void Update ()
	{
		if (flash > 0f)
			SetFlash (Mathf.MoveTowards (flash, 0f, Time.deltaTime * flashFadeSpeed));
	}

	void SetFlash (float value)
	{
		flash = value;
		if (impactFlash) {
			Color c = impactFlash.color;
			c.a = value;
			impactFlash.color = c;
			impactFlash.enabled = value > 0f;
		}
	}

	public static void Active ()
	{
		if (P) {
			P.active = true;
			P.shield.SetActive (true);
		}
	}

	public static void DeActive ()
	{
		if (P) {
			P.active = false;
			P.shield.SetActive (false);
			P.SetFlash (0f);
		}
	}

	public static bool IsActive ()
	{
		return P != null && P.active;
	}

	public static void Impact ()
	{
		if (IsActive ())
			P.SetFlash (1f);
	}
}
