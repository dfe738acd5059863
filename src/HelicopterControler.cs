/*
 * Turns keyboard and mouse input into the Helicpter component's control values. Each of elevator,
 * aileron and pitch runs through three stages: a smoothed input, a drift that chases the gap
 * between that input and an output, and the output that integrates the drift. Together they give a
 * lagging, spring-like response that can overshoot. Rudder instead keeps adding the smoothed
 * horizontal mouse motion. A child CamLink, if present, is turned on only in record mode.
 */
using UnityEngine;

public class HelicopterControler : MonoBehaviour {
    Helicpter heli;
    Craft craft;
    private void Start() {
        heli = GetComponent<Helicpter>();
        craft = GetComponent<Craft>();
        CamLink camLink = GetComponentInChildren<CamLink>(true);
        if (camLink) {
            if (craft.status == Craft.Status.RecordMode) {
                camLink.gameObject.SetActive(true);
                camLink.Set();
            } else {
                camLink.gameObject.SetActive(false);
            }
        }
    }
    Vector2 mouseV;

    /// <summary>
    /// For each axis, Value is the smoothed input, Dir is the rate and Spring is the output sent to
    /// the helicopter.
    /// </summary>
    float ccElevatorValue;
    float ccElevatorDir;
    float ccElevatorSpring;
    float ccAiloranValue;
    float ccAiloranrDir;
    float ccAiloranSpring;
    float ccPitchValue;
    float ccPitchDir;
    float ccPitchSpring;
    void FixedUpdate() {

        mouseV = Vector2.Lerp(mouseV, new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")), Time.deltaTime * 1);

        ccElevatorValue = Mathf.Lerp(ccElevatorValue, Input.GetAxis("Vertical") * 20, Time.deltaTime * 1);
        ccElevatorDir = Mathf.Lerp(ccElevatorDir, ccElevatorValue - ccElevatorSpring, Time.deltaTime * 0.9f);
        // The output integrates Dir, so it keeps moving after input stops until Dir decays toward
        // zero.
        ccElevatorSpring += ccElevatorDir * Time.deltaTime * 10;

        ccAiloranValue = Mathf.Lerp(ccAiloranValue, Input.GetAxis("Horizontal") * 20, Time.fixedDeltaTime * 1);
        ccAiloranrDir = Mathf.Lerp(ccAiloranrDir, ccAiloranValue - ccAiloranSpring, Time.fixedDeltaTime * 0.9f);
        ccAiloranSpring += ccAiloranrDir * Time.fixedDeltaTime * 10;

        ccPitchValue = Mathf.Lerp(ccPitchValue, Input.GetAxis("UpDown") * 10, Time.fixedDeltaTime * 3);
        ccPitchDir = Mathf.Lerp(ccPitchDir, ccPitchValue - ccPitchSpring, Time.fixedDeltaTime * 3);
        ccPitchSpring += ccPitchDir * Time.fixedDeltaTime * 3;

        // Elevator and aileron are sent negated; pitch is sent as is.
        heli.elevator = -ccElevatorSpring;
        heli.ailoran = -ccAiloranSpring;
        // Rudder is added to each step rather than set, so holding the mouse still holds the
        // current heading.
        heli.rudder += mouseV.x;
        heli.pitch = ccPitchSpring;
    }
}
