/*
 * Produces one item every perSecounds seconds and keeps counting across sessions. Progress and the
 * item count live in PlayerPrefs under keys built from key, and Start credits the real time passed
 * since Close last ran. Update adds unscaled frame time, turns whole periods into items and saves
 * the remainder. PupItems hands out and clears the count, and ResetTimer clears both the count and
 * the progress.
 */
using System.Globalization;
using UnityEngine;

public class TimerGenerator : MonoBehaviour
{
    public string key;
    public int perSecounds = 60;

    /// <summary>
    /// DateTime.Now read at Start plus the unscaled seconds counted since then, so it advances even
    /// while Time.timeScale is 0.
    /// </summary>
    private System.DateTime now
        => serverTimer + System.TimeSpan.FromSeconds(timer);
    /// <summary>
    /// Reads PlayerPrefs on every get and saves on every set, so the stored count is always the one
    /// returned.
    /// </summary>
    private int generateItems
    {
        get
        {
            _generateItems = PlayerPrefs.GetInt($"TimerGenerator_{key}_items", 0);
            return _generateItems;
        }
        set
        {
            _generateItems = value;
            PlayerPrefs.SetInt($"TimerGenerator_{key}_items", value);
            PlayerPrefs.Save();
        }
    }

    private System.DateTime serverTimer;
    private System.DateTime startTimer;
    private System.DateTime closeTimer;

    private float timer;
    private float timerGen;

    private int    _generateItems;

    /// <summary>
    /// Clamped to the range 0 to perSecounds, e.g. to show progress toward the next item.
    /// </summary>
    public float ElapsedTimer()
    {
        return Mathf.Clamp(timerGen, 0, perSecounds);
    }
    public void ResetTimer()
    {
        timerGen = 0;
        generateItems = 0;
        PlayerPrefs.SetFloat($"TimerGenerator_{key}_timerGen", timerGen);
        PlayerPrefs.SetString($"TimerGenerator_{key}_startTimer", now.ToString("o"));
        PlayerPrefs.Save();
    }

    public int GetItemsCount()
    {
        return PlayerPrefs.GetInt($"TimerGenerator_{key}_items", 0);
    }

    public int PupItems()
    {
        var items = generateItems;
        generateItems = 0;
        return items;
    }

    public void Start()
    {
        _generateItems = this.generateItems;

        serverTimer = System.DateTime.Now;

        if (PlayerPrefs.HasKey($"TimerGenerator_{key}_startTimer"))
        {
            // Stored in the round-trip format, whatever the device culture; a value stored in the
            // culture's own format by an older version is read in the current culture.
            if (!System.DateTime.TryParseExact(PlayerPrefs.GetString($"TimerGenerator_{key}_startTimer"), "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out startTimer))
                startTimer = System.DateTime.Parse(PlayerPrefs.GetString($"TimerGenerator_{key}_startTimer"));
        }
        else
        {
            startTimer = serverTimer;
            PlayerPrefs.SetString($"TimerGenerator_{key}_startTimer", startTimer.ToString("o"));
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.HasKey($"TimerGenerator_{key}_closeTimer"))
        {
            if (!System.DateTime.TryParseExact(PlayerPrefs.GetString($"TimerGenerator_{key}_closeTimer"), "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out closeTimer))
                closeTimer = System.DateTime.Parse(PlayerPrefs.GetString($"TimerGenerator_{key}_closeTimer"));
        }
        else
        {
            closeTimer = serverTimer;
        }

        // Time spent closed is added to the saved progress; a negative gap, as after the device
        // clock moved back, counts as 0.
        timerGen = PlayerPrefs.GetFloat($"TimerGenerator_{key}_timerGen", 0) + Mathf.Max(0, (float)(serverTimer - closeTimer).TotalSeconds);
        
        // Runs once now so items owed from the closed time are counted before the first frame.
        Update();
    }

    private void Update()
    {
        timer        += Time.unscaledDeltaTime;
        timerGen     += Time.unscaledDeltaTime;

        if (timerGen >= perSecounds)
        {
            // With perSecounds 60 and timerGen 150, two items are added and 30 seconds carry over.
            this.generateItems += (int)(timerGen / perSecounds);
            timerGen = timerGen % perSecounds;
            PlayerPrefs.SetFloat($"TimerGenerator_{key}_timerGen", timerGen);
            PlayerPrefs.SetString($"TimerGenerator_{key}_startTimer", now.ToString("o"));
            PlayerPrefs.Save();
        }
    }

    private void OnDestroy()
    {
        Close();
    }

    private void OnApplicationQuit()
    {
        Close();
    }

    /// <summary>
    /// Both OnDestroy and OnApplicationQuit can run; the later call simply overwrites the saved
    /// values with a later time.
    /// </summary>
    private void Close()
    {
        closeTimer = now;
        PlayerPrefs.SetString($"TimerGenerator_{key}_closeTimer", closeTimer.ToString("o"));
        PlayerPrefs.SetFloat($"TimerGenerator_{key}_timerGen", timerGen);
        PlayerPrefs.Save();
    }
}
