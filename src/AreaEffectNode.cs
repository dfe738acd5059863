/*
 * Holds a camera effect profile and blend speed, and passes control to its next nodes as soon as
 * it is called.
 */
using UnityEngine;

[AddComponentMenu("NodeSystem/AreaEffectNode")]
public class AreaEffectNode : NodeBase {

	public CameraEffectProfile data = new CameraEffectProfile ();
	public float blendSpeed = 1;

	public override void Process () {
		EndProcess (false);
	}
}
