/*
 * Plays a clip on this object's AudioSource. When the clip ends or a fade-out finishes, it tells
 * the owning SFXNode and destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class node_soundFx : MonoBehaviour {

	SFXNode sfxNode;
	public void Play(SFXNode sfxNode, AudioClip clip, float range, bool loop,float volume,bool _2D = false){
		var a = GetComponent<AudioSource> ();
		if (a != null) {
			// Cancelling the pending end lets a replay restart the timer instead of destroying the
			// object in the middle of the new sound.
			if(IsInvoking("OnEnded")){
				CancelInvoke("OnEnded");
			}
			a.Stop();
			this.sfxNode = sfxNode;
			a.clip = clip;
			a.maxDistance = range;
			a.loop = loop;
			a.volume = volume;
			a.spatialBlend = _2D ? 0 : 1;
			a.Play ();
			if (!loop) {
				// Looping sounds end only through Stop, while one-shot sounds end 0.05 s after the
				// clip length.
				Invoke ("OnEnded",clip.length + 0.05f);
			}
		}
	}
	bool isStop;
	public void Stop(float fadeSpeed){
		if (! isStop) {
			StartCoroutine(_stop(fadeSpeed));
		}
		isStop = true;
	}

	IEnumerator _stop(float speed){
		var a = GetComponent<AudioSource> ();
		if (a != null) {
			while(a.volume > 0){
				// For example, a speed of 2 fades a volume of 1 down to 0 in half a second.
				a.volume = a.volume -  Time.deltaTime * speed;
				yield return true;
			}
		}
		OnEnded ();
	}
	void OnEnded(){
		if (sfxNode != null) {
			sfxNode.OnEndedNode_soundFx (this);
		}
		Destroy(this.gameObject);
	}
}
