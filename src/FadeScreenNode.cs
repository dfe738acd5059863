/*
 * Starts a screen fade through HUD_FadeSystem, then waits 0.5 s in fast mode or 1 s otherwise
 * before ending the step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NodeSystem/FadeScreenNode")]
public class FadeScreenNode : NodeBase {
    public FadeState state;
    public bool fastMode;

    private void Start() {
    }

    public override void Process() {
        // Stopping first means a repeated Process restarts the wait instead of running two waits
        // at once.
        StopCoroutine("_Process");
        StartCoroutine("_Process");
    }

    IEnumerator _Process() {
        if (state == FadeState.FadeIn) {
            HUD_FadeSystem.P.FadeIn();
        } else if (state == FadeState.FadeOut) {
            HUD_FadeSystem.P.FadeOut();
        }
        HUD_FadeSystem.P.fastMode = fastMode;
        if (fastMode) {
            yield return SRUtil.FixedWait(0.5f);
        }else
            yield return SRUtil.FixedWait(1f);
        EndProcess(false);
    }
}
