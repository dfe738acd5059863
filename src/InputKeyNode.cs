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


    public override void Process() {
    }

    void Update() {
    }

    void OnDrawGizmos() {
    }

}
