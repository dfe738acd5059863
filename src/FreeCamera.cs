/*
 * Flies a debug camera from keyboard and mouse. Each input axis is eased toward its target with a
 * Lerp. Yaw turns this object around world up, and pitch turns the cPoint child viewpoint, which
 * Start makes the active GameCamera link.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeCamera : MonoBehaviour {
    public CamLink cPoint;
    float speed;
    float speedS;


    float xRotSpeed, yRotSpeed;
    private void Start() {
        cPoint.Set();
    }

    float vSpeed, hSpeed, uSpeed;
    // Update is called once per frame
    void Update() {
        if (GameManager.P.pause) {
            return;
        }

        xRotSpeed = Mathf.Lerp(xRotSpeed, Input.GetAxis("Mouse X") * 30, Time.deltaTime * 4);
        yRotSpeed = Mathf.Lerp(yRotSpeed, -Input.GetAxis("Mouse Y") * 30, Time.deltaTime * 4);
        vSpeed = Mathf.Lerp(vSpeed, Input.GetAxis("Vertical") * 2, Time.deltaTime * 4);
        hSpeed = Mathf.Lerp(hSpeed, Input.GetAxis("Horizontal") * 2, Time.deltaTime * 4);
        uSpeed = Mathf.Lerp(uSpeed, Input.GetAxis("UpDown"), Time.deltaTime * 4);

        transform.position += (transform.forward * vSpeed * speed + transform.right * hSpeed * speed + Vector3.up * uSpeed) * Time.deltaTime * 5;
        transform.Rotate(0, xRotSpeed * Time.deltaTime, 0, Space.World);
        cPoint.transform.Rotate(yRotSpeed * Time.deltaTime, 0, 0, Space.Self);

        // speed begins at 0, so forward and sideways motion stays still until the scroll wheel
        // raises it. Max keeps it from going negative, and vertical motion ignores it.
        speed = Mathf.Max(0f, speed + Input.GetAxis("Mouse ScrollWheel") * 0.4f);

        speedS = Mathf.Lerp(speedS, speed, Time.deltaTime * 0.3f);
    }
}
