/*
 * A recorded path for the player: curves over length seconds give the player's position and
 * rotation in root's space, and the extra aim, hand and camera rotations that FPSAnimSystem adds
 * (scaled by weight). Set hands the clip to the player and plays it from the start; when it ends
 * the player stays at its last point. weight pins the player to the path (1) or lets him go (0),
 * width is how far he may lean sideways, walkWeight how much the walk sway shows. A clip may name
 * a cover point or a secondary clip that the cover move goes to.
 */
using UnityEngine;

public class FpsClip : MonoBehaviour {
    /// <summary>
    /// Path: the clip only carries the player. All: it is a cover spot too, so entering it while
    /// standing at the cover point starts the cover move at once.
    /// </summary>
    public enum EditMode {
        Path,
        All
    }

    public EditMode editMode = EditMode.Path;
    /// <summary>
    /// The frame the recorded path is in; this object when empty.
    /// </summary>
    public Transform root;
    public float length = 1f;
    [Range(0, 1)]
    public float weight = 1f;
    [Range(0, 1)]
    public float walkWeight = 0f;
    public float width = 0f;
    public Transform coverPoint;
    public FpsClip secondaryClip;

    [Header("Path (root space)")]
    public AnimationCurve posX = new AnimationCurve();
    public AnimationCurve posY = new AnimationCurve();
    public AnimationCurve posZ = new AnimationCurve();
    public AnimationCurve rotX = new AnimationCurve();
    public AnimationCurve rotY = new AnimationCurve();
    public AnimationCurve rotZ = new AnimationCurve();

    [Header("Added rotations (degrees)")]
    public AnimationCurve aimRotX = new AnimationCurve();
    public AnimationCurve aimRotY = new AnimationCurve();
    public AnimationCurve leftHandRotX = new AnimationCurve();
    public AnimationCurve leftHandRotY = new AnimationCurve();
    public AnimationCurve leftHandRotZ = new AnimationCurve();
    public AnimationCurve rightHandRotX = new AnimationCurve();
    public AnimationCurve rightHandRotY = new AnimationCurve();
    public AnimationCurve rightHandRotZ = new AnimationCurve();
    public AnimationCurve camRotX = new AnimationCurve();
    public AnimationCurve camRotY = new AnimationCurve();
    public AnimationCurve camRotZ = new AnimationCurve();

    float time = 0f;
    bool playing = false;
    float startWeight;

    public float animAimRotX { get { return Eval(aimRotX); } }
    public float animAimRotY { get { return Eval(aimRotY); } }
    public float animLeftHandRotX { get { return Eval(leftHandRotX); } }
    public float animLeftHandRotY { get { return Eval(leftHandRotY); } }
    public float animLeftHandRotZ { get { return Eval(leftHandRotZ); } }
    public float animRightHandRotX { get { return Eval(rightHandRotX); } }
    public float animRightHandRotY { get { return Eval(rightHandRotY); } }
    public float animRightHandRotZ { get { return Eval(rightHandRotZ); } }
    public float animCamRotX { get { return Eval(camRotX); } }
    public float animCamRotY { get { return Eval(camRotY); } }
    public float animCamRotZ { get { return Eval(camRotZ); } }

    private void Awake() {
        if (root == null) {
            root = transform;
        }
        startWeight = weight;
    }

    /// <summary>
    /// Plays the clip from the start with its own weight and makes it the player's clip.
    /// </summary>
    public void Set() {
        time = 0f;
        playing = true;
        weight = startWeight;
        if (FPSPlayer.instance) {
            FPSPlayer.instance.StartCoroutine(FPSPlayer.SetFpsClip(this));
        }
    }

    public bool IsPlaying() {
        return playing;
    }

    private void Update() {
        if (playing) {
            time += Time.deltaTime;
            if (time >= length) {
                time = length;
                playing = false;
            }
        }
    }

    float Eval(AnimationCurve curve) {
        return EvalAt(curve, time);
    }

    Transform Frame() {
        return root ? root : transform;
    }

    Vector3 PositionAt(float t) {
        Vector3 local = new Vector3(EvalAt(posX, t), EvalAt(posY, t), EvalAt(posZ, t));
        return Frame().TransformPoint(local);
    }

    static float EvalAt(AnimationCurve curve, float t) {
        return curve != null && curve.length > 0 ? curve.Evaluate(t) : 0f;
    }

    public Vector3 GetStartPosition() {
        return PositionAt(0f);
    }

    public Vector3 GetPosition() {
        return PositionAt(time);
    }

    public Quaternion GetRotation() {
        return Frame().rotation * Quaternion.Euler(Eval(rotX), Eval(rotY), Eval(rotZ));
    }

    public Vector3 GetRightDir() {
        return GetRotation() * Vector3.right;
    }
}
