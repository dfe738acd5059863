/*
 * Drives the main camera: every LateUpdate it copies the current CamLink's pose and field of view
 * onto three cameras, then layers a spring kick and two sine tremors on the rotation. Shake and
 * ShakeB push the spring target, which FixedUpdate relaxes toward zero. SoftShake and SoftShake2
 * set tremor targets that Update decays. The static entry points all act on the one instance
 * stored in Awake.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
    static GameCamera p;
    public static GameCamera instance {
        get {
            return p;
        }
    }

    CamLink currentLink;
    public Camera fpsCam;
    public Camera worldCam;
    public Camera beltCam;

    private void Awake() {
        p = this;
    }

    float shakePower = 0;
    float shakePowerTarget = 0;


    // Update is called once per frame
    void LateUpdate() {
        if (GameManager.P.pause) {
            return;
        }

        Refresh();
    }

    Vector3 shakeSpring = Vector3.zero;
    Vector3 shakeSpringBuffer = Vector3.zero;
    Vector3 shakeTarget = Vector3.zero;
    Vector3 shakeVelocity = Vector3.zero;
    Vector3 shakeDamp = Vector3.zero;
    float recoverSpeed = 2;
    /// <summary>
    /// Runs four substeps of a quarter fixed step each; with a 0.02 s fixed step and recoverSpeed
    /// 2, each substep moves the target 0.005 × 100 × 2 = 1 degree toward zero, 4 per fixed step.
    /// </summary>
    private void FixedUpdate() {
        float fixedDt = Time.fixedDeltaTime / 4;
        CustomFixedUpdate(fixedDt);
        CustomFixedUpdate(fixedDt);
        CustomFixedUpdate(fixedDt);
        CustomFixedUpdate(fixedDt);
    }

    public void SetFpsCameraEnabled(bool state) {
        fpsCam.enabled = state;
    }

    private void CustomFixedUpdate(float dt) {
        shakeSpring = SRUtil.FSpringAngle(shakeSpring, shakeTarget, ref shakeSpringBuffer, shakeVelocity, shakeDamp);
        shakeTarget = Vector3.MoveTowards(shakeTarget, Vector3.zero, dt * 100f * recoverSpeed);
    }

    private void Update() {
        if (GameManager.P.pause) {
            return;
        }

        // Each target decays toward zero while the power chases it quickly, so a SoftShake call
        // ramps up within a few frames and then fades; the second tremor's target decays four
        // times faster.
        softShakePowerTarget = Mathf.Lerp(softShakePowerTarget, 0, Time.deltaTime * 2);
        softShakePower = Mathf.Lerp(softShakePower, softShakePowerTarget, Time.deltaTime * 20);

        softShakePowerTarget2 = Mathf.Lerp(softShakePowerTarget2, 0, Time.deltaTime * 8);
        softShakePower2 = Mathf.Lerp(softShakePower2, softShakePowerTarget2, Time.deltaTime * 30);

    }

    void Refresh() {
        if (currentLink != null) {
            Camera linkCam = currentLink.GetCamera();
            // The fps camera gets 60% of the link's field of view, so a 60 degree link gives it
            // 36.
            fpsCam.fieldOfView = linkCam.fieldOfView * 0.6f;
            worldCam.fieldOfView = linkCam.fieldOfView;
            beltCam.fieldOfView = linkCam.fieldOfView;

            Quaternion softHSRotation = Quaternion.Euler(new Vector3(
                Mathf.Sin(Time.time * 24),
                Mathf.Cos(Time.time * 21.5f),
                Mathf.Sin(Time.time * 23.6f)
                ) * softShakePower);

            Quaternion softSRotation = Quaternion.Euler(new Vector3(
                Mathf.Sin(Time.time * 34),
                Mathf.Cos(Time.time * 31.5f),
                Mathf.Sin(Time.time * 33.6f)
                ) * softShakePower2);

            transform.position = currentLink.transform.position;
            // Shakes are multiplied after the link rotation, so they turn about the viewpoint's
            // local axes; each tremor reaches at most its power in degrees per axis.
            transform.rotation = currentLink.transform.rotation * Quaternion.Euler(shakeSpring) * softHSRotation * softSRotation;

        }
    }

    float softShakePower = 0;
    float softShakePowerTarget = 0;

    float softShakePower2 = 0;
    float softShakePowerTarget2 = 0;

    public static void SoftShake(float power) {
        p.softShakePowerTarget = power;
    }
    public static void SoftShake2(float power) {
        p.softShakePowerTarget2 = power;
    }

    /// <summary>
    /// Adds angle to the current target, so rapid calls stack, and rescales spring velocity and
    /// damping by random factors from 0.8 to 1.2 per axis.
    /// </summary>
    public static void Shake(Vector3 angle, float damp = 30, float velocity = 30, float recoverSpeed = 2) {
        if (p != null) {
            p.shakeVelocity = new Vector3(Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f)) * velocity;
            p.shakeDamp = new Vector3(Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f)) * damp;
            p.shakeTarget += angle;
            p.recoverSpeed = recoverSpeed;
        }
    }
    /// <summary>
    /// Same as Shake but keeps the previous damping.
    /// </summary>
    public static void ShakeB(Vector3 angle, float damp = 30, float velocity = 30, float recoverSpeed = 2) {
        if (p != null) {
            p.shakeVelocity = new Vector3(Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f)) * velocity;
            p.shakeTarget += angle;
            p.recoverSpeed = recoverSpeed;
        }
    }

    /// <summary>
    /// Refreshes at once so the camera jumps to the new viewpoint in the same frame.
    /// </summary>
    public static void Set(CamLink camLink) {
        if (p != null) {
            p.currentLink = camLink;
            p.Refresh();
        }
    }


}
