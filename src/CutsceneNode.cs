/*
 * Does no work of its own and passes control straight on.
 */
using UnityEngine;

[AddComponentMenu("NodeSystem/CutsceneNode")]
public class CutsceneNode : NodeBase {
	public override void Process () {
		EndProcess (false);
	}
}
