/*
 * Plays an FPS clip and ends the step once it stops. With both clips set it picks whichever start
 * position is nearer the player, otherwise the one that is set; it polls IsPlaying every fixed
 * update and then zeroes GameManager's difficultyChange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[AddComponentMenu("NodeSystem/FpsClipNode")]
public class FpsClipNode : NodeBase {

    public FpsClip clip, secondaryClip;

    [Serializable]
    public class InnerSyncData {
        public VariableNode targetVariable;
        public float maxTresholdMoveDistance = 4f;
        public float minTresholdMoveDistance = 3f;
        public float maxSpeed = 1.3f;
        public float accelerationSpeedInc = 0.3f;
        public float accelerationSpeedDec = 0.3f;
    }

    public override void Process() {
        StopCoroutine("_Process");
        StartCoroutine("_Process");
    }

    IEnumerator _Process() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        FpsClip selectClip = null;

        if(clip && secondaryClip) {
            Vector3 playerPos = FPSPlayer.instance.transform.position;
            // Strict less-than sends ties to secondaryClip; for example, a player 3 units from
            // clip's start and 5 from secondaryClip's picks clip.
            if (Vector3.Distance(playerPos, clip.GetStartPosition()) < Vector3.Distance(playerPos, secondaryClip.GetStartPosition())) {
                selectClip = clip;
            }else {
                selectClip = secondaryClip;
            }
        }else if(clip) {
            selectClip = clip;
        }else {
            selectClip = secondaryClip;
        }


        isWorking = true;

        // With neither clip set, the step still ends at once.
        if (selectClip != null) {
			selectClip.Set();
			while (selectClip.IsPlaying()) {
				yield return new WaitForFixedUpdate();
            }
		}

		GameManager.P.difficultyChange = 0f;
        EndProcess(false);
    }
}
