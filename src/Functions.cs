/*
 * Hides its transform in the Inspector, and when selected it resets the transform to the origin
 * with no rotation and unit scale.
 */
using UnityEngine;

public class Functions : MonoBehaviour {

	void Reset () {
		transform.hideFlags = HideFlags.HideInInspector;
	}
	void Start () {
	}
	void OnDrawGizmosSelected () {
		transform.position = new Vector3 (0, 0, 0);
		transform.rotation = Quaternion.identity;
		transform.localScale = new Vector3 (1, 1, 1);
	}
}
