/*
 * Debug tool for an AnimationCurve. Each frame it sets the first key's tangents from the direction
 * toward the second key, and Space runs OptimizeCurve on the curve. In the editor it plots the
 * curve in the XY plane, with time on x and value on y.
 */
using UnityEngine;
public class CurveDebuger : MonoBehaviour {
    public AnimationCurve curve = null;
    public float error = 0;
    public float inTan = 0, outTan = 0;

    const float step = 0.01f;
    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            curve = curve.OptimizeCurve(20, 1);
        }


        // Needs a curve with at least two keys; with key 0 at (0,0) and key 1 at (1,1), the out
        // tangent becomes atan2(1,1) ≈ 0.785 and the in tangent atan2(-1,-1) ≈ -2.356.
        Keyframe k = curve[0];
        Vector2 v2 = new Vector2(curve[1].time, curve[1].value) - new Vector2(curve[0].time, curve[0].value);
        Vector2 v2x = -v2;
        float rad = Mathf.Atan2(v2.y, v2.x);
        float rad2 = Mathf.Atan2(v2x.y, v2x.x);
        curve.MoveKey(0, new Keyframe(k.time, k.value, rad2, rad));
    }


    private void OnDrawGizmos() {
        if (curve != null) {
            int n = curve.keys.Length;
            if (n > 0) {
                float maxX = curve.keys[n - 1].time;
                float maxY = float.MinValue;
                for (int i = 0; i < n; i++) {
                    float _v = curve.keys[i].value;
                    if (maxY < _v) {
                        maxY = _v;
                    }
                }

                for (int i = 0; i < n - 1; i++) {
                    if (i == 0) {
                        inTan = curve.keys[i].inTangent;
                        outTan = curve.keys[i].outTangent;
                    }
                    float s = curve.keys[i].time;
                    float e = curve.keys[i + 1].time;
                    Gizmos.color = ((i % 2 == 0) ? new Color(1, 1, 1) : new Color(0.4f, 0.4f, 0.9f));
                    // j is clamped to e so the last sample lands on it exactly, and the break then
                    // ends the span; for s=0 and e=0.025 the lines run 0 to 0.01, 0.01 to 0.02 and
                    // 0.02 to 0.025.
                    for (float j = s; j <= e; j = Mathf.Min(j + step, e)) {
                        float j_n = Mathf.Min(j + step, e);
                        Gizmos.DrawLine(new Vector3(j, curve.Evaluate(j), 0), new Vector3(j_n, curve.Evaluate(j_n), 0));
                        if (j == e) break;
                    }
                }

                Gizmos.color = Color.red;
                Gizmos.DrawRay(Vector3.zero, new Vector3(0, maxY, 0));
                Gizmos.DrawRay(Vector3.zero, new Vector3(maxX, 0, 0));
            }
        }

    }

}
