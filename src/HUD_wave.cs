/*
 * Shows a wave title with a countdown and calls the given action once when the linked timer
 * reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_Wave : MonoBehaviour
{
    public Hud_wave_timer timer;
    Animator animator;

    System.Action act;
    static HUD_Wave p;
    public Text text;
    bool show = false;


    private void Awake()
    {
        p = this;
    }
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
		if(GameManager.P.pause) return;
	    
        // The show animation follows the timer rather than the show flag.
        animator.SetBool("show", timer.time > 0);

        // Clearing show before calling the action makes it fire once per Show call.
        if (show)
            if (timer.time <= 0)
            {
                show = false;
                Done();
            }
    }

    void Done()
    {
        if (act != null)
            act();
    }
    public void PlayFx(AudioClip fx)
    {
        SoundFxManager.Play(fx, 1);
    }

    public static void Show(int waveNumber,int timeOut,System.Action action)
    {   
        // For wave 3 the text is the translation of keywave, a space, then 3.
        p.text.text = LanguageManager.Translate("keywave") + " " + waveNumber;
        p.act = action;
        p.show = true;
        p.timer.SetTime(timeOut);
    }
}
