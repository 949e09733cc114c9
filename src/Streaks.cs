using UnityEngine;

/// <summary>
/// Grades every break by the in-game time since the previous one (perfect, great, ok, slow; an
/// infinite time is a miss), keeps the streak of perfect and great breaks and the run's stats. The
/// best stats of each level are kept in PlayerPrefs and read back as PreviousStats.
/// </summary>
public class Streaks : MonoBehaviour
{
    public const float BLOCK_PERFECT_TIME = 0.4f;
    public const float BLOCK_GREAT_TIME = 0.8f;
    public const float BLOCK_OK_TIME = 1.5f;

    private static string statsKey = "stats_";

    /// <summary>
    /// Best results of earlier runs of a level.
    /// </summary>
    [System.Serializable]
    public class Stats
    {
        public int Score;
        public float TimeToClear;
        public int CoinsEarned;
        public int HighestCombo;
        public int BlocksPerMinute;
    }

    private float coins;
    private string levelName;

    public int PerfectBlocks { get; private set; }
    public int GreatBlocks { get; private set; }
    public int OkBlocks { get; private set; }
    public int SlowBlocks { get; private set; }
    public int MissedBlocks { get; private set; }
    public int CurrentStreak { get; private set; }
    public int HighestStreak { get; private set; }
    public int CoinsEarned { get { return Mathf.RoundToInt(coins); } }

    /// <summary>
    /// In-game seconds from the first break to the last.
    /// </summary>
    public float TimeToClear { get; private set; }

    private int Breaks { get { return PerfectBlocks + GreatBlocks + OkBlocks + SlowBlocks; } }

    public float AverageBreakTime { get { return Breaks > 0 ? TimeToClear / Breaks : 0f; } }

    public int BlocksPerMinute { get { return TimeToClear > 0f ? Mathf.RoundToInt(Breaks * 60f / TimeToClear) : 0; } }

    /// <summary>
    /// The best stats stored for this level before this run, or null when it has none.
    /// </summary>
    public Stats PreviousStats { get; private set; }

    void Start()
    {
        levelName = FindObjectOfType<Levels>().InGameLevel.name;
        string json = PlayerPrefs.GetString(statsKey + levelName);
        if (json.Length > 0)
        {
            PreviousStats = JsonUtility.FromJson<Stats>(json);
        }

        // The run's stats are stored once every objective of the level is complete, a frame later: the
        // last break completes them before it is counted.
        FindObjectOfType<Objectives>().AddListener(() => Invoke("SaveStats", 0f));
    }

    public void ResetScoringCounters()
    {
        PerfectBlocks = GreatBlocks = OkBlocks = SlowBlocks = MissedBlocks = 0;
        CurrentStreak = HighestStreak = 0;
        TimeToClear = coins = 0f;
    }

    /// <summary>
    /// One press judged against a block: time is the in-game time since the previous break
    /// (infinite for a miss), multiplier the block type's multiplier, paid in coins per broken block.
    /// </summary>
    public void OnBlockBreak(float time, string id, float multiplier)
    {
        if (float.IsPositiveInfinity(time))
        {
            MissedBlocks++;
            CurrentStreak = 0;
            return;
        }

        if (time <= BLOCK_PERFECT_TIME)
        {
            PerfectBlocks++;
            CurrentStreak++;
        }
        else if (time <= BLOCK_GREAT_TIME)
        {
            GreatBlocks++;
            CurrentStreak++;
        }
        else if (time <= BLOCK_OK_TIME)
        {
            OkBlocks++;
            CurrentStreak = 0;
        }
        else
        {
            SlowBlocks++;
            CurrentStreak = 0;
        }

        HighestStreak = Mathf.Max(HighestStreak, CurrentStreak);
        TimeToClear += time;
        coins += multiplier;
    }

    /// <summary>
    /// Merges this run into the level's stored best stats; PreviousStats keeps the values from
    /// before the run.
    /// </summary>
    private void SaveStats()
    {
        Stats old = PreviousStats ?? new Stats();
        Stats best = new Stats();
        BlocksBrokenScoring scoring = FindObjectOfType<BlocksBrokenScoring>();
        best.Score = scoring != null ? Mathf.Max(old.Score, scoring.CurrentScore) : old.Score;
        // Lower is better for the time; 0 means none stored.
        best.TimeToClear = (old.TimeToClear == 0f || (TimeToClear > 0f && TimeToClear < old.TimeToClear)) ? TimeToClear : old.TimeToClear;
        best.CoinsEarned = Mathf.Max(old.CoinsEarned, CoinsEarned);
        best.HighestCombo = Mathf.Max(old.HighestCombo, HighestStreak);
        best.BlocksPerMinute = Mathf.Max(old.BlocksPerMinute, BlocksPerMinute);

        PlayerPrefs.SetString(statsKey + levelName, JsonUtility.ToJson(best));
        PlayerPrefs.Save();
    }
}
