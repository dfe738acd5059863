/*
 * Holds one interaction's serialized setup: an animation type, hand, foot, look and camera points,
 * and a fight flag. Either Load overload binds it at runtime to a Human or an FPSPlayer. Load
 * keeps the actor reference, passes this object to the actor's SetPayload, then enables the
 * interactive object if one is assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class HumanPayload
{
    public enum AnimationType
    {
        Stand = 0,
        Sit = 1
    }

    /// <summary>
    /// Runtime links only; they are filled by Load and are never serialized with the setup.
    /// </summary>
    [NonSerialized]
    public Human human;
    [NonSerialized]
    public FPSPlayer fps;
    public AIInteractive interactiveObject;
    public HumanPayload.AnimationType anim;
    public Transform point;
    public Transform leftHand;
    public Transform rightHand;
    public Transform rightFoot;
    public Transform leftFoot;
    public Transform lookPoint;
    public Transform fpsPoint;
    public bool canFight;

    public void Load(Human human)
    {
        this.human = human;
        human.SetPayload(this);

        if (interactiveObject)
        {
            interactiveObject.enabled = true;
        }
    }
    public void Load(FPSPlayer fps)
    {
        this.fps = fps;
        fps.SetPayload(this);

        if (interactiveObject)
        {
            interactiveObject.enabled = true;
        }
    }
}
