using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Head shot banner: Show puts it up with the combo count ("x2" from the second head shot on) and
/// it hides itself showTime seconds after the last call.
/// </summary>
public class HUD_HeadShot:MonoBehaviour
{
	static HUD_HeadShot P;
	public GameObject panel;
	public Text comboText;
	public float showTime = 1.5f;

	void Awake ()
	{
		P = this;
		panel.SetActive (false);
	}

	public static void Show (int combo)
	{
		if (P)
			P._show (combo);
	}

	void _show (int combo)
	{
		comboText.text = combo > 1 ? "x" + combo : string.Empty;
		panel.SetActive (true);
		CancelInvoke ("Hide");
		Invoke ("Hide", showTime);
	}

	void Hide ()
	{
		panel.SetActive (false);
	}
}
