/*
 * Runs a mission step by type: End tells the enclosing Mission, LevelDone fades in and ends the
 * game after two seconds, and LoadScene loads a scene and records level and mission in
 * GameClass.current. Every type then ends the step. A static list of nodes lets OnStartMission
 * trigger the Start nodes of a given mission.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[AddComponentMenu("NodeSystem/MissionNode")]
public class MissionNode : NodeBase {
    public enum MissionNodeType { Start=1,End=2,LoadScene=3 ,LoadAndStart = 4,LevelDone = 5}
    public MissionNodeType type;
    public int level;
    public int mission;
    public string scene = string.Empty;

    public override void Process() {
        StartCoroutine(_Process());
    }

    IEnumerator _Process() {
        switch (type) {
            case MissionNodeType.End:
                GetComponentInParent<Mission>().OnEnd();
                break;
            case MissionNodeType.LevelDone:
                HUD_FadeSystem.P.FadeIn();
                yield return new WaitForSeconds(2f);
                GameClass.EndGame(true);
                break;
            case MissionNodeType.LoadScene:
                LevelLoader.Load(scene);
                GameClass.current.loadFromOtherScene = true;
                GameClass.current.level = level;
                GameClass.current.mission = mission;
                break;
        }
        EndProcess(false);
    }

    /// <summary>
    /// Each node adds itself in Awake and removes itself in OnDestroy.
    /// </summary>
    public static List<MissionNode> missions = new List<MissionNode>();

    private void Awake() {
        missions.Add(this);
    }

    private void OnDestroy() {
        missions.Remove(this);
    }

    public static void OnStartMission(int level,int mission) {
        foreach(var i in missions) {
            if(i.type == MissionNodeType.Start && i.transform.parent) {
                // The Mission is searched from the parent upwards, so a Start node may sit deeper
                // than directly under it; level 2, mission 3 calls only Start nodes whose Mission
                // has id 3 and level id 2.
                Mission m = GetMission(i.transform.parent);
                if(m.id == mission && m.level.id == level) {
                    i.Call(null);
                }
                
            }
        }
    }

    static Mission GetMission(Transform t) {
        for(;t != null; t = t.parent) {
            var m = t.GetComponent<Mission>();
            if(m != null) {
                return m;
            }
        }
        return null;
    }
}
