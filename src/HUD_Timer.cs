/*
 * Displays the countdown from the timer passed to SetTimer as seconds and hundredths, and hides
 * itself when the timer is removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_Timer:MonoBehaviour
{
	public Text text;
	static HUD_Timer instance;
	private TimerNode timer;
	Animator animator;
	void Awake ()
	{
		instance = this;
		// Starts hidden until SetTimer activates it.
		gameObject.SetActive (false);
		animator = GetComponent<Animator> ();
	}
	void Update()
	{
        
		if (timer != null) {
			// The alarm animation runs only in DescAlarm mode with under five seconds left.
			instance.animator.SetBool ("alarm", timer.hudMode == TimeHudMode.DescAlarm && timer._time < 5);
			System.TimeSpan span = System.TimeSpan.FromSeconds (timer._time);

			// Only the seconds part is shown, so 65.27 seconds displays as 05' : 27".
			text.text = span.Seconds.ToString ("00") + "' : " + (span.Milliseconds / 10).ToString ("00") + "\"";
		} else {
			gameObject.SetActive (false);
			enabled = false;
		}

	}

	public static void SetTimer(TimerNode timer)
	{ 
		instance.gameObject.SetActive (true);
		instance.timer = timer;
	}
	public static void Remove()
	{
		instance.timer = null;
		instance.gameObject.SetActive (false);
	}
}
