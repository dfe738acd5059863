/*
 * Marks a camera as a viewpoint: its own Camera is switched off in Awake, and once Set hands it to
 * GameCamera, that class copies its position, rotation and field of view.
 */
using UnityEngine;
[RequireComponent(typeof(Camera))]
public class CamLink : MonoBehaviour {
    Camera cam;
    public bool linkWhenActive = false;
    private void Awake() {
        GetCamera().enabled = false;
    }

    // Start is called before the first frame update
    void Start() {
        if (linkWhenActive) {
            Set();
        }
    }

    private void OnEnable() {
        if (linkWhenActive) {
            Set();
        }
    }

    public void Set() {
        GameCamera.Set(this);
    }

    public Camera GetCamera() {
        if (cam == null) {
            cam = GetComponent<Camera>();
        }
        return cam;
    }
}
