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

    public bool IsUnlocked { get; private set; }
    public bool IsComplete { get; private set; }

    public FirstTime GetFirstTime()
    {
        return GetComponent<FirstTime>();
    }

    public void Unlock()
    {
        IsUnlocked = true;
        Save();
    }

    public void Complete()
    {
        IsComplete = true;
        Save();
    }

    public void Load()
    {
        IsUnlocked = PlayerPrefs.GetInt(name + "_unlocked") == 1;
        IsComplete = PlayerPrefs.GetInt(name + "_complete") == 1;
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
        PlayerPrefs.SetInt(name + "_unlocked", IsUnlocked ? 1 : 0);
        PlayerPrefs.SetInt(name + "_complete", IsComplete ? 1 : 0);
        FirstTime firstTime = GetFirstTime();
        if (firstTime != null)
        {
            PlayerPrefs.SetInt(name + "_firstTime", firstTime.IsPlayerFirstTime ? 1 : 0);
            PlayerPrefs.SetInt(name + "_firstTimeBadge", firstTime.firstTimeBadge ? 1 : 0);
        }
        PlayerPrefs.Save();
    }
}
