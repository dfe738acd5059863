/*
 * Defines tasks grouped by the game event they count; each group's progress and step index are
 * stored through AMGAPI under keys built from its name and id. Start builds a map from each event
 * type to the OnGain of every group of that type, so Task_Data.P.OnGain adds a count to all
 * matching groups, and an event with no group is ignored. A group's current task is the item at
 * its stored index, or null once the index passes the end of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Task_Data : MonoBehaviour
{
    [Serializable]
    public class Task_Item
    {
        public string TextTask;

        public int _countTask;

        public int _countRewardGold;
    }

    public enum type_tasks
    {
        kill,
        Headshot,
        Dead,
        Chest,
        Video,
        Wave,
        BEquipment1,
        BEquipment2,
        BEquipment3,
        BEquipment4,
        BWeapon1,
        BWeapon2,
        BWeapon3,
        BWeapon4,
        UEquipment1,
        UEquipment2,
        UEquipment3,
        UEquipment4,
        UWeapon1,
        UWeapon2,
        UWeapon3,
        UWeapon4,
    }

    [Serializable]
    public class Task_Group
    {
        public string name;
        public string id;
        public type_tasks type;
        public List<Task_Item> taskitems;


        /// <summary>
        /// Complete when stored progress reaches the target: for example, target 10 with progress
        /// 12 is complete. It is false once no task remains.
        /// </summary>
        public bool IsCompelete
        {
            get
            {
                if (this.currentTask != null && this.currentTask._countTask <= this.Valuetask)
                {
                    return true;
                }
                return false;
            }
        }

        public int Valuetask
        {
            get
            {
                return AMGAPI.GetInt("Valuetask_" + name + "_" + id, 0);
            }
            set
            {
                AMGAPI.SetInt("Valuetask_" + name + "_" + id, value);
            }
        }

        /// <summary>
        /// Progress beyond the target carries over: progress 12 on target 10 leaves 2 toward the
        /// next task.
        /// </summary>
        public void GetReward()
        {
            if (this.currentTask == null) return;
            this.Valuetask -= this.currentTask._countTask;
            this.Index++;
        }

        public int Index
        {
            get
            {
                return AMGAPI.GetInt("index_" + name + "_" + id, 0);
            }
            set
            {
                AMGAPI.SetInt("index_" + name + "_" + id, value);
            }
        }

        public Task_Data.Task_Item currentTask
        {
            get
            {
                if (this.taskitems.Count > this.Index)
                {
                    return this.taskitems[this.Index];
                }
                return null;
            }
            set
            {
                // Matches by reference, and leaves Index unchanged when the item is not in the
                // list.
                for (int i = 0; i < taskitems.Count; i++)
                {
                    if (taskitems[i] == value)
                    {
                        Index = i;
                        break;
                    }
                }
            }
        }

        public void OnGain(int i)
        {
            this.Valuetask += i;
        }

    }



    public static Task_Data P;

    public Task_Data.Task_Group[] taskGroup;

    private Dictionary<Task_Data.type_tasks, List<Action<int>>> _gainHandlers = new Dictionary<Task_Data.type_tasks, List<Action<int>>>();

    private void Awake()
    {
        P = this ; 
    }

    /// <summary>
    /// OnGain calls made before Start has filled the map find no key and are dropped.
    /// </summary>
    void Start()
    {
        foreach (Task_Group g in taskGroup)
        {
            if (!this._gainHandlers.ContainsKey(g.type))
            {
                this._gainHandlers.Add(g.type, new List<Action<int>>());
            }
            this._gainHandlers[g.type].Add(new Action<int>(g.OnGain));
        }

    }

    public void OnGain(type_tasks type, int num)
    {
        if (this._gainHandlers.ContainsKey(type))
        {
            foreach (Action<int> a in this._gainHandlers[type])
            {
                a(num);
            }
        }
    }

}
