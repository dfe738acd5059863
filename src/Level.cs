/*
 * Copies its serialized sky, ambient and fog values into Unity's global RenderSettings, and runs
 * its child missions in order of id. LoadMission activates the mission with the requested id and
 * starts it. When that mission ends, OnEndMission loads the next id, and a missing id means the
 * level is done.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class Level : MonoBehaviour {


	/// <summary>
	/// Groups the sky, ambient and fog values so they serialize as one block in the Inspector.
	/// </summary>
	[System.Serializable]
	public class RenderSettingsClass {
		// 1: Skybox setting
		public Light sun;
		public Material skybox;
		// 2: Node Ambient light
		public UnityEngine.Rendering.AmbientMode ambientMode;
		public Color ambientSkyColor = Color.white;
		public Color ambientEquatorColor = Color.white;
		public Color ambientGroundColor = Color.white;
		public float ambientIntensity;
		// 3: Fog setting
		public bool fog;
		public Color fogColor = Color.white;  
		public FogMode fogMode = FogMode.Exponential;
		public float fogDensity = 0.01f;
		public float fogStartDistance;
		public float fogEndDistance = 300f;
	}

	public bool firstLoadFlag;

	public int id = 1;
	public RenderSettingsClass renderSettings = new RenderSettingsClass ();
	void Reset () {
		transform.hideFlags = HideFlags.HideInInspector;
	}
	void OnEnable () {
	}

	/// <summary>
	/// Runs every frame, and through ExecuteInEditMode in the editor as well, so these fields
	/// overwrite any other change made to RenderSettings.
	/// </summary>
	void Update(){
		RenderSettings.sun = renderSettings.sun;
		RenderSettings.skybox = renderSettings.skybox;

		RenderSettings.ambientMode = renderSettings.ambientMode;
		RenderSettings.ambientIntensity = renderSettings.ambientIntensity;

		RenderSettings.fog = renderSettings.fog;
		RenderSettings.fogColor = renderSettings.fogColor;
		RenderSettings.fogMode = renderSettings.fogMode;
		RenderSettings.fogDensity = renderSettings.fogDensity;
		RenderSettings.fogStartDistance = renderSettings.fogStartDistance;
		RenderSettings.fogEndDistance = renderSettings.fogEndDistance;

		RenderSettings.ambientEquatorColor = renderSettings.ambientEquatorColor;
		RenderSettings.ambientGroundColor = renderSettings.ambientGroundColor;
		RenderSettings.ambientSkyColor = renderSettings.ambientSkyColor;
	}

	public void NextMission(){
	}

	public void LoadMission (int id) {
		// Includes inactive missions, because NodeSystem deactivates all of them on Awake.
		var missions = GetComponentsInChildren<Mission>(true);
		for(var i = 0; i < missions.Length; i++){
			if(missions[i].id ==  id){
				if(! missions[i].gameObject.activeInHierarchy){
					missions[i].gameObject.SetActive(true);
				}
				missions[i].StartMission (this);
				return;
			}
		}
		Debug.Log("Level is done.");
	}

	///
	/// on end mission
	/// 
	public void OnEndMission(Mission m){
		// For example, when mission 1 ends, mission 2 is loaded, and if no mission has id 2 the
		// level is logged as done.
		LoadMission (m.id + 1);
	}

	/// <summary>
	/// Pins the level object to the origin with no rotation or scaling whenever it is selected in
	/// the editor.
	/// </summary>
	void OnDrawGizmosSelected () {
		transform.position = new Vector3 (0, 0, 0);
		transform.rotation = Quaternion.identity;
		transform.localScale = new Vector3 (1, 1, 1);
	}
}
