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

    private int perfectBlocks, greatBlocks, okBlocks, slowBlocks, missedBlocks;
    private int currentStreak, highestStreak;
    private float timeToClear, coins;
    private Stats previousStats;
    private string levelName;

    public int PerfectBlocks { get { return perfectBlocks; } }
    public int GreatBlocks { get { return greatBlocks; } }
    public int OkBlocks { get { return okBlocks; } }
    public int SlowBlocks { get { return slowBlocks; } }
    public int MissedBlocks { get { return missedBlocks; } }
    public int CurrentStreak { get { return currentStreak; } }
    public int HighestStreak { get { return highestStreak; } }
    public int CoinsEarned { get { return Mathf.RoundToInt(coins); } }

    /// <summary>
    /// In-game seconds from the first break to the last.
    /// </summary>
    public float TimeToClear { get { return timeToClear; } }

    private int Breaks { get { return perfectBlocks + greatBlocks + okBlocks + slowBlocks; } }

    public float AverageBreakTime { get { return Breaks > 0 ? timeToClear / Breaks : 0f; } }

    public int BlocksPerMinute { get { return timeToClear > 0f ? Mathf.RoundToInt(Breaks * 60f / timeToClear) : 0; } }

    /// <summary>
    /// The best stats stored for this level before this run, or null when it has none.
    /// </summary>
    public Stats PreviousStats { get { return previousStats; } }

    void Start()
    {
        Levels levels = FindObjectOfType<Levels>();
        if (levels != null && levels.InGameLevel != null)
        {
            levelName = levels.InGameLevel.name;
            string json = PlayerPrefs.GetString(statsKey + levelName);
            if (json.Length > 0)
            {
                previousStats = JsonUtility.FromJson<Stats>(json);
            }
        }

        // The run's stats are stored once every objective of the level is complete, a frame later: the
        // last break completes them before it is counted.
        Objectives objectives = FindObjectOfType<Objectives>();
        if (objectives != null)
        {
            objectives.AddListener(() => Invoke("SaveStats", 0f));
        }
    }

    public void ResetScoringCounters()
    {
        perfectBlocks = greatBlocks = okBlocks = slowBlocks = missedBlocks = 0;
        currentStreak = highestStreak = 0;
        timeToClear = coins = 0f;
    }

    /// <summary>
    /// One press judged against a block: time is the in-game time since the previous break
    /// (infinite for a miss), multiplier the block type's multiplier, paid in coins per broken block.
    /// </summary>
    public void OnBlockBreak(float time, string id, float multiplier)
    {
        if (float.IsPositiveInfinity(time))
        {
            missedBlocks++;
            currentStreak = 0;
            return;
        }

        if (time <= BLOCK_PERFECT_TIME)
        {
            perfectBlocks++;
            currentStreak++;
        }
        else if (time <= BLOCK_GREAT_TIME)
        {
            greatBlocks++;
            currentStreak++;
        }
        else if (time <= BLOCK_OK_TIME)
        {
            okBlocks++;
            currentStreak = 0;
        }
        else
        {
            slowBlocks++;
            currentStreak = 0;
        }

        highestStreak = Mathf.Max(highestStreak, currentStreak);
        timeToClear += time;
        coins += multiplier;
    }

    /// <summary>
    /// Merges this run into the level's stored best stats; PreviousStats keeps the values from
    /// before the run.
    /// </summary>
    private void SaveStats()
    {
        if (levelName == null)
        {
            return;
        }

        Stats old = previousStats != null ? previousStats : new Stats();
        Stats best = new Stats();
        BlocksBrokenScoring scoring = FindObjectOfType<BlocksBrokenScoring>();
        best.Score = scoring != null ? Mathf.Max(old.Score, scoring.CurrentScore) : old.Score;
        // Lower is better for the time; 0 means none stored.
        best.TimeToClear = (old.TimeToClear == 0f || (timeToClear > 0f && timeToClear < old.TimeToClear)) ? timeToClear : old.TimeToClear;
        best.CoinsEarned = Mathf.Max(old.CoinsEarned, CoinsEarned);
        best.HighestCombo = Mathf.Max(old.HighestCombo, highestStreak);
        best.BlocksPerMinute = Mathf.Max(old.BlocksPerMinute, BlocksPerMinute);

        PlayerPrefs.SetString(statsKey + levelName, JsonUtility.ToJson(best));
        PlayerPrefs.Save();
    }
}
