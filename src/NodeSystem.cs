/*
 * On Reset it builds a default Levels, Level0 and Mission0 tree with start and end mission nodes,
 * plus a Functions holder. At runtime, Awake takes the level and mission from GameClass when
 * loading from another scene and deactivates every Level and Mission. Start then passes that pair
 * to Levels, so only the chosen level and mission become active.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class NodeSystem : MonoBehaviour{

	[HideInInspector]
	public static List<Function> functions = new List<Function>();
	static NodeSystem P;

	public int level;
	public int mission;

	void Reset () {
		name = "NodeSystem";
		transform.hideFlags = HideFlags.HideInInspector;
		if (transform.Find ("Levels") == null) {
			var levels = new GameObject ("Levels", typeof(Levels));
			levels.transform.parent = transform;

			var l = new GameObject ("Level0", typeof(Level));
			l.transform.parent = levels.transform;

			var m = new GameObject ("Mission0", typeof(Mission));
			m.transform.parent = l.transform;

			var n1 = new GameObject ("OnStartMission", typeof(MissionNode));
			n1.transform.parent = m.transform;
			n1.GetComponent<MissionNode> ().type = MissionNode.MissionNodeType.Start;

			var n2 = new GameObject ("EndMission", typeof(MissionNode));
			n2.transform.parent = m.transform;
			n2.GetComponent<MissionNode> ().type = MissionNode.MissionNodeType.End;
			n2.transform.position = Vector3.right;
		}
		if (transform.Find ("Functions") == null) {
			var funcs = new GameObject ("Functions", typeof(Functions));
			funcs.transform.parent = transform;
		}

	}
	void Awake () {
		P = this;
		if (GameClass.current.loadFromOtherScene) {
			mission = GameClass.current.mission;
			level = GameClass.current.level;
		}


		// Deactivating everything first lets Levels.LoadLevel find its target inactive, which it
		// needs before it will start that level.
		var missions = gameObject.GetComponentsInChildren<Mission>(true);
		for(var i = 0; i < missions.Length; i ++){
			missions [i].gameObject.SetActive(false);
		}
		var levels = gameObject.GetComponentsInChildren<Level>(true);
		for(var i = 0; i < levels.Length; i ++){
			levels [i].gameObject.SetActive(false);
		}
	}
	void Start(){
		LoadMission (level, mission);
	}
	static void LoadMission(int level, int mission){
		// Goes through the lazily found instance and not through the P that Awake sets.
		var levels = instance.transform.GetComponentInChildren<Levels>(true);
		if (levels != null) {
			levels.LoadLevel (level, mission);
		}

	}
	private static NodeSystem p;
	public static NodeSystem instance{
		get{
			// Searches the scene once and keeps the result until that object is destroyed.
			if (p == null)
				p = FindObjectOfType<NodeSystem> ();
			return p;
		}
	}

	void OnDrawGizmosSelected () {
		transform.position = new Vector3 (0, 0, 0);
		transform.rotation = Quaternion.identity;
		transform.localScale = new Vector3 (1, 1, 1);
	}
}
