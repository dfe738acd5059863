using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;


#endif // UNITY_EDITOR


[AddComponentMenu("NodeSystem/DestroyNode")]
public class DestroyNode : NodeBase {
	public VariableNode variable;
	public GameObject _gameObject;

	public override void Process() {
		if (variable != null && variable._object != null) {
			Destroy(variable._object);
		}
		if (_gameObject != null) {
			Destroy(_gameObject);
		}
		EndProcess(false);
	}

}
