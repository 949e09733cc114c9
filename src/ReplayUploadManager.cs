using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the level's replay events and, when the level is completed, failed or quit, uploads them
/// as a ReplayData under "replays", as the split test's replay upload config allows.
/// </summary>
public class ReplayUploadManager : MonoBehaviour
{
    private static string ConfigHandler = "replayUploadHandler";
    private static string userIdKey = "replayUserId";
    private static string replaysPath = "replays";

    /// <summary>
    /// The mode this scene plays: "three_lives", "one_life", "no_lives" or "no_fail".
    /// </summary>
    public string gameMode = "three_lives";

    private List<REPLAY_DATA> replayData = new List<REPLAY_DATA>();

    /// <summary>
    /// The id of the replay uploaded by the last ending; empty when that ending uploaded none.
    /// </summary>
    public string LastReplayId { get; private set; } = string.Empty;

    public void AddData(REPLAY_DATA data)
    {
        replayData.Add(data);
    }

    public void UploadLevelComplete()
    {
        Upload(true, config => config.UploadLevelComplete);
    }

    public void UploadLevelFail()
    {
        Upload(false, config => config.UploadLevelFails);
    }

    public void UploadLevelQuit()
    {
        Upload(false, config => config.UploadLevelQuit);
    }

    /// <summary>
    /// Uploads when replays, this kind of ending and the level are allowed: all levels or a listed
    /// level name, and, when stars are listed, the stars achieved this game. The recorded events
    /// are cleared either way.
    /// </summary>
    private void Upload(bool levelAchieved, Func<ReplayUploadConfigObject, bool> kindAllowed)
    {
        List<REPLAY_DATA> events = replayData;
        replayData = new List<REPLAY_DATA>();
        LastReplayId = string.Empty;

        SplitTestHandler split = FindObjectOfType<SplitTestHandler>();
        DatabaseManager database = FindObjectOfType<DatabaseManager>();
        Levels levels = FindObjectOfType<Levels>();
        if (split == null || database == null || levels == null || levels.InGameLevel == null)
        {
            return;
        }

        var config = split.GetConfigObject(ConfigHandler) as ReplayUploadConfigObject;
        if (config == null || !config.UploadReplays || !kindAllowed(config))
        {
            return;
        }

        Level level = levels.InGameLevel;
        if (!config.UploadAllLevels && !config.UploadLevelNumbers.Contains(level.name))
        {
            return;
        }

        Stars stars = level.GetComponent<Stars>();
        int starsAchieved = stars != null ? stars.AchievedThisGame : 0;
        if (config.UploadStarsAchieved.Count > 0 && !config.UploadStarsAchieved.Contains(starsAchieved))
        {
            return;
        }

        // Each event is one "EVENT,colour,time" line.
        var lines = new List<string>();
        foreach (REPLAY_DATA data in events)
        {
            lines.Add(data.ToString());
        }

        string replayId = Guid.NewGuid().ToString("N");
        var replay = new ReplayData(UserId(), replayId, string.Join("\n", lines), level.number, levelAchieved,
            DateTime.Now.ToString("dd/MM/yyyy"), gameMode);
        database.AddReplay(replaysPath, replayId, JsonUtility.ToJson(replay));
        LastReplayId = replayId;
    }

    /// <summary>
    /// This player's id, made on first use and kept in PlayerPrefs.
    /// </summary>
    private string UserId()
    {
        string userId = PlayerPrefs.GetString(userIdKey);
        if (userId.Length == 0)
        {
            userId = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(userIdKey, userId);
            PlayerPrefs.Save();
        }
        return userId;
    }
}
