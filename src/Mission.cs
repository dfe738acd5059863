/*
 * Starts a mission by calling its child MissionNode steps: Start nodes on every launch, and
 * LoadAndStart nodes only until the level's first-load flag is set; OnEnd reports to the parent
 * Level and deactivates the mission.
 */
using UnityEngine;


public class Mission : MonoBehaviour
{
    public int id = 1;

    public Level level { get; set; }

    public void StartMission(Level level)
    {
        // Passing true includes nodes on inactive children.
        MissionNode[] nodes = this.gameObject.GetComponentsInChildren<MissionNode>(true);

        int numNode = nodes.Length;

        bool startFlag = false;
        for (int i = 0; i < numNode; ++i)
        {
            // Setting the flag in this branch means only the first LoadAndStart node found ever
            // runs, even within this loop.
            if(!level.firstLoadFlag && nodes[i].type == MissionNode.MissionNodeType.LoadAndStart)
            {
                nodes[i].Call();
                startFlag = true;

                level.firstLoadFlag = true;
            }

            if(nodes[i].type == MissionNode.MissionNodeType.Start)
            {
                nodes[i].Call();
                startFlag = true;
            }
        }

        if (!startFlag)
        {
            Debug.LogError("Not found level.");
        }
    }

    void Reset()
    {
        // Unity runs Reset when the component is added or reset in the editor.
        this.transform.hideFlags = HideFlags.NotEditable;
    }

    public void OnEnd()
    {
        // Searches this object and its ancestors for the Level.
        GetComponentInParent<Level>().OnEndMission(this);

        this.gameObject.SetActive(false);
    }


}
