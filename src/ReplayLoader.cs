using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Parses the selected replay into events, finds its level and grants replay coins.
/// </summary>
public class ReplayLoader : MonoBehaviour
{
    public ReplayData replayData;
    public Transform replayUI; //reference to the UI object containing all replay controls 
    public int replayCoins;
    public Currency currencyReference;

    private bool loaded;
    private static string replayPath;
    private TextAsset[] replays;
    private List<string> rawData = new List<string>();
    private List<REPLAY_DATA> assignedData = new List<REPLAY_DATA>();
    private REPLAY_EVENT eventType;
    private TotalCurrency totalCurrency;
    private Levels levels;
    private Level replayLevel;
    private string levelName;

    //for checking substrings in text file
    Regex namePattern = new Regex(@"Level\s\d+");

    public List<REPLAY_DATA> AssignedData
    {
        get { return assignedData; }
    }

    public Level ReplayLevel
    {
        get { return replayLevel; }
    }
    
    public string LevelName
    {
        get { return levelName; }
    }

    public bool Loaded
    {
        get { return loaded; }
    }

    public bool ReplaySet
    {
        get { return replayData != null; }
    }

    /// <summary>
    /// Sets the replay data and parses the data. Usually called when clicking the replay button.
    /// </summary>
    /// <param name="data"> Data from the selected item on the list of local replays. </param>
    public void SetReplay(ReplayData data)
    {
        // Clears earlier events so a new replay does not add onto the old ones.
        assignedData.Clear();
        loaded = false;
        replayData = data; //sets the replay data to the selected replay 
        if(replayData != null)
        {
            StartCoroutine(ParseReplay());
        }
    }

    /// <summary>
    /// Waits for the levels to load, then parses each line of the replay data and finds the replayed level.
    /// </summary>
    IEnumerator ParseReplay()
    {
        // Parsing waits one frame per try until Levels exists and reports that it has loaded.
        while (levels == null)
        {
            levels = FindObjectOfType<Levels>();
            yield return null;
        }

        while (!levels.Loaded)
        {
            yield return null;
        }

        //handle the raw data and assign contents to data types
        SplitRawData();
        GetLevel();
        GiveCoins();

        if (replayLevel != null && assignedData != null)
        {
            loaded = true;
        }
        else
        {
            // A level named in the replay but not found leaves Loaded false.
            Debug.Log("Replay failed to load.");
        }
    }

    private void SplitRawData()
    {
        rawData = SplitData(replayData.replay_data);
         
        // Each line is EVENT,colour,time; blank lines, such as after a trailing newline, are
        // skipped.
        foreach (string line in rawData)
        {
            if (line.Length > 0)
            {
                string[] data = line.Split(',');

                // An unrecognised first field keeps the previous line's event type.
                if (data[0] == "BREAK_EVENT") eventType = REPLAY_EVENT.BREAK_EVENT; //check if block or event and set event type
                if (data[0] == "REVIVE_EVENT") eventType = REPLAY_EVENT.REVIVE_EVENT;
                if (data[0] == "QUIT_EVENT") eventType = REPLAY_EVENT.QUIT_EVENT;

                REPLAY_DATA replayItem = new REPLAY_DATA
                {
                    EVENT = eventType,
                    COLOUR_PRESSED = data[1],
                    BREAK_TIME = float.Parse(data[2], CultureInfo.InvariantCulture)

                };
                assignedData.Add(replayItem);
            }
        }
    }

    private void GetLevel()
    {
        // Matches by object name, for example replay level 3 becomes "Level 3".
        levelName = "Level " + replayData.level;
        replayLevel = null;

        foreach (Level l in levels.AllLevels)
        {
            if (l.name == levelName)
            {
                replayLevel = l;
            }
        }
    }

    private List<string> SplitData(string file)
    {
        return new List<string>(file.Split('\n'));
    }

    private void ResolveCurrencies()
    {
        if (currencyReference == null)
        {
            return;
        }

        var totalCurrencies = FindObjectsOfType<TotalCurrency>();
        if (totalCurrencies != null)
        {
            foreach (var total in totalCurrencies)
            {
                if (total.currencyReference == currencyReference)
                {
                    totalCurrency = total;
                    break;
                }
            }
        }
    }

    private void GiveCoins()
    {
        ResolveCurrencies();
        // Gives nothing when ResolveCurrencies found no matching TotalCurrency.
        if (totalCurrency != null)
        {
            totalCurrency.Change(replayCoins, true, false, 0f);
        }
    }
}
