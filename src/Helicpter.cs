/*
 * Flight model of a helicopter, flown by HelicopterControler, which writes the four controls every
 * physics step. The body turns toward the attitude the controls ask for (elevator tilts the nose,
 * ailoran banks, rudder is the heading), at attitudeResponse per second. The rotor's thrust holds
 * the weight and acts along the body's up axis, so a tilted body accelerates sideways the way it
 * leans; pitch (the collective) climbs or sinks. drag slows the flight down.
 */
using UnityEngine;

public class Helicpter : MonoBehaviour {
    /// <summary>
    /// Nose-up angle in degrees; negative lowers the nose and flies forward.
    /// </summary>
    [HideInInspector]
    public float elevator;
    /// <summary>
    /// Bank angle in degrees about the forward axis; negative banks and flies right.
    /// </summary>
    [HideInInspector]
    public float ailoran;
    /// <summary>
    /// Heading in degrees.
    /// </summary>
    [HideInInspector]
    public float rudder;
    /// <summary>
    /// Collective: climb acceleration in units per second squared per unit, positive climbs.
    /// </summary>
    [HideInInspector]
    public float pitch;

    public float attitudeResponse = 2f;
    public float thrust = 9.81f;
    public float climbPower = 1f;
    public float drag = 0.5f;

    Vector3 velocity = Vector3.zero;

    private void Start() {
        rudder = transform.eulerAngles.y;
    }

    private void FixedUpdate() {
        float dt = Time.fixedDeltaTime;
        Quaternion attitude = Quaternion.Euler(-elevator, rudder, ailoran);
        transform.rotation = Quaternion.Slerp(transform.rotation, attitude, Mathf.Clamp01(dt * attitudeResponse));

        // The vertical share of the thrust is taken to balance the weight, so only its horizontal
        // share moves the body and the collective alone decides the climb.
        Vector3 lean = transform.up * thrust;
        lean.y = 0f;
        Vector3 acceleration = lean + Vector3.up * (pitch * climbPower);
        velocity += acceleration * dt;
        velocity -= velocity * Mathf.Clamp01(drag * dt);
        transform.position += velocity * dt;
    }
}
