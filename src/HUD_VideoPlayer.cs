using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
public class HUD_VideoPlayer:MonoBehaviour
{
	public VideoPlayer videoPlayer;
	static HUD_VideoPlayer P;
    public Animator _animator;

	void Awake ()
	{
		P = this;
	}

	public static void Play(VideoClip clip)
	{
		// Hides the game HUD canvas while the video plays; Stop turns it back on.
		GAME_HUD.instance.GetComponent<Canvas>().enabled =false;
		// The handler is taken off first, so repeated calls keep one subscription.
		P.videoPlayer.prepareCompleted -= VideoPlayer_prepareCompleted;
		P.videoPlayer.prepareCompleted += VideoPlayer_prepareCompleted;

        P.videoPlayer.enabled = true;
		P.videoPlayer.clip = clip;
		P.videoPlayer.Play ();
        P._animator.SetBool("show", true);
    }
	static void VideoPlayer_prepareCompleted (VideoPlayer source)
	{
		if (P.videoPlayer!=null) {
		}
	}
    public void EStop()
    {
        Stop();
    }
    public static void Stop ()
	{
        GAME_HUD.instance.GetComponent<Canvas>().enabled=true;
		// Disabling the player and clearing the clip also make IsPlaying return false.
		P.videoPlayer.enabled = false;
		P.videoPlayer.clip = null;
		P.videoPlayer.Stop ();

        P._animator.SetBool("show", false);
    }

	public static bool IsPlaying()
	{
		// True only while the player is playing and a clip is assigned.
		return P.videoPlayer.isPlaying && P.videoPlayer.clip;
	}

	public static void OnGamePasue(bool state)
	{
		// A playing video is paused and a paused one resumes; a stopped one is never resumed.
		if (P.videoPlayer.isPlaying || P.videoPlayer.isPaused)
		{

			if(state)
				P.videoPlayer.Pause();
			else
				P.videoPlayer.Play();

		}
	}
}
