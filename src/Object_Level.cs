/*
 * Asset for one story level, made from the editor menu. It names the scene to load and which level
 * and mission inside that scene it is.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "New Level Story",menuName = "Sniper_Objects/New Level Story")]
public class Object_Level : ScriptableObject {

	//اطلاعات مراحل داستانی ما
	public string nameLevel;

	public int LevelNumber;

	public Sprite imageLevel;

	public string SceneName;

	public int levelInScene;

	public int missonInScene;
}
