/*
 * Turns a remote JSON config into replay-upload settings: five on/off flags, a list of level names
 * and a list of star counts, all exposed through read-only properties. ProcessData fills
 * everything from one JSON object and then sets IsInitialised, so readers should check that flag
 * before relying on the values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

[CreateAssetMenu( menuName = "ColorTap Config/Replay Upload")]
public class ReplayUploadConfigObject : RemoteConfigObject
{
    // JSON keys
    private static string uploadReplaysKey = "uploadReplays";
    private static string uploadLevelFailKey = "uploadLevelFail";
    private static string uploadLevelCompleteKey = "uploadLevelComplete";
    private static string uploadLevelQuitKey = "uploadLevelQuit";
    private static string uploadLevelNumbersKey = "uploadLevelNumber";
    private static string uploadStarsAchievedKey = "uploadStarsAchieved";
    private static string uploadAllLevelsKey = "uploadAllLevels";

    // Variables
    bool uploadReplays;
    bool uploadLevelFails;
    bool uploadLevelComplete;
    bool uploadLevelQuit;
    bool uploadAllLevels;
    /// <summary>
    /// Level entries are stored as display names such as "Level 3", not as numbers.
    /// </summary>
    List<string> uploadLevelNumbers;
    List<int> uploadStarsAchieved;

    // Properties
    public bool UploadReplays {  get { return uploadReplays; } }
    public bool UploadLevelFails {  get { return uploadLevelFails; } }
    public bool UploadLevelComplete {  get { return uploadLevelComplete; } }
    public bool UploadLevelQuit {  get { return uploadLevelQuit; } }
    public bool UploadAllLevels {  get { return uploadAllLevels; } }
    public List<string> UploadLevelNumbers {  get { return uploadLevelNumbers; } }
    public List<int> UploadStarsAchieved {  get { return uploadStarsAchieved; } }

    // Reads in the JSON data
    public override void ProcessData(JSONObject jsonData)
    {
        // Base processing runs first, before this class reads its own keys.
        base.ProcessData(jsonData);

        uploadReplays = jsonData[uploadReplaysKey].AsBool;
        uploadLevelFails = jsonData[uploadLevelFailKey].AsBool;
        uploadLevelComplete = jsonData[uploadLevelCompleteKey].AsBool;
        uploadLevelQuit = jsonData[uploadLevelQuitKey].AsBool;
        uploadAllLevels = jsonData[uploadAllLevelsKey].AsBool;

        // Process level numbers
        try
        {
            // Both lists are rebuilt on every call, so processing again replaces their contents
            // rather than appending to them.
            uploadLevelNumbers = new List<string>();
            var list = (jsonData[uploadLevelNumbersKey] as JSONArray);
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    // Each array entry gets the prefix "Level ", so [3, 7] gives "Level 3" and
                    // "Level 7".
                    uploadLevelNumbers.Add("Level " + list[i]);
                }
            }

            // Process Stars
            uploadStarsAchieved = new List<int>();
            list = (jsonData[uploadStarsAchievedKey] as JSONArray);
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    uploadStarsAchieved.Add(list[i].AsInt);
                }
            }
        }
        catch (Exception e)
        {
            // An exception is only logged. Entries added so far stay in place, the star list may
            // keep its earlier value, and IsInitialised is still set below.
            Debug.Log("Error: " + e);
        }

        IsInitialised = true;
    }
}
