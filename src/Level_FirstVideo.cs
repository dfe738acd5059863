/*
 * Plays the intro video, then marks it as seen in PlayerPrefs and loads the main menu scene when
 * playback stops or reports an error.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class Level_FirstVideo : MonoBehaviour
{
	public VideoPlayer videoPlayer;

	private float startTime;

	private void Start()
	{
		this.startTime = Time.time;
		this.videoPlayer.Play();
		this.videoPlayer.errorReceived += this.VideoPlayer_errorReceived;
	}

	private void Update()
	{
		// The 0.5 second grace period keeps a video that has not yet started from ending the scene
		// at once.
		if (!this.videoPlayer.isPlaying && Time.time - this.startTime > 0.5f)
		{
			this.onEnded();
		}
	}

	private void VideoPlayer_errorReceived(VideoPlayer source, string message)
	{
		this.onEnded();
	}

	private void onEnded()
	{
		PlayerPrefs.SetInt("FirstVideo", 1);
		PlayerPrefs.Save();
		SceneManager.LoadScene("MainMenus");
	}
}
