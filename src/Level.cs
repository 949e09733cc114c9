using UnityEngine;

/// <summary>
/// One level, a child of Levels. Its Stars, Hearts, FirstTime, scoring and block waves sit on the
/// same object, which Levels keeps active only while the level is in play. Progress is saved in
/// PlayerPrefs under the level's name.
/// </summary>
public class Level : MonoBehaviour
{
    /// <summary>
    /// One-based position among all levels, set by Levels when it loads.
    /// </summary>
    public int number;
    /// <summary>
    /// The level's score of blocks broken, which its stars follow; none for a wave-by-wave level.
    /// </summary>
    public BlocksBrokenScoring blocksBrokenScoring;
    public bool rateGame;

    private bool unlocked;
    private bool complete;

    public bool IsUnlocked { get { return unlocked; } }
    public bool IsComplete { get { return complete; } }

    public FirstTime GetFirstTime()
    {
        return GetComponent<FirstTime>();
    }

    public void Unlock()
    {
        unlocked = true;
        Save();
    }

    public void Complete()
    {
        complete = true;
        Save();
    }

    public void Load()
    {
        unlocked = PlayerPrefs.GetInt(name + "_unlocked") == 1;
        complete = PlayerPrefs.GetInt(name + "_complete") == 1;
        FirstTime firstTime = GetFirstTime();
        if (firstTime != null)
        {
            firstTime.IsPlayerFirstTime = PlayerPrefs.GetInt(name + "_firstTime", 1) == 1;
            firstTime.firstTimeBadge = PlayerPrefs.GetInt(name + "_firstTimeBadge") == 1;
        }
        Stars stars = GetComponent<Stars>();
        if (stars != null) stars.Load();
    }

    public void Save()
    {
        PlayerPrefs.SetInt(name + "_unlocked", unlocked ? 1 : 0);
        PlayerPrefs.SetInt(name + "_complete", complete ? 1 : 0);
        FirstTime firstTime = GetFirstTime();
        if (firstTime != null)
        {
            PlayerPrefs.SetInt(name + "_firstTime", firstTime.IsPlayerFirstTime ? 1 : 0);
            PlayerPrefs.SetInt(name + "_firstTimeBadge", firstTime.firstTimeBadge ? 1 : 0);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Back to a level never played, in memory only.
    /// </summary>
    public void Clear()
    {
        unlocked = false;
        complete = false;
        FirstTime firstTime = GetFirstTime();
        if (firstTime != null)
        {
            firstTime.IsPlayerFirstTime = true;
            firstTime.firstTimeBadge = false;
        }
        Stars stars = GetComponent<Stars>();
        if (stars != null) stars.Clear();
    }
}
