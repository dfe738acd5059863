/*
 * Pushes the player's score to three leaderboards and checks connectivity when the scene starts.
 * Awake stores the instance in a static field. When GameClass.current says a level just finished,
 * Start sends the scores, folds the level's results into saved progress, and then refreshes the
 * main menu. Each board (all-time, monthly and weekly) has a synced flag and a sending flag: a
 * request goes out only when both are false, sending is set before the call and cleared in the
 * callback, and synced stays true after a success so later calls skip that board.
 */
using UnityEngine;
using System.Collections;
using System;

public class SyncLeaderBoard : MonoBehaviour
{

    public static SyncLeaderBoard instanc = null;
    public static bool HaveInternet;

    public bool all_sync;
    public bool week_sync;
    public bool mount_sync;


    public bool all_sending;
    public bool week_sending;
    public bool mount_sending;

    void Awake()
    {
        instanc = this;
    }

    void Start()
    {
        if (GameClass.current.inLevel)
        {
            // Sync_Leader_Board reads xp, kill and headShot from GameClass.current, so it runs
            // while those still hold the finished level's numbers.
            instanc.Sync_Leader_Board();
            // The finished level's results are handed on once: XP, the ammo left, the task gains
            // and the level's best kill count.
            GameClass.current.inLevel = false;
            SaveData.Current_Xp += GameClass.current.xp;
            foreach (var w in GameClass.current.WeaponList)
                w.CurrentBullet = w.CurrenBulletInGame;
            Task_Data.P.OnGain(Task_Data.type_tasks.kill, GameClass.current.kill);
            Task_Data.P.OnGain(Task_Data.type_tasks.Headshot, GameClass.current.headShot);
            // The per-level best score is the highest kill count; an equal or lower count leaves
            // it unchanged.
            if (GameClass.current.kill > SaveData.BestScore(GameClass.current.level))
                SaveData.SetBestScore(GameClass.current.level, GameClass.current.kill);
            MainMenu.Instance.Read_Data();
        }

        // The callback runs after the check; with no connection it hides the wait panel and shows
        // a message.
        StartCoroutine(_CheckInternet(
            (bool status) =>
            {
                HaveInternet = status;
                if (!HaveInternet)
                {
                    MenuManager.instance.Wait.SetActive(false);
                    Message.Instance.Show_Message(3,2,1,2);
                }
            }));
    }

    /// <summary>
    /// After the yield, result is called with true or false according to res.
    /// </summary>
    public static IEnumerator _CheckInternet(Action<bool> result)
    {
        var res = ConnectionTest.Check();
        yield return res;

        if (res)
        {
            result(true);
        }
        else
        {
            result(false);
        }
    }

    /// <summary>
    /// A failed send shows a message, leaves synced false and clears sending, so the next call
    /// retries that board. All three requests carry the same key and values and differ only in
    /// board type.
    /// </summary>
    public void Sync_Leader_Board()
    {
        if (!all_sync && !all_sending)
        {
            all_sending = true;
            AMGAPI.SetScore(SaveData.Key_score, GameClass.current.xp, GameClass.current.kill, GameClass.current.headShot, AMGAPI.LeaderboardType.AllTime, AMGAPI.ScoreMode.Highest, x =>
            {
                if (x.status == AMGAPI.ResultStatus.Success)
                {
                    Debug.Log("all Save shhod to server server");
                    all_sync = true;
                }
                else
                {
                    all_sync = false;
                    Message.Instance.Show_Message(4,3,1,3);
                }
                all_sending = false;
            });
        }
        if (!mount_sync && !mount_sending)
        {
            mount_sending = true;
            AMGAPI.SetScore(SaveData.Key_score, GameClass.current.xp, GameClass.current.kill, GameClass.current.headShot, AMGAPI.LeaderboardType.Monthly, AMGAPI.ScoreMode.Highest, x =>
            {
                if (x.status == AMGAPI.ResultStatus.Success)
                {
                    Debug.Log("all Save shhod to server server");
                    mount_sync = true;
                }
                else
                {
                    mount_sync = false;
                    Message.Instance.Show_Message(4,3,1,3);
                }
                mount_sending = false;
            });
        }
        if (!week_sync && !week_sending)
        {
            week_sending = true;
            AMGAPI.SetScore(SaveData.Key_score, GameClass.current.xp, GameClass.current.kill, GameClass.current.headShot, AMGAPI.LeaderboardType.Weekly, AMGAPI.ScoreMode.Highest, x =>
            {
                if (x.status == AMGAPI.ResultStatus.Success)
                {
                    Debug.Log("all Save shhod to server server");
                    week_sync = true;
                }
                else
                {
                    week_sync = false;
                    Message.Instance.Show_Message(4,3,1,3);
                }
                week_sending = false;
            });
        }
    }
}
