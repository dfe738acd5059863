/*
 * Tags hit zones on characters and vehicles. Awake moves each zone to the DamageCollider layer,
 * tags non-vehicle zones muscle and adds it to a static list, which OnDestroy shrinks and any
 * level load rids of destroyed zones. The editor draws the sphere collider red for Body and
 * orange otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageCollider : MonoBehaviour {
    public DamageColliderType type = DamageColliderType.Body;
    public Actor actor {
        get;
        set;
    }
    public Transform trans {
        get;
        private set;
    }

    public static List<DamageCollider> assitantDamageCollider = new List<DamageCollider>();
    private void Awake() {
        gameObject.layer = LayerMask.NameToLayer("DamageCollider");

        trans = transform;
        assitantDamageCollider.Add(this);

        if (type != DamageColliderType.Vehicle) {
            tag = "muscle";
        }
    }

    SphereCollider sphereCollider;
    public void OnDrawGizmos() {
        if (sphereCollider == null) {
            sphereCollider = GetComponent<SphereCollider>();
        }

        if (sphereCollider) {
            if (type == DamageColliderType.Body) {
                Gizmos.color = new Color(1, 0, 0, 0.3f);
            } else {
                Gizmos.color = new Color(1, 0.5f, 0, 0.3f);
            }

            Gizmos.DrawSphere(transform.TransformPoint(sphereCollider.center), sphereCollider.radius);
        }
    }

    private void OnDestroy() {
        assitantDamageCollider.Remove(this);
    }
    private void OnLevelWasLoaded(int level) {
        // Called after the new level's zones have registered in Awake, so only destroyed zones are
        // dropped.
        assitantDamageCollider.RemoveAll(d => d == null);
    }

    public bool HasBonus = true;
}
