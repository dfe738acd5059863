/*
 * In State mode the node toggles its flag on each call and passes control on only when the flag
 * turns on. In the other mode it fires once every State node wired to it is on, and then clears
 * those flags.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NodeSystem/CheckFlag")]
public class CheckFlagNode : NodeBase {
	public enum Type{
		State,
		CheakActiveAllInputStates
	}
	public Type type;
	public bool state;
	static List<CheckFlagNode> list = new List<CheckFlagNode>();
	void Awake () {
		list.Add (this);
	}
	void OnDestroy () {
		list.Remove (this);
	}

	public override void Process () {
		if (type == Type.CheakActiveAllInputStates) {
			var e = true;
			list.RemoveAll (i => i == null);
			foreach (var n in list) {
				foreach(var nn in n.nextLines){
					if (nn.node && nn.node == this) {
						if(n.type == Type.State){
							if(!n.state){
								e = false;
								break;
							}
						}
					}
				}
			}
			if (e) {
				foreach (var n in list) {
					foreach(var nn in n.nextLines){
						if (nn.node && nn.node == this) {
							if(n.type == Type.State){
								n.state = false;
							}
						}
					}
				}
				EndProcess (false);
			}
		} else {
			// For example, the first call sets the flag true and passes control on, and the second
			// call sets it false and stops there.
			state = !state;
			if (state) {
				EndProcess (false);
			}
		}
	}
}
