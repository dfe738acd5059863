using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Subtitle box. ShowText writes the line (typed out letter by letter in typing mode), shows the
/// narrator's name, and hides the box again after the time it returns, which callers wait for.
/// </summary>
public class HUD_Dialogue:MonoBehaviour
{
	public static HUD_Dialogue P;
	public GameObject panel;
	public Text text;
	public Text narratorText;
	/// <summary>
	/// Letters per second in typing mode.
	/// </summary>
	public float typingSpeed = 30f;
	/// <summary>
	/// Reading time per letter when no voice clip gives the length, never under minTime.
	/// </summary>
	public float readTimePerLetter = 0.06f;
	public float minTime = 2f;
	Font defaultFont;
	string line = string.Empty;
	bool typing;
	float showTime;

	void Awake ()
	{
		P = this;
		defaultFont = text.font;
		panel.SetActive (false);
	}

	/// <summary>
	/// Returns the seconds the line stays up: the voice clip's length when given (at least the
	/// typing time), otherwise the typing time plus reading time.
	/// </summary>
	public float ShowText (string text, bool typing, TextAnchor alignment, Font font, int size, Color color, Actor narrator, float duration = 0f)
	{
		line = text ?? string.Empty;
		this.typing = typing;
		this.text.alignment = alignment;
		this.text.font = font != null ? font : defaultFont;
		this.text.fontSize = size;
		this.text.color = color;
		if (narratorText) {
			narratorText.text = narrator != null ? narrator.actorName : string.Empty;
			narratorText.gameObject.SetActive (narrator != null);
		}
		float typeTime = typing ? line.Length / Mathf.Max (typingSpeed, 1f) : 0f;
		if (duration > 0f)
			showTime = Mathf.Max (duration, typeTime);
		else
			showTime = Mathf.Max (minTime, typeTime + line.Length * readTimePerLetter);
		StopCoroutine ("_Show");
		StartCoroutine ("_Show");
		return showTime;
	}

	IEnumerator _Show ()
	{
		panel.SetActive (true);
		float t = 0f;
		while (t < showTime) {
			int letters = typing ? Mathf.Min (line.Length, (int)(t * typingSpeed)) : line.Length;
			text.text = line.Substring (0, letters);
			yield return null;
			t += Time.deltaTime;
		}
		text.text = string.Empty;
		panel.SetActive (false);
	}
}
