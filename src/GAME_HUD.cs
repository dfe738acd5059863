using UnityEngine;

/// <summary>
/// Root of the in-game HUD. Show and Hide switch its Canvas; the tutorials and the stand/crouch
/// control are inspector objects that the FPS nodes turn on and off.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class GAME_HUD:MonoBehaviour
{
	public static GAME_HUD instance;
	public GameObject tutorial;
	public GameObject tiltTutorial;
	public GameObject standCrouch;
	Canvas canvas;

	void Awake ()
	{
		instance = this;
		canvas = GetComponent<Canvas> ();
		SetActive (tutorial, false);
		SetActive (tiltTutorial, false);
	}

	public static void Show ()
	{
		instance.canvas.enabled = true;
	}

	public static void Hide ()
	{
		instance.canvas.enabled = false;
	}

	public static void ShowTutorial ()
	{
		SetActive (instance.tutorial, true);
	}

	public static void HideTutorial ()
	{
		SetActive (instance.tutorial, false);
	}

	public static void ShowTiltTutorial ()
	{
		SetActive (instance.tiltTutorial, true);
	}

	public static void HideTiltTutorial ()
	{
		SetActive (instance.tiltTutorial, false);
	}

	public void SetStandCrouchStatus (bool state)
	{
		SetActive (standCrouch, state);
	}

	static void SetActive (GameObject g, bool state)
	{
		if (g)
			g.SetActive (state);
	}
}
