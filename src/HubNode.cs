/*
 * Passes control on in one of four ways chosen by type. Step hands EndProcessSeedCall a call
 * counter that starts at 0 and rises by one each time.
 */
using System;
using UnityEngine;


[AddComponentMenu("NodeSystem/HubNode")]
public class HubNode : NodeBase {
    public enum Type { All, Rnd, Step, SRnd}

    public Type type;

    private int c=0;

    public override void Process() {
        switch (type) {
            case Type.All:
            EndProcess(false);
            break;
            case Type.Rnd:
            EndProcessRndCall();
            break;
            case Type.SRnd:
                EndProcessSRndCall();
                break;
            case Type.Step:
            EndProcessSeedCall(c);
            c++;
            break;
        }
    }
}
