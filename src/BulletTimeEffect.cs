/*
 * The bullet-cam of a killing shot. FPSPlayer spawns it at the gun's aim point, switches the
 * player off and calls Run with the hit point: the round (this object) flies there at speed in
 * slowed time (timeScale) with its camera link on it, holds holdTime real seconds on the target,
 * then normal speed returns, the player comes back and the effect is removed.
 */
using System.Collections;
using UnityEngine;

public class BulletTimeEffect : MonoBehaviour {
    public CamLink camLink;
    public float speed = 20f;
    [Range(0.01f, 1f)]
    public float timeScale = 0.1f;
    public float holdTime = 1f;

    public void Run(Vector3 target) {
        StartCoroutine(_Run(target));
    }

    IEnumerator _Run(Vector3 target) {
        float normalTimeScale = GameManager.P.timeScale;
        GameManager.P.timeScale = timeScale;
        if (target != transform.position) {
            transform.rotation = Quaternion.LookRotation(target - transform.position);
        }
        if (camLink) {
            camLink.Set();
        }
        while (transform.position != target) {
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            yield return null;
        }
        yield return new WaitForSecondsRealtime(holdTime);
        GameManager.P.timeScale = normalTimeScale;
        FPSPlayer.Active();
        Destroy(gameObject);
    }
}
