/*
 * Keeps a list of DynamicEventNodes without duplicates and passes each explosion, destroy, death
 * or damage event to every node still alive, giving itself as the source.
 */
using System.Collections.Generic;
using UnityEngine;

public class node_dyncmic_event : MonoBehaviour {
	public List<DynamicEventNode> nodes = new List<DynamicEventNode>();
	public void Register(DynamicEventNode e){
		if(! nodes.Contains(e)) nodes.Add (e);
	}
	public void OnExplosion(){
		foreach(var n in nodes) {
			if (n) n.OnEvent(this,DynamicEventNode.Type.OnExplosion);
		}

	}
	/// <summary>
	/// This is also Unity's destroy callback, so destroying the object sends OnDestroy to every
	/// registered node.
	/// </summary>
	public void OnDestroy(){
		foreach(var n in nodes) {
			if (n) n.OnEvent(this,DynamicEventNode.Type.OnDestroy);
		}
	}
	public void OnDeath(){
		foreach(var n in nodes) {
			if (n) n.OnEvent(this,DynamicEventNode.Type.OnDeath);
		}
	}
	public void OnDamage(){
		foreach(var n in nodes) {
			if (n) n.OnEvent(this,DynamicEventNode.Type.OnDamage);
		}

	}
}
