/*
 * Ends its step at once; neither the variable's object nor the direct GameObject is changed.
 */
using UnityEngine;

[AddComponentMenu("NodeSystem/HUDLocatorNode")]
public class HUDLocatorNode : NodeBase {

	public VariableNode variable;
	public GameObject _gameObject;
	public override void Process() {


		if (variable != null && variable._object != null ) {
        }
		if(_gameObject != null) {
        }
        
        EndProcess(false);
    }
}
