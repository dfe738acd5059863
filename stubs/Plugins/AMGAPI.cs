// Stand-in for the game's backend AMGAPI (plain, no network): player values, nickname, server time and leaderboards,
// kept in AMGAPI.json in the folder named by UNITY_PREFS_DIR (else a temp folder). Callbacks are immediate.
// AMGAPI.FailAll makes every server call (nickname, scores, leaderboards) answer failure.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// Every read and write goes through Data, which reloads the JSON whenever the folder or the file's
/// last write time differs from what it last saw; Save records the new write time, so the class's
/// own writes cause no reload. SetScore keeps one entry per player on each key-and-period board,
/// and replaces it only with a higher score or once it dates from before the period start (the last
/// Saturday for Weekly, the 1st for Monthly).
/// </summary>
public static class AMGAPI
{
    // Test setting: every server call answers ResultStatus.Failed.
    public static bool FailAll;

    public enum ResultStatus { Success, Failed }
    public enum LeaderboardType { AllTime, Monthly, Weekly }
    public enum ScoreMode { Highest }

    public class Status
    {
        public ResultStatus status;
    }

    public class LeaderboardRow
    {
        public int rank;
        public string nickname;
        public int score;
        public int meta1;
        public int meta2;
        public bool isOwner;
    }

    public class Leaderboard
    {
        public Status status;
        public List<LeaderboardRow> rows = new List<LeaderboardRow>();
    }

    // The server's data. Entries of other players may be present in the file (e.g. written by a test).
    class Store
    {
        public string playerId = Guid.NewGuid().ToString("N");
        public string nickname = "";
        public Dictionary<string, object> values = new Dictionary<string, object>();
        public Dictionary<string, List<Entry>> boards = new Dictionary<string, List<Entry>>();
    }

    class Entry
    {
        public string playerId;
        public string nickname;
        public int score;
        public int meta1;
        public int meta2;
        public DateTime time;
    }

    static Store store;
    static string storePath;
    static DateTime storeWrite;

    public static DateTime serverTime { get { return DateTime.Now; } }

    public static string nickname { get { return Data.nickname; } }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return Data.values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue;
    }

    public static void SetInt(string key, int value) { Put(key, value); }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        return Data.values.TryGetValue(key, out object v) ? Convert.ToBoolean(v) : defaultValue;
    }

    public static void SetBool(string key, bool value) { Put(key, value); }

    public static string GetString(string key, string defaultValue = "")
    {
        return Data.values.TryGetValue(key, out object v) ? Convert.ToString(v) : defaultValue;
    }

    public static void SetString(string key, string value) { Put(key, value); }

    public static void SetNickname(string name, Action<Status> callback)
    {
        if (!FailAll)
        {
            Data.nickname = name ?? "";
            Save();
        }
        callback?.Invoke(Answer());
    }

    public static void SetScore(string key, int score, int meta1, int meta2, LeaderboardType type, ScoreMode mode, Action<Status> callback)
    {
        if (!FailAll)
        {
            string board = key + "|" + type;
            if (!Data.boards.TryGetValue(board, out List<Entry> entries))
                Data.boards[board] = entries = new List<Entry>();
            Entry mine = entries.Find(e => e.playerId == Data.playerId);
            if (mine != null && mine.time < PeriodStart(type))
            {
                entries.Remove(mine);
                mine = null;
            }
            if (mine == null || score > mine.score)
            {
                entries.Remove(mine);
                entries.Add(new Entry { playerId = Data.playerId, nickname = Data.nickname, score = score, meta1 = meta1, meta2 = meta2, time = serverTime });
            }
            Save();
        }
        callback?.Invoke(Answer());
    }

    // The top 10 of the period plus the player's own row, ranked by score (earlier first on ties).
    public static void GetLeaderboard(string key, LeaderboardType type, Action<Leaderboard> callback)
    {
        Leaderboard result = new Leaderboard { status = Answer() };
        if (!FailAll && Data.boards.TryGetValue(key + "|" + type, out List<Entry> entries))
        {
            DateTime start = PeriodStart(type);
            List<Entry> ranked = entries.Where(e => e.time >= start).OrderByDescending(e => e.score).ThenBy(e => e.time).ToList();
            for (int i = 0; i < ranked.Count; i++)
            {
                Entry e = ranked[i];
                bool owner = e.playerId == Data.playerId;
                if (i < 10 || owner)
                    result.rows.Add(new LeaderboardRow { rank = i + 1, nickname = owner ? Data.nickname : e.nickname ?? "", score = e.score, meta1 = e.meta1, meta2 = e.meta2, isOwner = owner });
            }
        }
        callback?.Invoke(result);
    }

    static Status Answer()
    {
        return new Status { status = FailAll ? ResultStatus.Failed : ResultStatus.Success };
    }

    static DateTime PeriodStart(LeaderboardType type)
    {
        DateTime now = serverTime;
        switch (type)
        {
            case LeaderboardType.Monthly: return new DateTime(now.Year, now.Month, 1);
            case LeaderboardType.Weekly: return now.Date.AddDays(-(((int)now.DayOfWeek + 1) % 7)); // weeks start on Saturday
            default: return DateTime.MinValue;
        }
    }

    static void Put(string key, object value)
    {
        Data.values[key] = value;
        Save();
    }

    // Re-read when the folder changes or the file is changed or removed from outside.
    static Store Data
    {
        get
        {
            string dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Path.GetTempPath(), "unity-prefs");
            string path = Path.Combine(dir, "AMGAPI.json");
            DateTime write = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            if (store == null || path != storePath || write != storeWrite)
            {
                store = write != DateTime.MinValue ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                storePath = path;
                storeWrite = write;
            }
            return store;
        }
    }

    static void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(storePath));
        File.WriteAllText(storePath, JsonConvert.SerializeObject(store, Formatting.Indented));
        storeWrite = File.GetLastWriteTimeUtc(storePath);
    }
}
