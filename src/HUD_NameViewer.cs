using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the name of the living actor under the crosshair (FpsNameViewer sets it five times a
/// second) and hides the label when there is none.
/// </summary>
public class HUD_NameViewer:MonoBehaviour
{
	static HUD_NameViewer P;
	public GameObject panel;
	public Text nameText;

	void Awake ()
	{
		P = this;
		panel.SetActive (false);
	}

	public static void SetActor (Actor actor)
	{
		if (P)
			P._setActor (actor);
	}

	void _setActor (Actor actor)
	{
		bool show = actor != null && !actor.isDeath && !string.IsNullOrEmpty (actor.actorName);
		if (show)
			nameText.text = actor.actorName;
		panel.SetActive (show);
	}
}
