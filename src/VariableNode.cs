using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one GameObject for other nodes to read through _object. GameObject variables are filled
/// while playing (event outputs, command callbacks, function inputs), Inspector ones hold the
/// object set by hand, and Global ones follow the object registered under globalName.
/// </summary>
[AddComponentMenu("NodeSystem/VariableNode")]
public class VariableNode : NodeBase {
	public enum VariableType { GameObject, Inspector, Global }

	public VariableType varType = VariableType.GameObject;
	public GameObject _object;
	/// <summary>
	/// A Function copies its caller's parameter into the first of its variables marked as input.
	/// </summary>
	public bool asInput;
	public string globalName = string.Empty;

	static Dictionary<string, GameObject> globals = new Dictionary<string, GameObject> ();
	static List<VariableNode> globalVariables = new List<VariableNode> ();

	void Awake () {
		if (varType == VariableType.Global) {
			globalVariables.Add (this);
			GameObject o;
			if (globals.TryGetValue (globalName, out o))
				_object = o;
		}
	}

	void OnDestroy () {
		globalVariables.Remove (this);
	}

	public void SetGameObjectValue (GameObject value) {
		_object = value;
	}

	/// <summary>
	/// Registers an object by name; Global variables of that name, present or woken later, hold it.
	/// </summary>
	public static void SetGlobal (string name, GameObject value) {
		globals [name] = value;
		foreach (var v in globalVariables) {
			if (v.globalName == name)
				v._object = value;
		}
	}
}
