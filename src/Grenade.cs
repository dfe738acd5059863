/*
 * The player's hand grenade (FPSPlayer._ThrowGrenade sets its radius and throws it through its
 * Rigidbody). delay seconds after it appears it explodes: the explosion prefab is placed, the
 * camera shakes, every living enemy actor (any actor not tagged "Fps" or "Irani") within radius
 * takes damage as a hit from the player, a kill counts for the player, and objects with a
 * DynamicEventNode listener in range hear OnExplosion.
 */
using UnityEngine;

public class Grenade : MonoBehaviour {
    public float radius = 5f;
    public float delay = 2f;
    public float damage = 1f;
    public GameObject explosionPerfab;

    private void Start() {
        EventNode.BroadcastEvent(EventNode_Events.OnFpsThrowGrenade);
        Invoke("Explode", delay);
    }

    void Explode() {
        Vector3 center = transform.position;
        if (explosionPerfab) {
            Instantiate(explosionPerfab, center, Quaternion.identity);
        }
        GameCamera.Shake(new Vector3(2f, 0f, 1f), 10f, 30f, 2f);

        foreach (Actor actor in Actor.GetAllActors().ToArray()) {
            if (AirForce.IsEnemy(actor) && Vector3.Distance(center, actor.transform.position) <= radius) {
                AirForce.Hit(actor, damage, center);
            }
        }

        foreach (var listener in FindObjectsOfType<node_dyncmic_event>()) {
            if (Vector3.Distance(center, listener.transform.position) <= radius) {
                listener.OnExplosion();
            }
        }
        Destroy(gameObject);
    }
}
