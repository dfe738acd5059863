/*
 * Base of the things an actor can use or ride (MilitaryObject seats, the mounted MatchinGun). links
 * are the named points that a LinkNode can attach objects to. Show and Hide turn the object's
 * visible models (its renderers) on and off, e.g. the mounted gun's model while the player mans
 * it with his own hands and gun. headPoint is where a vehicle's driver's head sits (Car, Tank set
 * it from their setup).
 */
using System.Collections.Generic;
using UnityEngine;

public class AIInteractive : MonoBehaviour {
    public List<Transform> links = new List<Transform>();
    [HideInInspector]
    public Transform headPoint;

    public virtual void Show() {
        SetVisible(true);
    }

    public virtual void Hide() {
        SetVisible(false);
    }

    void SetVisible(bool state) {
        foreach (var r in GetComponentsInChildren<Renderer>(true)) {
            r.enabled = state;
        }
    }
}
