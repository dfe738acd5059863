using UnityEngine;

[AddComponentMenu("NodeSystem/PropsAndCharacterNode")]
public class PropsAndCharacterNode : NodeBase {
	public VariableNode variable;
	public GameObject perfab;
	public Vector3 offsetPos;
	public Vector3 offsetRot;
	public HumanBodyBones bone = HumanBodyBones.Spine;
	public string propsName = "Props1";

	public bool asChild = true;
	/// <summary>
	/// Process does nothing and never calls EndProcess, so control does not pass on from this node.
	/// </summary>
	public override void Process() {
		

	}
}
