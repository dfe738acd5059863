/*
 * Plays a timeline cutscene with the HUD, FPS player and input switched off, polls each frame
 * until the director stops playing, then turns those back on and ends the step. With no director
 * set, nothing runs and EndProcess is not called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

[AddComponentMenu("NodeSystem/DirectorNode")]
public class DirectorNode : NodeBase {

    public PlayableDirector director;
    public override void Process() {
        StartCoroutine(_Process());
    }

    IEnumerator _Process() {
        if (director) {
            GAME_HUD.Hide();
            FPSPlayer.DeActive();
            InputSystem.SetInputActive(false);
            director.gameObject.SetActive(true);
            director.Play();
            while(director.state == PlayState.Playing) {
                yield return true;
            }
			director.gameObject.SetActive(false);
			FPSPlayer.Active();
			InputSystem.SetInputActive(true);
			GAME_HUD.Show();

            EndProcess(false);
        }

    }
}
