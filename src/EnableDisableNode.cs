/*
 * Sets the variable's object and the direct GameObject, each if present, active or inactive
 * according to _e, then ends the step.
 */
using UnityEngine;

[AddComponentMenu("NodeSystem/EnableDisableNode")]
public class EnableDisableNode : NodeBase {

	public VariableNode variable;
	public GameObject _gameObject;
	public bool _e;
    public override void Process() {


		if (variable != null && variable._object != null ) {
			variable._object.SetActive(_e);
        }
		if(_gameObject != null) {
			_gameObject.SetActive(_e);
		}
        
        EndProcess(false);
    }
}
