using UnityEngine;

/// <summary>
/// The stars of a level: this game's award follows the score ratio of the level's
/// BlocksBrokenScoring against the star ratios (or is full after a video); the best award is saved
/// under the level's name.
/// </summary>
public class Stars : MonoBehaviour
{
    public const int maxStars = 3;

    public float star1Ratio = 0.5f;
    public float star2Ratio = 0.75f;
    public float star3Ratio = 0.9f;

    private int highestAwarded;
    private bool awardedByVideo;

    public int HighestAwarded { get { return highestAwarded; } }

    /// <summary>
    /// Score over maximum score of the level's scoring; 0 when it has none.
    /// </summary>
    public float Ratio
    {
        get
        {
            BlocksBrokenScoring scoring = GetComponent<Level>().blocksBrokenScoring;
            return scoring != null ? (float)scoring.CurrentScore / scoring.MaximumScore : 0f;
        }
    }

    public int AchievedThisGame
    {
        get
        {
            if (awardedByVideo) return maxStars;
            float r = Ratio;
            return r >= star3Ratio ? maxStars : r >= star2Ratio ? 2 : r >= star1Ratio ? 1 : 0;
        }
    }

    /// <summary>
    /// Every block of the level scored: the maximum score was reached.
    /// </summary>
    public bool SuperAchieved
    {
        get { return Ratio >= 1f; }
    }

    public void OnLevelStart()
    {
        awardedByVideo = false;
    }

    public void OnAwardedByVideo()
    {
        awardedByVideo = true;
        Record();
    }

    /// <summary>
    /// Keeps this game's award as the best one when it beats it.
    /// </summary>
    public void Record()
    {
        if (AchievedThisGame <= highestAwarded) return;
        highestAwarded = AchievedThisGame;
        PlayerPrefs.SetInt(name + "_stars", highestAwarded);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        highestAwarded = PlayerPrefs.GetInt(name + "_stars");
    }
}
