/*
 * Holds a whole-second countdown that Tick lowers by one with a sound, stopping at zero; other HUD
 * scripts read time to spot the end.
 */
using UnityEngine;
using UnityEngine.UI;
public class Hud_wave_timer : MonoBehaviour
{
	public int time;
	public Text text;
	public int workRange;
	public AudioClip soundFx;
	Animator animator;
    // Start is called before the first frame update
    void Start()
    {
		animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
		if(GameManager.P.pause) return;
		
        // The work animator flag follows time each frame.
        animator.SetBool("work",time > 0);
    }
	public void Tick()
	{
		if(time > 0)
		{
			time --;
			SoundFxManager.Play(soundFx,1);
			text.text = time.ToString();
		}
	}

	public void SetTime(int t)
	{
		text.text = t.ToString();
		time  = t;
	}
}
