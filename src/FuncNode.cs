using UnityEngine;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif // UNITY_EDITOR

[AddComponentMenu("NodeSystem/FuncNode")]
public class FuncNode : NodeBase {
    public enum Type { End, Start,Call }

    public Type type;
    public VariableNode param1;

    public string funcName = string.Empty;
    public bool staticCall = true;

    public override void Process() {
        switch (type) {
            case Type.End:
                if (transform.parent) {
                    var c = transform.parent.GetComponent<Function>();
                    if (c)
                        c.End();
                }
                break;
            case Type.Start:
                EndProcess(false);
                break;
            case Type.Call:
                var f = NodeSystem.functions.Find(i=>i!=null && i.name.Equals(funcName));
                if (f != null) {
                    if (staticCall) {
                        f.Call(this,param1);
                    } else {
                        var c = GameObject.Instantiate(f.gameObject).GetComponent<Function>();
                        c.asInstacne = true;
                        c.transform.position += Vector3.up * 2f;
                        c.Call(this,param1);
                    }
                }
                break;
        }
    }

    public void End() {
        if(type == Type.Call) {
            EndProcess(false);
        }
    }
}
