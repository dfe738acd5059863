/*
 * Holds a list of seats (HumanPayload) and places an AI human or the first-person player into one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MilitaryObject : AIInteractive {
    public List<HumanPayload> payload;

    public void Use(Human human, int index = -1) {
        human.GetPayload();
        // With index -1 the first seat that is empty, or whose human is dead, is loaded; if none
        // match, nobody is loaded. An explicit index loads that seat whether it is taken or not.
        if (index == -1) {
            foreach (HumanPayload t in payload) {
                // && binds before ||, so this reads as (no occupant) or (a dead human occupant).
                if (t.human == null && t.fps == null || t.human != null && t.human.isDeath) {
                    t.Load(human);
                    break;
                }
            }
        } else {
            payload[index].Load(human);
        }
    }
    public void Use(FPSPlayer fps, int index = -1) {
        fps.GetPayload();
        if (index == -1) {
            foreach (HumanPayload t in payload) {
                if (t.human == null && t.fps == null || t.human != null && t.human.isDeath) {
                    t.Load(fps);
                    break;
                }
            }
        } else {
            payload[index].Load(fps);
        }
    }
    public void UnUse(Human human) {
        human.GetPayload();
    }
    public void UnUse(FPSPlayer fps) {
        fps.GetPayload();
    }
}
