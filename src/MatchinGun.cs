/*
 * Aims a two-bone turret at a target transform and fires through the game manager. The yaw bone
 * keeps only a local Y rotation clamped to yRange, and the pitch bone takes the full look
 * rotation. The component disables itself on Awake, so aiming runs only after something enables
 * it.
 */
using UnityEngine;

public class MatchinGun : AIInteractive {
    public Transform target;
    public Muzzle muzzle;
    public Transform yBone;
    public Transform xBone;
    private Transform autoTarget;

    public Vector2 yRange;
    public int fireRate = 600;
    public float damage = 0.1f;
    private void Awake() {
        enabled = false;
    }
    void LateUpdate() {
        Vector3 targetDirection = target.position - xBone.position;
        Quaternion lookAt = Quaternion.LookRotation(targetDirection, transform.up);

        // Full look rotation is assigned first so its local Euler angles can be read and reduced
        // to a clamped yaw.
        yBone.rotation = lookAt;

        Vector3 rotation = yBone.localEulerAngles;
        rotation.x = rotation.z = 0;
        rotation.y = SRUtil.ClampAngle(rotation.y, yRange.x, yRange.y);
        yBone.localEulerAngles = rotation;
        xBone.rotation = lookAt;
        // The target follows autoTarget after aiming, so the aim lags one frame behind.
        if (autoTarget) {
            target.position = autoTarget.position;
        }
    }
    public void SetTarget(Transform autoTarget) {
        this.autoTarget = autoTarget;
    }
    public void RemoveTarget() {
        this.autoTarget = null;
    }
    public void Fire(Ray ray, Actor from, float persent, string friendlyFire) {
        GameManager.P.Fire(ray, from, persent, friendlyFire, damage);
        muzzle.Fire();
    }
}
