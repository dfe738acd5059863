/*
 * Ramps GameManager's time scale from its current value to toSpeed, then ends the step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NodeSystem/GameSpeedNode")]
public class GameSpeedNode : NodeBase {

    public float toSpeed = 1f;

    void Start() {
    }

    public override void Process() {
        StopCoroutine("_Process");
        StartCoroutine("_Process");
    }

    IEnumerator _Process() {
        float _time = 0f;
        float fSpeed = GameManager.P.timeScale;
        while (_time < 1f) {
            // Unscaled time keeps the ramp running even as the scale it sets nears zero; at 60
            // fps, t reaches 1 in about 15 frames.
            _time += Time.unscaledDeltaTime * 4f;
            GameManager.P.timeScale = Mathf.Lerp(fSpeed, toSpeed, _time);
            yield return true;
        }
        EndProcess(false);
    }
}
