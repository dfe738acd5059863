/*
 * Cross-fades music layers. Play clones musicTemp as a new current layer at full volume. Update
 * moves the current layer toward full volume, or 0.3 while dialogue plays, and fades all other
 * layers out at one unit per unscaled second, destroying each when silent. Stop clears current so
 * every layer fades out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public GameObject musicTemp;

	public static MusicManager instance;

	public AudioSource current;

	public List<AudioSource> layers = new List<AudioSource>();

	private float volume = 1f;

	private void Awake()
	{
		MusicManager.instance = this;
	}

	private void Update()
	{
		bool dialoguePlaying = Audio_DialogueManager.P.IsPlaying();
		foreach (AudioSource audioSource in this.layers)
		{
			if (audioSource == this.current)
			{
				audioSource.volume = Mathf.MoveTowards(audioSource.volume, ((!dialoguePlaying) ? 1f : 0.3f) * this.volume, Time.unscaledDeltaTime);
			}
			else
			{
				audioSource.volume = Mathf.MoveTowards(audioSource.volume, 0f, Time.unscaledDeltaTime);
				if (audioSource.volume <= 0f)
				{
					this.layers.Remove(audioSource);
					UnityEngine.Object.Destroy(audioSource.gameObject);
					// The list was just changed, so the loop must stop here; at most one layer is
					// removed per frame.
					break;
				}
			}
		}
	}

	public static void Play(AudioClip clip, bool loop)
	{
		if (clip != null)
		{
			GameObject layer = UnityEngine.Object.Instantiate<GameObject>(MusicManager.instance.musicTemp, MusicManager.instance.transform);
			layer.SetActive(true);
			MusicManager.instance.current = layer.GetComponent<AudioSource>();
			layer.name = clip.name;
			MusicManager.instance.current.clip = clip;
			MusicManager.instance.current.volume = 1f;
			MusicManager.instance.current.loop = loop;
			MusicManager.instance.current.Play();
			MusicManager.instance.layers.Add(MusicManager.instance.current);
		}
	}

	public static void Stop()
	{
		MusicManager.instance.current = null;
	}
}
