/*
 * Plays the end-of-game sequence: it hides the HUD, fades in after one second, then a second later
 * pauses and hands the result to GameClass.EndGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGameManager : MonoBehaviour
{
	public static InGameManager instance;

	private void Awake()
	{
		InGameManager.instance = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public static void OnEndGame(bool isDone = false)
	{
		InGameManager.instance._OnEndGame(isDone);
	}

	private void _OnEndGame(bool isDone)
	{
		base.StartCoroutine(this.EndGameRoutine(isDone));
	}

	private IEnumerator EndGameRoutine(bool isDone)
	{
		GAME_HUD.Hide();
		yield return new WaitForSeconds(1f);
		HUD_FadeSystem.P.FadeIn();
		yield return new WaitForSeconds(1f);
		// Pause comes last because the scaled waits would not elapse at a time scale of zero.
		GameManager.P.pause = true;
		GameClass.EndGame(isDone);
		yield break;
	}
}
