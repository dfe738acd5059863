/*
 * Sends itself to each target through the SetCommandNode message, going to the held object instead
 * when the target carries a VariableNode. It also broadcasts _stringValue as a custom event when
 * set up to do so. When there is exactly one target and callBack is set, the node waits for
 * DoneCommand before it passes control on. Otherwise it finishes at once.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NodeSystem/CommandNode")]
public class CommandNode : NodeBase {
	public GameCommands command;
	public int priority = 10;
	public GameCommands valueCommand;
	public float _numberValue;
	public bool _boolValue;
	public Object _objectValue;
	public Transform _transformValue;
	public Vector3 _vectorValue;
	public Color _colorValue;
	public string _stringValue;
	public List<GameObject> targets = new List<GameObject>();
	public bool callBack = true;

	public override void Process () {
		isWorking = true;
		foreach (var o in targets) {
			if (o) {
				var vari = o.GetComponent<VariableNode> (); 
				if (vari != null) {
					if (vari._object != null) {
						vari._object.SendMessage ("SetCommandNode", this, SendMessageOptions.DontRequireReceiver);
					} 
					if (vari._object != null && command == GameCommands.CustomEvent && valueCommand == GameCommands.Value_Text) {
						vari._object.BroadcastMessage("Command_CustomEvent", _stringValue, SendMessageOptions.DontRequireReceiver);
					}
				} else {
					o.SendMessage ("SetCommandNode", this, SendMessageOptions.DontRequireReceiver);

					if (command == GameCommands.CustomEvent && valueCommand == GameCommands.Value_Text) {
						o.BroadcastMessage("Command_CustomEvent", _stringValue, SendMessageOptions.DontRequireReceiver);
					}
				}
				
			}
		}
		// A None command has nothing to wait for, so the node ends here even when a callback would
		// be possible.
		if (!HasCallBack() || command == GameCommands.None) {
			EndProcess (false);
		}
	}
	public bool HasCallBack(){
		// A callback needs exactly one target, so with zero targets or several the node never
		// waits for completion.
		return callBack && targets.Count == 1;
	}
	public bool HasableCallBack(){
		return targets.Count == 1;
	}
	public void DoneCommand(GameObject fromObject){
		if (HasCallBack ()) {
			foreach (var o in targets) {
				if (o) {
					var vari = o.GetComponent<VariableNode> ();
					if (vari) {
						// Saves the object that reported completion into the target's variable, so
						// later nodes can act on it.
						vari._object = fromObject;
					}
				}
			}
			EndProcess (false);
		}
	}
	public Transform GetValueTransform(){
		if (_transformValue != null) {
			return _transformValue;
		}
		// Falls back to this node's own transform when no transform value is set.
		return transform;
	}
	public T GetCustomComponnetFromObject<T>(){
		var o = _objectValue as GameObject;
		if(o != null){
			var v = o.GetComponent<VariableNode> ();
			// An Inspector-type variable is looked up through its held object and not through the
			// variable's own GameObject.
			if(v != null && v.varType == VariableNode.VariableType.Inspector && v._object != null){
				var c = v._object.GetComponent<T> ();
				if (c != null) {
					return c;
				}
			} else {
				var c = o.GetComponent<T> ();
				if (c != null) {
					return c;
				}
			}
		}
		return default(T);
	}
}
