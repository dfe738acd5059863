using UnityEngine;
using System.Collections;

/// <summary>
/// Waits time seconds (RandomToValue: a random time from zero to time), counting _time down in
/// scaled or unscaled time and never while the game is paused, then passes on. Unless hudMode is
/// Off the count shows on HUD_Timer.
/// </summary>
[AddComponentMenu("NodeSystem/TimerNode")]
public class TimerNode : NodeBase {
	public float time = 1f;
	public TimerDelayMode delayMode;
	public TimeScaleMode timeScaleMode;
	public TimeHudMode hudMode;
	[HideInInspector]
	public float _time;

	public override void Process () {
		StopCoroutine ("_Process");
		StartCoroutine ("_Process");
	}

	IEnumerator _Process () {
		isWorking = true;
		_time = delayMode == TimerDelayMode.RandomToValue ? Random.Range (0f, time) : time;
		if (hudMode != TimeHudMode.Off)
			HUD_Timer.SetTimer (this);
		while (_time > 0) {
			yield return null;
			if (!GameManager.P.pause)
				_time -= timeScaleMode == TimeScaleMode.TimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
		}
		_time = 0;
		if (hudMode != TimeHudMode.Off)
			HUD_Timer.Remove ();
		EndProcess (false);
	}
}
