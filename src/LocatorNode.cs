using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;


#endif // UNITY_EDITOR
[AddComponentMenu("NodeSystem/LocatorNode")]
public class LocatorNode : NodeBase {

    public enum LocatorNodeType { Set, UnSet }
    public UnityEngine.Object objVar;
    public string text;
    public Sprite icon;
    public LocatorNodeType type;
    public Color color = new Color(0.104f, 1f, 0f);
    public bool showDistance = true;
    public bool _360 = true;

    public override void Process() {
        var obj = GetCustomComponnetFromObject();

        if (obj != null) {
            var t = obj.transform;
            LocatorPoint p = t.GetComponentInChildren<LocatorPoint>(true);
            if (p) {
                t = p.transform;
            }

            if (type == LocatorNodeType.Set) {
                HUD_LOCATOR_SYSTEM.Make(t, this);
            }else {
                HUD_LOCATOR_SYSTEM.Remove(t);
            }
        }

        EndProcess(false);
    }


    void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        if (objVar != null && objVar is GameObject) {
            var g = (GameObject)objVar;
            Util_DrawLine2(transform.position, g.transform.position, 0.1f);
        }
    }

    GameObject GetCustomComponnetFromObject() {
        if (objVar is GameObject) {
            var go = (GameObject)objVar;
            if(go != null) {
                var v = go.GetComponent<VariableNode>();
                if(v != null && v.varType == VariableNode.VariableType.GameObject && v._object != null) {
                    return v._object;
                }
                return go;
            }
        }
        return null;
    }
}
