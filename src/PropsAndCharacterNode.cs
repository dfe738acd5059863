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
	/// Puts a copy of perfab, named propsName, on the bone of the character that variable holds,
	/// offset from the bone; then passes on, also when there is no character, bone or perfab.
	/// </summary>
	public override void Process() {
		var anim = variable != null && variable._object != null && perfab != null ? variable._object.GetComponentInChildren<Animator>() : null;
		var b = anim != null ? anim.GetBoneTransform(bone) : null;
		if (b != null) {
			var props = Instantiate(perfab, b.TransformPoint(offsetPos), b.rotation * Quaternion.Euler(offsetRot));
			props.name = propsName;
			if (asChild)
				props.transform.SetParent(b, true);
		}
		EndProcess(false);
	}
}
