// The start: plays the part of an Animator clip that carries one animation event (the player's own part, not game code).
using System.Collections;
using UnityEngine;

/// <summary>
/// Stands for an Animator clip with one animation event: <see cref="seconds"/> of game time after its
/// object is enabled, it sends End to its own object with SendMessage, as Unity sends a
/// clip event to every script on the Animator's object. A clip of 0 seconds sends its event at the end of
/// the frame in which it was enabled. The clip does not advance while the Animator on the object is
/// disabled, nor while <see cref="heldBy"/> is shown (a dialog over the clip).
/// </summary>
public class ClipEvent : MonoBehaviour
{
	public float seconds;
	public GameObject heldBy;

	void OnEnable()
	{
		StartCoroutine(Play());
	}

	IEnumerator Play()
	{
		if (seconds > 0f)
			yield return new WaitForSeconds(seconds);
		else
			yield return new WaitForEndOfFrame();
		Animator animator = GetComponent<Animator>();
		while ((animator && !animator.enabled) || (heldBy && heldBy.activeInHierarchy))
			yield return null;
		SendMessage("End");
	}
}
