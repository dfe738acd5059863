using UnityEngine;

/// <summary>
/// The no-reload power-up: while active FPSPlayer.Reload refills the magazine at once with no
/// reload animation. The HUD shows icon meanwhile.
/// </summary>
public class NoReloadedPowerup:MonoBehaviour
{
	static NoReloadedPowerup P;
	public GameObject icon;
	bool active;

	void Awake ()
	{
		P = this;
		icon.SetActive (false);
	}

	public static void Active ()
	{
		if (P) {
			P.active = true;
			P.icon.SetActive (true);
		}
	}

	public static void DeActive ()
	{
		if (P) {
			P.active = false;
			P.icon.SetActive (false);
		}
	}

	public static bool IsActive ()
	{
		return P != null && P.active;
	}
}
