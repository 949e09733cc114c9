/*
 * Turns game outcomes into named events whose parameters are string-keyed dictionaries, then keeps
 * each event in events and writes it to the Unity console. The three level-end methods get their
 * common keys from LevelResult, add their own keys, and pass the dictionary to LogGenericEvent,
 * the one place that records and logs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records every analytics event with its parameters in events, and logs it.
/// </summary>
public class AnalyticsWrapper : MonoBehaviour
{
    public class AnalyticsEvent
    {
        public string name;
        public Dictionary<string, object> parameters;
    }

    public List<AnalyticsEvent> events = new List<AnalyticsEvent>();

    public void LogGenericEvent(string eventName, Dictionary<string, object> parameters)
    {
        // The caller's dictionary is stored by reference, not copied, so later changes to it show
        // in the record. A null parameters is recorded first and then throws when the loop below
        // enumerates it.
        events.Add(new AnalyticsEvent { name = eventName, parameters = parameters });

        var text = new List<string>();
        foreach (var pair in parameters)
        {
            // A null value prints as nothing after the equals sign, e.g. REPLAY_ID=, and floats
            // are formatted in the current culture.
            text.Add(pair.Key + "=" + pair.Value);
        }
        // Example: OnFullStarsOffer("L1", 3, 2) logs Analytics: ON_FULL_STARS_OFFER
        // {LEVEL_NAME=L1, STARS=3, HEARTS=2}, with the pairs in the dictionary's enumeration
        // order.
        Debug.Log("Analytics: " + eventName + " {" + string.Join(", ", text) + "}");
    }

    public void OnFullStarsOffer(string levelName, int stars, int hearts)
    {
        var parameters = new Dictionary<string, object>();
        parameters["LEVEL_NAME"] = levelName;
        parameters["STARS"] = stars;
        parameters["HEARTS"] = hearts;
        LogGenericEvent("ON_FULL_STARS_OFFER", parameters);
    }

    public void OnLevelComplete(string levelName, int stars, int hearts, BlocksBrokenScoring scoring, bool superAchieved,
        int perfect, int great, int ok, int slow, int highestStreak, float averageBreakTime, int blockCount, string replayId)
    {
        var parameters = LevelResult(levelName, stars, hearts, scoring, superAchieved, perfect, great, ok, slow, highestStreak, averageBreakTime, blockCount);
        parameters["REPLAY_ID"] = replayId;
        LogGenericEvent("ON_LEVEL_COMPLETE", parameters);
    }

    public void OnNoLives(string levelName, string failCondition, int stars, float timeLeft, int hearts, BlocksBrokenScoring scoring, bool superAchieved,
        int perfect, int great, int ok, int slow, int highestStreak, float averageBreakTime, int blockCount)
    {
        var parameters = LevelResult(levelName, stars, hearts, scoring, superAchieved, perfect, great, ok, slow, highestStreak, averageBreakTime, blockCount);
        // Unlike the other two level-end events, this one adds no REPLAY_ID.
        parameters["FAIL_CONDITION"] = failCondition;
        parameters["TIME_LEFT"] = timeLeft;
        LogGenericEvent("ON_NO_LIVES", parameters);
    }

    public void OnLevelFail(string levelName, string failCondition, string waveName, int waveNumber, int stars, float timeLeft, int hearts,
        BlocksBrokenScoring scoring, bool superAchieved, int perfect, int great, int ok, int slow, int highestStreak, float averageBreakTime,
        int blockCount, string replayId)
    {
        var parameters = LevelResult(levelName, stars, hearts, scoring, superAchieved, perfect, great, ok, slow, highestStreak, averageBreakTime, blockCount);
        // LevelResult sets none of these keys; a clashing key would silently overwrite the shared
        // value.
        parameters["FAIL_CONDITION"] = failCondition;
        parameters["WAVE_NAME"] = waveName;
        parameters["WAVE_NUMBER"] = waveNumber;
        parameters["TIME_LEFT"] = timeLeft;
        parameters["REPLAY_ID"] = replayId;
        LogGenericEvent("ON_LEVEL_FAIL", parameters);
    }

    /// <summary>
    /// The parameters shared by the level end events; SCORE is -1 for a level without scoring.
    /// </summary>
    private Dictionary<string, object> LevelResult(string levelName, int stars, int hearts, BlocksBrokenScoring scoring, bool superAchieved,
        int perfect, int great, int ok, int slow, int highestStreak, float averageBreakTime, int blockCount)
    {
        var parameters = new Dictionary<string, object>();
        parameters["LEVEL_NAME"] = levelName;
        parameters["STARS"] = stars;
        parameters["HEARTS"] = hearts;
        // The object cast gives both branches one type, so SCORE holds the boxed CurrentScore, or
        // the int -1 when scoring is null.
        parameters["SCORE"] = scoring != null ? (object)scoring.CurrentScore : -1;
        parameters["SUPER"] = superAchieved;
        parameters["PERFECT"] = perfect;
        parameters["GREAT"] = great;
        parameters["OK"] = ok;
        parameters["SLOW"] = slow;
        parameters["HIGHEST_STREAK"] = highestStreak;
        parameters["AVERAGE_BREAK_TIME"] = averageBreakTime;
        parameters["BLOCKS"] = blockCount;
        return parameters;
    }
}
