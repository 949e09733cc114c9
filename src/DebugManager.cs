/*
 * Holds debug overrides as a fixed set of named slots, each storing an address string, plus a bar
 * toggle and an inspector list of device resolutions. Slots start empty, are filled through
 * AssignConfigAddress and are emptied again by ResetConfigs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable] 
public struct ResolutionValues
{
    public string deviceName;
    public float x;
    public float y;

    public ResolutionValues(string name, float _x, float _y)
    {
        deviceName = name;
        x = _x;
        y = _y;
    }
}

public class DebugManager : MonoBehaviour
{
    public ResolutionValues[] deviceResolutions;

    // Track Changes for Debug
    public static string levelScene = "levelScene";
    public static string uiScene = "uiScene";
    public static string basicGameScene = "basicGameScene";
    public static string tutorialScene = "tutorialScene";
    public static string smashPrefab = "smashPrefab";
    public static string impactPrefab = "impactPrefab";
    public static string debugResolution = "debugResolution";
    
    private bool blockBar;
    public bool BlockBar
    {
        set { blockBar = value; }
        get { return blockBar; }
    }

    private Dictionary<string, string> sceneConfigs;
    public Dictionary<string, string> SceneConfigs
    {
        get { return sceneConfigs; }
    }

    /// <summary>
    /// Sets the defaults: blockBar starts true and every slot exists with an empty value, so the
    /// set of slots is fixed from here on.
    /// </summary>
    public DebugManager()
    {
        blockBar = true;

        // Setup base dictionary with values
        sceneConfigs = new Dictionary<string, string>
        {
            { levelScene, string.Empty },
            { uiScene, string.Empty },
            { basicGameScene, string.Empty },
            { tutorialScene, string.Empty },
            { smashPrefab, string.Empty},
            { impactPrefab, string.Empty },
            { debugResolution, string.Empty }
        };
    }

    public void ResetConfigs()
    {
        // Copies the keys first so each value can be overwritten without changing the collection
        // being enumerated.
        List<string> keysList = new List<string>(sceneConfigs.Keys);
        foreach(string key in keysList)
        {
            sceneConfigs[key] = string.Empty;
        }
    }

    public void AssignConfigAddress(string key, string address)
    {
        // Unknown keys are ignored rather than added.
        if (sceneConfigs.ContainsKey(key))
        {
            sceneConfigs[key] = address;
        }

        // Special Case for Tutorial Scenes
        if(key == basicGameScene)
        {
            // Drops the last six characters, such as ".unity", and appends the tutorial suffix, so
            // "Scenes/Game.unity" becomes "Scenes/Game_FirstTimeTutorial.unity"; an address
            // shorter than six characters throws.
            sceneConfigs[tutorialScene] = sceneConfigs[key].Remove(sceneConfigs[key].Length - 6) + "_FirstTimeTutorial.unity";
        }
    }
}
