/*
 * Builds a separate craft_root object at the world origin with a legacy Animation component and
 * four children, ch0 to ch3, which act as channels that a clip can animate or code can set
 * directly. In PlayMode, Start plays the assigned clip; in RecordMode it starts an empty legacy
 * clip. Awake must run before Play or the channel setters, because they use the objects it
 * creates.
 */
using UnityEngine;

public class Craft : MonoBehaviour {
    public Status status;
    public AnimationClip clip;
    public bool playerControl = false;

    Transform craft_root;
    Transform[] channels;

    Animation anim;

    public enum CraftType {
        Character,
        Helicopter,
        Boat,
        Car
    }

    public enum Status {
        None, RecordMode, PlayMode
    }


    AnimationState clipState;

    public float speedInput {
        get; private set;
    }

    public float steerInput {
        get; private set;
    }

    public float witdh = 2;

    public float forwadVelocity {
        get;set;
    }

    private void Awake() {
        channels = new Transform[4];
        GameObject go = new GameObject("craft_root");
        go.transform.rotation = Quaternion.identity;
        go.transform.position = Vector3.zero;
        craft_root = go.transform;
        anim = go.AddComponent<Animation>();
        anim.animatePhysics = true;
        for (int i = 0; i < channels.Length; i++) {
            go = new GameObject("ch" + i);
            go.transform.parent = craft_root;
            go.transform.rotation = Quaternion.identity;
            go.transform.position = Vector3.zero;
            channels[i] = go.transform;
        }

    }

    public void Play(AnimationClip clip) {
        if (clip != null) {
            GetComponent<Craft>().status = Status.PlayMode;
            this.clip = clip;
            anim.clip = clip;
            // The clip is registered under its own name and played with StopAll, so any clip
            // already playing is stopped.
            anim.AddClip(anim.clip, clip.name);
            clipState = anim[clip.name];
            if (playerControl) {
                // A player-controlled craft holds the clip's last frame when it ends; other crafts
                // play it once.
                clipState.wrapMode = WrapMode.ClampForever;
            } else {
                clipState.wrapMode = WrapMode.Once;
            }
            anim.Play(clip.name, PlayMode.StopAll);
        }
    }
    public bool IsPlaying() {
        return anim.isPlaying;
    }

    void Start() {
        if (status == Status.PlayMode) {
            Play(clip);
        } else if (status == Status.RecordMode) {
            clip = new AnimationClip();
            clip.legacy = true;
        }
    }

    /// <summary>
    /// Valid indices are 0 to 3, and channel poses are local to craft_root.
    /// </summary>
    public Transform GetChannel(int i) {
        return channels[i];
    }

    public void SetChannel(int i, Vector3 pos, Quaternion rot) {
        channels[i].localPosition = pos;
        channels[i].localRotation = rot;
    }

    public void SetChannel(int i, Vector3 pos) {
        channels[i].localPosition = pos;
    }
    public void SetChannel(int i, Quaternion rot) {
        channels[i].localRotation = rot;
    }

}
