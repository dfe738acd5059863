/*
 * Measures the distance between two variables' objects and ends the step when it is under the
 * threshold (Less modes) or over it (More modes). The Until modes retest every fixed update until
 * the condition holds, while Less and More test only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[AddComponentMenu("NodeSystem/DistanceNode")]
public class DistanceNode : NodeBase {

    public enum Type { LessUntil,MoreUntil, Less, More }

    public VariableNode var1, var2;
    public Type type = Type.More;
    public float distance = 10f;

    float currentDistance;

    public override void Process() {
        StopCoroutine("_Process");
        StartCoroutine("_Process");
    }

    IEnumerator _Process() {
        isWorking = true;

        while(true) {
            if (var1 && var2 && var1._object && var2._object) {
                currentDistance = Vector3.Distance(var1._object.transform.position, var2._object.transform.position);

                if(type == Type.LessUntil || type == Type.Less) {
                    if (currentDistance < distance) {
                        EndProcess(false);
                        break;
                    }
                }
                else if (type == Type.MoreUntil || type == Type.More) {
                    if (currentDistance > distance) {
                        EndProcess(false);
                        break;
                    }
                }

               

            }
            // Less and More leave after a single test, so an unmet condition or a missing object
            // ends the coroutine without EndProcess; for example, More with distance 10 and 8
            // measured just stops.
            if(type == Type.MoreUntil || type == Type.LessUntil) {
                yield return new WaitForFixedUpdate();
            }
            else {
                break;
            }
        }
    }

    public float GetCurrentDistance() {
        return currentDistance;
    }
}
