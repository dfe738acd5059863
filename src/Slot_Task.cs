/*
 * A task row that renders one Task_Group: its step counter, the current task's translated text,
 * and either a progress bar with the reward or a claim panel once the group's stored progress
 * reaches the task's target. When the group has no current task left, the first two children and
 * both panels are hidden and the all-complete panel is shown. GetReward credits the reward coins,
 * lets the group subtract the target and advance its index, then calls Start again so the row
 * redraws for the next task.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Slot_Task : MonoBehaviour
{

    [Header("Text")]
    public Text txtTask;

    public Text txtProcess;

    public GameObject TaskProssesing;

    public GameObject TaskCompelete;

    public GameObject TaskAllCompelete;

    public Task_Data.Task_Group tg;

    private void Start() 
    {
        // Index is zero-based, so with Index 2 and five items the label reads "03 / 05".
        txtProcess.text = ((tg.Index + 1).ToString("00") + " / " + tg.taskitems.Count.ToString("00"));
        if(tg.currentTask != null)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).gameObject.SetActive(true);
            if (LanguageManager.Translate(tg.currentTask.TextTask) != null)
            {
                this.txtTask.text = LanguageManager.Translate(tg.currentTask.TextTask);
                txtTask.GetComponent<LanguageText>().key= tg.currentTask.TextTask;
            }

            if (tg.IsCompelete)
            {
                TaskProssesing.SetActive(false);
                TaskCompelete.SetActive(true);
                TaskCompelete.transform.GetChild(0).GetComponent<Text>().text = tg.currentTask._countRewardGold.ToString();
                TaskCompelete.transform.GetChild(1).GetComponent<Text>().text = LanguageManager.Translate("keyclaim");
            }
            else
            {
                TaskProssesing.SetActive(true);
                TaskCompelete.SetActive(false);
                TaskProssesing.transform.GetChild(0).GetComponent<Text>().text = tg.currentTask._countRewardGold.ToString();
                TaskProssesing.transform.GetChild(1).GetComponent<Slider>().maxValue = tg.currentTask._countTask;
                TaskProssesing.transform.GetChild(1).GetComponent<Slider>().value = tg.Valuetask;
                TaskProssesing.transform.GetChild(2).GetComponent<Text>().text = (tg.Valuetask + "  /  " + tg.currentTask._countTask);

            }
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
            TaskProssesing.SetActive(false);
            TaskCompelete.SetActive(false);
            TaskAllCompelete.SetActive(true);
        }
    }

    public void GetReward()
    {
        // The reward is read before tg.GetReward, because that call moves currentTask on to the
        // next item.
        SaveData.Coin += tg.currentTask._countRewardGold;
        Message.Instance.Show_Message(0,1,0,tg.currentTask._countRewardGold,1);
        tg.GetReward();
        Start();
    }
}
