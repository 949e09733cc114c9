using System;
using UnityEngine;

/// <summary>
/// Every Level of the game, as children (grouped under LevelPacks) of this object, which is kept
/// across scenes. Only the level in play is active, so the level scene finds its objects. Knows
/// the level in play, the next level to play and the last level started; starts levels in the
/// level scene and keeps progress in PlayerPrefs, read back in Start.
/// </summary>
public class Levels : MonoBehaviour
{
    private static string lastLevelKey = "lastLevel";
    private static string lastPlayedKey = "lastPlayed";

    public string levelScene = "Assets/Scenes/Level.unity";

    public Level[] AllLevels { get; private set; } = new Level[0];
    public Level InGameLevel { get; private set; }
    public Level LastLevel { get; private set; }
    public LevelPack OpenedLevelPack { get; set; }
    public bool Loaded { get; private set; }
    public bool OneDaySincePlay { get; private set; }

    /// <summary>
    /// True from the start of the program until the first level start has been checked for ads.
    /// </summary>
    public bool NewSession { get; set; } = true;

    /// <summary>
    /// The first level not yet completed; null once every level is done.
    /// </summary>
    public Level CurrentLevel
    {
        get
        {
            foreach (Level l in AllLevels)
            {
                if (!l.IsComplete) return l;
            }
            return null;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        AllLevels = GetComponentsInChildren<Level>(true);
        for (int i = 0; i < AllLevels.Length; i++)
        {
            AllLevels[i].number = i + 1;
            AllLevels[i].Load();
            AllLevels[i].gameObject.SetActive(false);
        }
        Load();
    }

    private void Load()
    {
        // The first level is always open.
        if (!AllLevels[0].IsUnlocked)
        {
            AllLevels[0].Unlock();
        }

        LastLevel = Array.Find(AllLevels, l => l.name == PlayerPrefs.GetString(lastLevelKey));

        string played = PlayerPrefs.GetString(lastPlayedKey);
        OneDaySincePlay = played.Length > 0 && DateTime.UtcNow - new DateTime(long.Parse(played)) >= TimeSpan.FromDays(1);

        Level highest = ReturnHighestLevel();
        OpenedLevelPack = highest != null ? highest.GetComponentInParent<LevelPack>() : null;
        Loaded = true;
    }

    /// <summary>
    /// The unlocked level with the highest number, or null when there are no levels.
    /// </summary>
    public Level ReturnHighestLevel()
    {
        Level highest = null;
        foreach (Level l in AllLevels)
        {
            if (l.IsUnlocked) highest = l;
        }
        return highest;
    }

    /// <summary>
    /// Makes the level the one in play and loads the level scene: a retry reloads it at once, a
    /// fresh start fades to it when a transition exists. The level object is switched off and on,
    /// so its components start afresh.
    /// </summary>
    public void OnStartLevel(Level level, bool retry)
    {
        SetInGame(null);
        SetInGame(level);
        LastLevel = level;
        PlayerPrefs.SetString(lastLevelKey, level.name);
        PlayerPrefs.SetString(lastPlayedKey, DateTime.UtcNow.Ticks.ToString());
        PlayerPrefs.Save();

        Stars stars = level.GetComponent<Stars>();
        if (stars != null) stars.OnLevelStart();
        FirstTime firstTime = level.GetFirstTime();
        if (firstTime != null) firstTime.OnLevelStart();
        Hearts hearts = level.GetComponent<Hearts>();
        if (hearts != null) hearts.OnLevelStart();
        BeginInterstitial interstitial = level.GetComponent<BeginInterstitial>();
        if (interstitial != null) interstitial.OnLevelStart();

        UI_Transition transition = FindObjectOfType<UI_Transition>();
        if (retry || transition == null)
        {
            SceneLoading.Load(levelScene);
        }
        else
        {
            transition.FadeToLevel(levelScene);
        }
    }

    /// <summary>
    /// Records the win: best stars, first-time bonus on a first try, completion, and unlocks the
    /// next level. Safe to call again (after a video upgrades the stars).
    /// </summary>
    public void OnInGameLevelComplete()
    {
        Level level = InGameLevel;
        Stars stars = level.GetComponent<Stars>();
        if (stars != null) stars.Record();
        FirstTime firstTime = level.GetFirstTime();
        if (firstTime != null && firstTime.IsPlayerFirstTime) firstTime.FirstTimeComplete(true);
        Hearts hearts = level.GetComponent<Hearts>();
        if (hearts != null) hearts.OnLevelComplete();
        level.Complete();

        Level next = Next(level);
        if (next != null) next.Unlock();
    }

    /// <summary>
    /// Starts the level after the one in play; after the last level it goes back to the menu.
    /// </summary>
    public void StartNextLevel()
    {
        Level next = Next(InGameLevel);
        if (next != null)
        {
            OnStartLevel(next, false);
            return;
        }

        OnQuit();
        FindObjectOfType<Game>().OnQuit();
    }

    public void OnQuit()
    {
        SetInGame(null);
    }

    private void SetInGame(Level level)
    {
        if (InGameLevel != null) InGameLevel.gameObject.SetActive(false);
        InGameLevel = level;
        if (level != null) level.gameObject.SetActive(true);
    }

    /// <summary>
    /// Counts a try of the level in play that ended without a win.
    /// </summary>
    public void RecordAttempt()
    {
        Count("attempts");
    }

    /// <summary>
    /// A fail ended in a retry; with firstTryLost the level's first try is over.
    /// </summary>
    public void FailRetry(bool firstTryLost)
    {
        RecordAttempt();
        Fail("failRetry", firstTryLost);
    }

    /// <summary>
    /// A fail ended by the countdown running out or by going back.
    /// </summary>
    public void FailTimeout(bool firstTryLost)
    {
        Fail("failTimeout", firstTryLost);
    }

    private void Fail(string kind, bool firstTryLost)
    {
        Count(kind);
        if (!firstTryLost) return;
        FirstTime firstTime = InGameLevel.GetFirstTime();
        if (firstTime != null) firstTime.FirstTimeComplete(false);
        InGameLevel.Save();
    }

    private void Count(string kind)
    {
        string key = InGameLevel.name + "_" + kind;
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
        PlayerPrefs.Save();
    }

    private Level Next(Level level)
    {
        int i = Array.IndexOf(AllLevels, level) + 1;
        return i < AllLevels.Length ? AllLevels[i] : null;
    }

    /// <summary>
    /// Reads the progress back after PlayerPrefs were wiped: a fresh start, no level in play.
    /// </summary>
    public void Clear()
    {
        SetInGame(null);
        Start();
    }
}
