/*
 * Checks the music, dialogue, sound-effect and per-object sound components on bare GameObjects.
 * Simulated time moves forward through Host.Step and Host.Run, and the tests then read the state
 * of each AudioSource. The tests reach the built instances only through static calls such as
 * MusicManager.Play and Audio_DialogueManager.P, so every Host.Build has to come before those
 * calls.
 */
using UnityEngine;
using Xunit;

/// <summary>Music layers with dialogue ducking, sound effects and node sounds, without a level.</summary>
public class SoundTests : GameTest
{
	/// <summary>A manager object with its inactive AudioSource template as a child.</summary>
	static GameObject NewManager<T>(string name) where T : MonoBehaviour
	{
		GameObject m = new GameObject(name, typeof(T));
		GameObject temp = new GameObject("Temp", typeof(AudioSource));
		temp.transform.SetParent(m.transform);
		// The inactive template still counts as a child, so the tests expect one more child than
		// there are layers or clones.
		temp.SetActive(false);
		// The template is set by reflection, so any T passed here must have a public GameObject
		// field named musicTemp; otherwise GetField returns null and this line throws.
		typeof(T).GetField("musicTemp").SetValue(m.GetComponent<T>(), temp);
		return m;
	}

	static MusicManager NewMusic()
	{
		MusicManager music = null;
		Host.Build(() =>
		{
			music = NewManager<MusicManager>("Music").GetComponent<MusicManager>();
			new GameObject("Dialogue", typeof(AudioSource), typeof(Audio_DialogueManager));
		});
		return music;
	}

	[Fact]
	public void MusicCrossfadesLayersAndDucksWhileDialoguePlays()
	{
		MusicManager music = NewMusic();
		MusicManager.Play(AudioClip.Create("calm", 60f), true);
		Host.Step(0.02f);
		MusicManager.Play(AudioClip.Create("battle", 60f), true);
		Audio_DialogueManager.P.PlayDialogue(AudioClip.Create("talk", 2f));
		// Battle starts 0.02 s after calm, while a 2 s dialogue clip plays. After 1.2 s the
		// crossfade leaves one layer, held at 0.3 during dialogue. By 3.2 s the dialogue has ended
		// and the volume is back at 1.
		Host.Run(1.2f);

		AudioSource battle = Assert.Single(music.layers);
		Assert.Same(music.current, battle);
		Assert.Equal("battle", battle.gameObject.name);
		Assert.True(battle.isPlaying && battle.loop);
		Assert.Equal(0.3f, battle.volume, 3);
		Assert.Equal(2, music.transform.childCount);

		Host.Run(2f);
		Assert.False(Audio_DialogueManager.P.IsPlaying());
		Assert.Equal(1f, battle.volume);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MusicKeepsPlayingOnANullClipAndStopFadesOutEveryLayer()
	{
		MusicManager music = NewMusic();
		MusicManager.Play(AudioClip.Create("calm", 60f), true);
		MusicManager.Play(AudioClip.Create("battle", 60f), false);
		AudioSource battle = music.current;
		// A null clip changes nothing: the battle layer stays current.
		MusicManager.Play(null, true);
		Assert.Same(battle, music.current);

		MusicManager.Stop();
		// After Stop, 1.1 s is enough for every layer to fade and be removed, leaving only the
		// template.
		Host.Run(1.1f);
		Assert.Empty(music.layers);
		Assert.Equal(1, music.transform.childCount);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SoundFxPlaysACloneAtThePitchUntilTheClipEnds()
	{
		GameObject fx = null;
		Host.Build(() => fx = NewManager<SoundFxManager>("SoundFx"));
		SoundFxManager.Play(AudioClip.Create("shot", 1f), 1.5f);
		// A null clip adds no clone, so only the template and the shot remain.
		SoundFxManager.Play(null);
		Assert.Equal(2, fx.transform.childCount);
		AudioSource shot = fx.transform.GetChild(1).GetComponent<AudioSource>();
		Assert.True(shot.gameObject.activeSelf && shot.isPlaying);
		Assert.Equal(1.5f, shot.pitch);

		// At pitch 1.5 the clone of the 1 s clip still exists at 1.3 s and is destroyed by 1.5 s.
		Host.Run(1.3f);
		Assert.True(shot);
		Host.Run(0.2f);
		Assert.False(shot);
		Assert.Equal(1, fx.transform.childCount);
	}

	[Fact]
	public void NodeSoundEndsWithItsClipOrFadesOutALoopOnStop()
	{
		node_soundFx once = null, loop = null;
		Host.Build(() =>
		{
			once = new GameObject("Once", typeof(AudioSource), typeof(node_soundFx)).GetComponent<node_soundFx>();
			loop = new GameObject("Loop", typeof(AudioSource), typeof(node_soundFx)).GetComponent<node_soundFx>();
		});
		once.Play(null, AudioClip.Create("bang", 1f), 30f, false, 0.8f, true);
		loop.Play(null, AudioClip.Create("engine", 1f), 30f, true, 1f);
		AudioSource a = once.GetComponent<AudioSource>(), b = loop.GetComponent<AudioSource>();
		Assert.True(a.isPlaying);
		// With the trailing true argument the source is fully 2D (spatialBlend 0); the looping
		// call without it gets 1.
		Assert.Equal((30f, 0.8f, 0f), (a.maxDistance, a.volume, a.spatialBlend));
		Assert.Equal(1f, b.spatialBlend);

		Host.Run(1.1f);
		Assert.False(once);
		Assert.True(loop && b.isPlaying);

		loop.Stop(2f);
		// After Stop(2f) the looping node still exists at 0.4 s and is gone by 0.6 s.
		Host.Run(0.4f);
		Assert.True(loop);
		Host.Run(0.2f);
		Assert.False(loop);
		Assert.Empty(Host.Errors);
	}
}
