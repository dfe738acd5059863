using UnityEngine;
using System.Linq;
#if UNITY_EDITOR 
using UnityEditor;
#endif

[ExecuteInEditMode]
public class Function : MonoBehaviour {
	bool runTime;
	public bool asInstacne;
	public Function(){
	}
	public Function(bool runTime){
		
		runTime = true;
	}
	void Reset () {
		var start = new GameObject("Start",typeof(FuncNode));
		start.transform.parent = this.transform;
		start.GetComponent<FuncNode> ().type = FuncNode.Type.Start;
		start.transform.localPosition = Vector3.zero;

		var end = new GameObject("End",typeof(FuncNode));
		end.transform.parent = this.transform;
		end.GetComponent<FuncNode> ().type = FuncNode.Type.End;
		end.transform.localPosition = new Vector3(0,0,5);
	}

	void Awake(){
	}

	void Start () {
		if (!runTime && !asInstacne) {
			Register ();
		}
	}
	void Register () {
		if (!NodeSystem.functions.Contains (this)) {
			NodeSystem.functions.Add (this);
		}
		NodeSystem.functions.RemoveAll(i => i == null);
	}
	FuncNode from;
	public void Call (FuncNode from, VariableNode param1) {
		var vars = transform.GetComponentsInChildren<VariableNode> ();
		foreach (var v in vars) {
			if (v.asInput) {
				v._object = param1 ? param1._object : null;
				break;
			}
		}
		this.from = from;
		for (var i = 0; i < transform.childCount; i++) {
			var nodeStart = transform.GetChild (i).GetComponent<FuncNode> ();
			if (nodeStart != null) {
				if (nodeStart.type == FuncNode.Type.Start) {
					nodeStart.Call (null);
					break;
				}
			}
		}
	}

	public void End(){
		if(from){
			from.End ();
		}
		if (asInstacne)
			Destroy (gameObject);
	}

	void OnDrawGizmosSelected () {
		if (!asInstacne) {
			Register ();
		}
	}
}
