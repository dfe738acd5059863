/*
 * Waits for an event of the chosen type from the object in varObject. Process finds or adds a
 * hidden node_dyncmic_event there and registers itself, and OnEvent ends the step only for that
 * component and type, while the node is working and active.
 */
using System;
using UnityEngine;


[AddComponentMenu("NodeSystem/DynamicEventNode")]
public class DynamicEventNode : NodeBase {

    public enum Type { OnDestroy, OnExplosion, OnDeath, OnFire ,OnDamage}


    public VariableNode varObject;
    public Type type;

    node_dyncmic_event currentEvent;

    public override void Process() {
        isWorking = true;

        if (varObject && varObject._object) {
            var d = varObject._object.GetComponent<node_dyncmic_event>();
            if (!d) {
                d = varObject._object.AddComponent<node_dyncmic_event>();
                d.hideFlags = HideFlags.HideInInspector;
            }

            d.Register(this);
            currentEvent = d;
        }
    }

    public void OnEvent(node_dyncmic_event nDe, Type type) {
        if (isWorking && nDe == currentEvent && this.type == type && gameObject.activeInHierarchy) {
            if (varObject) {
                // Writes the reporting object back into the variable so later nodes can use it.
                varObject.SetGameObjectValue(nDe.gameObject);
            }
            EndProcess(false);
        }
    }
}
