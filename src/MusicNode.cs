using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif // UNITY_EDITOR

[AddComponentMenu("NodeSystem/MusicNode")]
public class MusicNode : NodeBase {
    public enum Type { Play, Stop };
    public Type type;
    public bool loop = true;
    public AudioClip music;

    public override void Process() {
        if (type == Type.Play) {
            MusicManager.Play(music, loop);
        } else {
            MusicManager.Stop();
        }
        EndProcess(false);
    }
}
