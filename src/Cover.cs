/*
 * Keeps a static registry of every live cover point, added in Awake and removed in OnDestroy, and
 * picks from it the cover whose forward best faces from an actor toward the enemies' average
 * position; Rotator covers draw a sphere, arrow and height ray in the editor.
 */
using System.Collections.Generic;
using UnityEngine;


public class Cover : MonoBehaviour {
    public Actor useFrom;
    public CoverType type;
    public CoverPosType posType;
    [Range(0, 1)]
    public float priority = 1f;
    [Range(0.2f, 2f)]
    public float height = 0.5f;

    public CoverAnimBehaviour animBehaviour = CoverAnimBehaviour.Gunplay;

    static List<Cover> allCovers = new List<Cover>();

    private void Awake() {
        allCovers.Add(this);
    }

    private void Start() {
    }

    public static List<Cover> GetAllCovers() {
        return allCovers;
    }

    private void OnDrawGizmos() {
        if (type == CoverType.Rotator) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position, 0.06f);
            Util_DrawArrow(transform.position, transform.position + transform.forward * 0.3f, 0.7f);
            Gizmos.color = Color.red;
            Gizmos.DrawRay(transform.position, Vector3.up * height);
        }
    }

    public static void Util_DrawArrow(Vector3 f, Vector3 t, float size) {
        // If the arrow is vertical, the cross product with up is zero, so both head rays point
        // straight back along the shaft.
        Vector3 dir = (t - f).normalized;
        Vector3 dir2 = Vector3.Cross(dir, Vector3.up).normalized;
        Gizmos.DrawLine(f, t);
        Gizmos.DrawRay(t, (dir2 * 0.5f - dir) * 0.2f * size);
        Gizmos.DrawRay(t, (-dir2 * 0.5f - dir) * 0.2f * size);
    }


    private void OnDestroy() {
        allCovers.Remove(this);
    }

    public static Cover GetCover(Vector3 fromActorPoint, Vector3 actorEnamyAvgPoint) {
        Cover result = null;
        float maxAngle = 0;
        foreach (var cover in allCovers) {
            // Scaling the dot product by a positive constant keeps its order, and since maxAngle
            // starts at 0, only covers facing at least partly toward the enemies can win; if none
            // do, null is returned.
            float cosAngle = Mathf.Deg2Rad * Vector3.Dot(cover.transform.forward, (actorEnamyAvgPoint - fromActorPoint).normalized);
            if (cosAngle > maxAngle) {
                maxAngle = cosAngle;
                result = cover;
            }
        }

        return result;
    }


}
