/*
 * Attaches or detaches the target variable's object at a named link of the source object's
 * AIInteractive, then ends the step, also when a variable, object, component or link is missing.
 */
using UnityEngine;


[AddComponentMenu("NodeSystem/LinkNode")]
public class LinkNode : NodeBase {
    public enum Type { Link = 1, UnLink = 2 }
    public VariableNode variable;
    public VariableNode variableTarget;
    public string linkName;
    public Type type = Type.Link;
    public override void Process() {

        if (variable != null && variableTarget != null && variable._object != null && variableTarget._object != null) {
            var aI = variable._object.GetComponent<AIInteractive>();
            if (aI) {
                foreach (var i in aI.links) {
                    if (i.name == linkName) {
                        if (type == Type.Link) {
                            // Parenting keeps the world pose, so the next two lines snap the
                            // object onto the link; a moved player also loses its current clip.
                            variableTarget._object.transform.SetParent(i.transform);
                            variableTarget._object.transform.position = i.transform.position;
                            variableTarget._object.transform.rotation = i.transform.rotation;
                            var p = variableTarget._object.GetComponent<FPSPlayer>();
                            if(p != null) {
                                p.currentClip = null;
                            }
                        }else {
                            variableTarget._object.transform.SetParent(null);
							}
                        // Only the first link with a matching name is used.
                        break;
                    }
                }
            }
        }

        EndProcess(false);
    }
}
