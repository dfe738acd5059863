/*
 * Attached to Animator states, it tells the Human component on the animated object when a state is
 * entered or left. It passes itself and the layer index so Human can read these per-state
 * settings. The Range attributes only limit the inspector sliders to 0..1. Nothing happens if the
 * object has no Human.
 */
using System;
using UnityEngine;

public class HumanAnimState : StateMachineBehaviour
{
	public bool localCutscene;
	public bool showTalkingHud;

	[Range(0f, 1f)]
	public float locomotion = 1f;

	[Range(0f, 1f)]
	public float leftHandIkWeight = 1f;

	[Range(0f, 1f)]
	public float rightHandIkWeight = 1f;

	[Range(0f, 1f)]
	public float lookAtWeight = 1f;

	[Range(0f, 1f)]
	public float autoWeaponAnimationWeight = 1f;

	public bool hasFalling = true;

	[Range(0f, 1f)]
	public float rotateToTargetWeight = 1f;

	public float blendSpeed = 2f;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Human component = animator.GetComponent<Human>();
		if (component)
		{
			component.EnterHumanAnimState(this, layerIndex);
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Human component = animator.GetComponent<Human>();
		if (component)
		{
			component.ExitHumanAnimState(this, layerIndex);
		}
	}

	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
	{
	}

	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
	{
	}
}
