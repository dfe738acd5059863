using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;


#endif // UNITY_EDITOR
[AddComponentMenu("NodeSystem/EventNode")]
public class EventNode : NodeBase {

   
	public EventNode_Events eventType;
    public GameObject _triggerObject;
    public bool autoListen;

	public string _tag = "ALL";
	public VariableNode _outputObject;
    public string customEventName = string.Empty;

	private bool oneWorkFlag = false;

    void Reset() {
        autoListen = false;
        oneWork = true;
    }

	void Awake()
	{
		if(autoListen && !allEventNode.Contains(this))
			allEventNode.Add(this);
	}

	void OnDestroy () {
		allEventNode.Remove(this);
		#if UNITY_EDITOR
		SceneView.RepaintAll();
		#endif
	}
	
	public void Start () {

        if (autoListen) {
            isWorking = true;
        }


        if (_triggerObject != null) {
			var t = _triggerObject.AddComponent<node_triggerCallBack>();
            Collider col = _triggerObject.GetComponent<Collider>();
			t.nodeEvent = this;
			if(eventType == EventNode_Events.OnHitBullet || eventType == EventNode_Events.OnHitRpgBullet)
            {
                t.gameObject.layer = LayerMask.NameToLayer("Default");
                if (col) {
                    col.isTrigger = false;
                }
            }
            else {
                t.gameObject.layer = LayerMask.NameToLayer("Triggers");
                if (col) {
                    col.isTrigger = true;
                }
            }
		}
        if(eventType == EventNode_Events.OnLoadLevel) {
            StartCoroutine(_OnLoadLevel());
        }
	}
	
	public override void Process() {
		if(!allEventNode.Contains(this))
			allEventNode.Add(this);
        isWorking = true;
    }

    IEnumerator _OnLoadLevel() {
        yield return new WaitForSecondsRealtime(1f);
        CustomEnd();

    }

    void Command_CustomEvent(string str) {
        if(eventType == EventNode_Events.CustomEvent &&  str.Equals(customEventName)) {
            if (CustomCanCalled()) {
                CustomEnd();
            }
        }
    }


    public void _OnFpsKick() {
		if (CustomCanCalled() && eventType == EventNode_Events.OnKickFps) {
			CustomEnd();
		}
	}

    public void _OnTriggerEnter(Rigidbody rigid) {
        if (CustomCanCalled() && eventType == EventNode_Events.OnTriggerEnter) {
			var actor = rigid.GetComponent<Actor>();
			if(_tag == "ALL" || _tag.Equals(rigid.tag) || (actor && _tag.Equals(actor.actorTag))) {
				if(_outputObject) {
					_outputObject.SetGameObjectValue(rigid.gameObject);
				}
                CustomEnd();
            }
        }

    }

    public void _OnTriggerExit(Rigidbody rigid) {
        if (CustomCanCalled() && eventType == EventNode_Events.OnTriggerExit) {
			var actor = rigid.GetComponent<Actor>();
			if(_tag == "ALL" || _tag.Equals(rigid.tag) || (actor && _tag.Equals(actor.actorTag))) {
				if(_outputObject) {
					_outputObject.SetGameObjectValue(rigid.gameObject);
				}
                CustomEnd();
            }
        }
    }

    bool CustomCanCalled() {
        return isWorking;
	}


    public void _OnEvent(EventNode_Events e) {
        if (CustomCanCalled() && eventType == e) {
            CustomEnd();

        }
    }

    static float __OnFightModeTime = -100f;
    public static void OnFightModeEvent()
    {
        if(Time.fixedTime - __OnFightModeTime > 0.4f)
        {
            __OnFightModeTime = Time.fixedTime;
            var events = allEventNode.ToList();
            foreach(var i in events)
            {
                if(i)
                    i._OnEvent(EventNode_Events.OnFighting);
            }
        }
    }

    public static void BroadcastEvent(EventNode_Events e) {
        var events = allEventNode.ToList();
        foreach (var i in events) {
            if (i)
                i._OnEvent(e);
        }
    }


    void CustomEnd() {
		if (isWorking) {
			if (!oneWork || !oneWorkFlag) {
                if (autoListen || !oneWork) {
                    isWorking = true;
                    EndProcess(true);
                } else {
                    isWorking = false;
                    EndProcess(false);
                    if (oneWork) {
						allEventNode.Remove(this);
                    }
                }
				oneWorkFlag = true;
                if (oneWork) {
                    isWorking = false;
                }
			}

		}
	}
}
