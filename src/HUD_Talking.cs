/*
 * Speech bubble that shows through its animator, follows its target 0.3 units above it while
 * facing the game camera, and destroys itself once the target is gone.
 */
using UnityEngine;

public class HUD_Talking:MonoBehaviour
{
	private Animator animator;
	public Transform target;
	void Awake ()
	{
		animator = GetComponent<Animator> ();
		Show ();
	}
	void Start ()
	{
		transform.position = target.position;
	}


	public void Show ()
	{
		animator.SetBool ("show",true);
	}

	public void Hide()
	{
		animator.SetBool ("show", false);
	}

	void LateUpdate()
	{
		if (!target) {
			Destroy (gameObject);
			return;
		}
		transform.position = target.position+new Vector3(0,0.3f,0);
		transform.LookAt (GameCamera.instance.transform);
	}
	void End()
	{
		Destroy (gameObject);
	}
}
