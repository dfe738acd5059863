/*
 * Small math and timing helpers. The springs take one step per call (one physics step, or the
 * frame outside physics): velocity is pushed toward target by spring and damped by damp, both per
 * second, and the value moves by the whole velocity, so velocity is in value units per step and
 * callers may kick it directly.
 */
using System.Collections;
using UnityEngine;

public static class SRUtil {
    public static float FSpring(float current, float target, ref float velocity, float spring, float damp) {
        float dt = Time.deltaTime;
        velocity += (target - current) * spring * dt;
        velocity -= velocity * Mathf.Clamp01(damp * dt);
        return current + velocity;
    }

    public static Vector2 FSpring(Vector2 current, Vector2 target, ref Vector2 velocity, float spring, float damp) {
        float dt = Time.deltaTime;
        velocity += (target - current) * spring * dt;
        velocity -= velocity * Mathf.Clamp01(damp * dt);
        return current + velocity;
    }

    public static Vector3 FSpring(Vector3 current, Vector3 target, ref Vector3 velocity, float spring, float damp) {
        float dt = Time.deltaTime;
        velocity += (target - current) * spring * dt;
        velocity -= velocity * Mathf.Clamp01(damp * dt);
        return current + velocity;
    }

    /// <summary>
    /// Euler angles in degrees, each axis with its own spring and damp; the error is taken the
    /// short way round.
    /// </summary>
    public static Vector3 FSpringAngle(Vector3 current, Vector3 target, ref Vector3 velocity, Vector3 spring, Vector3 damp) {
        current.x = AngleStep(current.x, target.x, ref velocity.x, spring.x, damp.x);
        current.y = AngleStep(current.y, target.y, ref velocity.y, spring.y, damp.y);
        current.z = AngleStep(current.z, target.z, ref velocity.z, spring.z, damp.z);
        return current;
    }

    static float AngleStep(float current, float target, ref float velocity, float spring, float damp) {
        float dt = Time.deltaTime;
        velocity += Mathf.DeltaAngle(current, target) * spring * dt;
        velocity -= velocity * Mathf.Clamp01(damp * dt);
        return current + velocity;
    }

    /// <summary>
    /// Waits whole physics steps until seconds of fixed time have passed.
    /// </summary>
    public static IEnumerator FixedWait(float seconds) {
        float time = 0f;
        while (time < seconds) {
            yield return new WaitForFixedUpdate();
            time += Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// Unit normal of the triangle a, b, c (the side from which a, b, c run clockwise in Unity's
    /// left-handed space).
    /// </summary>
    public static Vector3 TriangleToNormal(Vector3 a, Vector3 b, Vector3 c) {
        return Vector3.Cross(b - a, c - a).normalized;
    }

    /// <summary>
    /// Takes the angle into -180..180 first, so Euler angles such as 350 clamp as -10.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {
        return Mathf.Clamp(Mathf.DeltaAngle(0f, angle), min, max);
    }
}
