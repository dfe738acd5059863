/*
 * Extension methods the game calls on engine and system types.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Extensions {
    /// <summary>
    /// Persian text shaped and ordered for display (Fa.Fix).
    /// </summary>
    public static string Fix(this string text) {
        return System.Collections.Fa.Fix(text);
    }

    /// <summary>
    /// A copy of the curve with about keyCount keys: the curve is sampled at keyCount evenly
    /// spaced times, then inner samples are dropped, flattest first, while the curve through the
    /// rest stays within tolerance of every sample. Tangents come from the neighbouring keys.
    /// </summary>
    public static AnimationCurve OptimizeCurve(this AnimationCurve curve, int keyCount, float tolerance) {
        if (curve == null || curve.length < 2 || keyCount < 2) {
            return curve;
        }
        float start = curve[0].time;
        float end = curve[curve.length - 1].time;
        var samples = new List<Vector2>();
        for (int i = 0; i < keyCount; i++) {
            float t = Mathf.Lerp(start, end, i / (float)(keyCount - 1));
            samples.Add(new Vector2(t, curve.Evaluate(t)));
        }

        var kept = new List<Vector2>(samples);
        while (kept.Count > 2) {
            int best = -1;
            float bestError = float.MaxValue;
            for (int i = 1; i < kept.Count - 1; i++) {
                var trial = new List<Vector2>(kept);
                trial.RemoveAt(i);
                float error = MaxError(Build(trial), samples);
                if (error < bestError) {
                    bestError = error;
                    best = i;
                }
            }
            if (best < 0 || bestError > tolerance) {
                break;
            }
            kept.RemoveAt(best);
        }
        return Build(kept);
    }

    static AnimationCurve Build(List<Vector2> points) {
        var keys = new Keyframe[points.Count];
        for (int i = 0; i < points.Count; i++) {
            Vector2 a = points[Mathf.Max(i - 1, 0)];
            Vector2 b = points[Mathf.Min(i + 1, points.Count - 1)];
            float tangent = b.x - a.x > 0f ? (b.y - a.y) / (b.x - a.x) : 0f;
            keys[i] = new Keyframe(points[i].x, points[i].y, tangent, tangent);
        }
        return new AnimationCurve(keys);
    }

    static float MaxError(AnimationCurve curve, List<Vector2> samples) {
        float max = 0f;
        foreach (var s in samples) {
            max = Mathf.Max(max, Mathf.Abs(curve.Evaluate(s.x) - s.y));
        }
        return max;
    }
}
