/*
 * Passes trigger enter and exit events to the linked EventNode, along with kick and bullet-hit
 * messages, and does nothing when no node is linked.
 */
using UnityEngine;

public class node_triggerCallBack : MonoBehaviour {

	public EventNode nodeEvent;

	void OnTriggerEnter (Collider other) {
		if(nodeEvent != null){
			// Passes null when the other collider has no attached rigidbody.
			nodeEvent._OnTriggerEnter (other.attachedRigidbody);
		}
	}
	public void OnFpsKick(){
		if(nodeEvent != null){
			nodeEvent._OnFpsKick ();
		}
	}
	void OnTriggerExit (Collider other) {
		if(nodeEvent != null){
			nodeEvent._OnTriggerExit (other.attachedRigidbody);
		}
	}
	public void OnHitRpgBullet () {
		if(nodeEvent != null){
			nodeEvent._OnEvent (EventNode_Events.OnHitRpgBullet);
		}
	}
	public void OnHitBullet(){
		if(nodeEvent != null){
			nodeEvent._OnEvent (EventNode_Events.OnHitBullet);
		}
	}
}
