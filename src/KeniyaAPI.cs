/*
 * Reports play-session results to the configured Url: when the app goes to the background it posts
 * the kill count, level, session start and stop times, and the coin and best-score gains since a
 * recorded baseline. Start and each resume after a pause take that baseline from SaveData, while
 * Update keeps the stop time current, so each post covers the stretch since the last baseline.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class KeniyaAPI : MonoBehaviour
{
    public static KeniyaAPI instance;
    public string Url;

    string StartTime;
    string StopTime;

    bool IsGamePause;

    int StartTotalKill;
    int StartTotalShots;
    int StartHeadShots;
    int StartBodyShots;

    int StartCoin;


    /// <summary>
    /// Keeps one surviving instance across scene loads, and only in the Keniya publish mode; in any
    /// other mode the object removes itself.
    /// </summary>
    private void Awake()
    {
        if (SaveData.publish_mode == SaveData.Publish_Mode.Keniya)
        {
            IsGamePause = false;
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        StartTime = AMGAPI.serverTime.ToString();

        StartCoin = SaveData.Coin;
        StartTotalKill = SaveData.BestScore(SaveData.Level);
    }

    void Update()
    {
        // Refreshed every frame so that a post made on pause carries the latest server time as the
        // stop time.
        StopTime = AMGAPI.serverTime.ToString();
    }

    public void postInfo()
    {
        Debug.Log("Game data posted to KeniaAPI");
        WWWForm form = new WWWForm();
        form.AddField("points", GameClass.current.kill);
        form.AddField("level", SaveData.Level);
        form.AddField("startTime", StartTime);
        form.AddField("stopTime", StopTime);
        form.AddField("GameName", "Eviternal Struggle");
        // Sent as gains, not totals: with 500 coins at the baseline and 650 now, EarnCoin is 150.
        form.AddField("EarnCoin", SaveData.Coin - StartCoin);
        form.AddField("BestScore", SaveData.BestScore(SaveData.Level) - StartTotalKill);


        var w = UnityWebRequest.Post(Url, form);
        w.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
        w.SetRequestHeader("Accept", "application/json");
        w.SetRequestHeader("gameId", "com.examplestudio.infinitywar");
        w.SetRequestHeader("Authorization", "Bearer <jwt-user-token-read-from-sharedprefs-here>");
        // Disposed once done: disposing a request still under way would abort it.
        w.SendWebRequest().completed += op => w.Dispose();
    }

    public void OnApplicationPause(bool pause)
    {

        if (pause)
        {
            postInfo();
        }
        else if (IsGamePause)
        {
            // Only a resume that follows a recorded pause resets the baseline, so the next post
            // counts only the new stretch.
            StartTime = AMGAPI.serverTime.ToString();

            StartCoin = SaveData.Coin;
            StartTotalKill = SaveData.BestScore(SaveData.Level);
        }
        IsGamePause = pause;
    }
}
