/*
 * Applies the control and width settings to the Craft on the variable's object and plays the clip
 * when one is set. It ends after the craft stops playing, or at once when there is no variable,
 * object or craft.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("NodeSystem/CraftNode")]
public class CraftNode : NodeBase {

	public AnimationClip data;
	public VariableNode variable;
	public bool playerControl;
	public bool loop;
	public float witdh = 2;

	public override void Process () {
		StartCoroutine (_Process());
	}
	IEnumerator _Process(){
		if (variable != null && variable._object != null) {
			var craft = variable._object.GetComponent<Craft> ();
			if (craft != null && data != null) {
				craft.playerControl = playerControl;
				craft.witdh = witdh;
				craft.Play (data);

			}
			while (craft != null && craft.IsPlaying())
				yield return true;
		}
		EndProcess (false);
	}

	public void OnEndCraft(){
		EndProcess (false);
	}

}
