/*
 * Plays dialogue clips on one AudioSource; a new clip replaces the current one and restarts
 * playback, and MusicManager checks IsPlaying to lower the music.
 */
using UnityEngine;

public class Audio_DialogueManager : MonoBehaviour
{
	public static Audio_DialogueManager P;

	private AudioSource audioSource;

	private void Awake()
	{
		P = this;
		this.audioSource = base.GetComponent<AudioSource>();
	}

	public void PlayDialogue(AudioClip clip)
	{
		this.audioSource.clip = clip;
		this.audioSource.Play();
	}

	public bool IsPlaying()
	{
		return this.audioSource.isPlaying;
	}
}
