using UnityEngine;

/// <summary>
/// Plays clip at this node through a copy of ShareResources.sfxSourcePerfab and passes on when it
/// ends. A looping sound passes on at once; the next call fades it out and passes on at its end.
/// </summary>
[AddComponentMenu("NodeSystem/SFXNode")]
public class SFXNode : NodeBase {
	public AudioClip clip;
	public float range = 20f;
	public float volume = 1f;
	public bool loop;
	public bool _2D;
	public float fadeSpeed = 1f;
	node_soundFx looping;

	public override void Process () {
		isWorking = true;
		if (looping != null) {
			looping.Stop (fadeSpeed);
			return;
		}
		if (clip == null) {
			EndProcess (false);
			return;
		}
		var fx = Instantiate (ShareResources.instacnce.sfxSourcePerfab, transform.position, transform.rotation).GetComponent<node_soundFx> ();
		fx.Play (this, clip, range, loop, volume, _2D);
		if (loop) {
			looping = fx;
			EndProcess (true);
		}
	}

	public void OnEndedNode_soundFx (node_soundFx fx) {
		if (fx == looping)
			looping = null;
		EndProcess (false);
	}
}
