using UnityEngine;

/// <summary>
/// Sniper scope overlay. ScopeState shows or hides it and swaps the hands camera off or back on;
/// FpsCamOff hides the hands for a shot taken before the scope is up; Fire kicks the overlay.
/// </summary>
public class HUD_Scope:MonoBehaviour
{
	public static HUD_Scope P;
	public GameObject scope;
	public Animator animator;

	void Awake ()
	{
		P = this;
		scope.SetActive (false);
	}

	public void ScopeState (bool state)
	{
		scope.SetActive (state);
		if (GameCamera.instance)
			GameCamera.instance.SetFpsCameraEnabled (!state);
	}

	public void FpsCamOff ()
	{
		if (GameCamera.instance)
			GameCamera.instance.SetFpsCameraEnabled (false);
	}

	public void Fire ()
	{
		if (animator && scope.activeSelf)
			animator.SetTrigger ("fire");
	}
}
