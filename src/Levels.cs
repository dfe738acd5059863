/*
 * Keeps a static reference to the instance that woke last, and activates the child Level with the
 * requested id before loading its mission.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Levels : MonoBehaviour {
	static Levels p;
	void Awake () {
		p = this;
	}
	void Reset () {
		transform.hideFlags = HideFlags.HideInInspector;
	}
	public void LoadLevel(int level, int mission){
		var levels = p.gameObject.GetComponentsInChildren<Level>(true);
		for(var i = 0; i < levels.Length; i ++){
			if(levels[i].id == level){
				// Only an inactive level is started, so a matching level that is already active
				// falls through to the not-found error.
				if(! levels[i].gameObject.activeInHierarchy){
					levels[i].gameObject.SetActive(true);
					levels[i].LoadMission(mission);
					return;
				}
			}
		}
		Debug.LogError("Not found level.");
	}
	void OnDrawGizmosSelected () {
		transform.position = new Vector3 (0, 0, 0);
		transform.rotation = Quaternion.identity;
		transform.localScale = new Vector3 (1, 1, 1);
	}
}
