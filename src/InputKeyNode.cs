using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif // UNITY_EDITOR


[AddComponentMenu("NodeSystem/InputKeyNode")]
public class InputKeyNode : NodeBase {
    static InputKeyNode currentActive;
    public enum Mode { Off, Simple, PositionAndOriantation, Position }
    public Transform targetTransform;
    public Mode mode = Mode.Simple;
    public float radius = 1f;
    public KeyCode key = KeyCode.Mouse0;


    public override void Process() {
        isWorking = true;
    }

    /// <summary>
    /// A waiting node whose mode holds takes a free currentActive and keeps it while the mode holds;
    /// only from the next frame on does the key pass it on, so one key press passes on one node.
    /// </summary>
    void Update() {
        if (!isWorking)
            return;
        var ready = IsReady();
        if (currentActive == null) {
            if (ready)
                currentActive = this;
        } else if (currentActive == this) {
            if (!ready) {
                currentActive = null;
            } else if (Input.GetKeyDown(key)) {
                currentActive = null;
                EndProcess(false);
            }
        }
    }

    void OnDisable() {
        if (currentActive == this)
            currentActive = null;
    }

    /// <summary>
    /// Simple holds anywhere, Position within radius of targetTransform, PositionAndOriantation
    /// also with the player's view within 30 degrees of it, Off never.
    /// </summary>
    bool IsReady() {
        if (mode == Mode.Off)
            return false;
        if (mode == Mode.Simple)
            return true;
        var player = FPSPlayer.instance;
        if (player == null || targetTransform == null || Vector3.Distance(player.transform.position, targetTransform.position) > radius)
            return false;
        var look = player.camLink != null ? player.camLink.transform : player.transform;
        return mode == Mode.Position || Vector3.Angle(look.forward, targetTransform.position - look.position) < 30f;
    }

    void OnDrawGizmos() {
    }

}
