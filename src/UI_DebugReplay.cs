/*
 * An editor-only panel that queries stored replays through the scene's DatabaseManager and lists
 * them. Filters are prefab instances under filterContent. Search turns them into AND and OR
 * conditions with a row limit, while SearchCSV reads a list of user or replay ids from a file.
 * Each query returns through PopulateResultsField, which fills searchContent with header and
 * replay rows and switches to the results tab.
 */
using SFB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class UI_DebugReplay : MonoBehaviour
{
    public GameObject filter;
    public GameObject replayUI;
    public GameObject replayHeader;

    public GameObject filterTab;
    public GameObject resultsTab;
    public GameObject filterContent;
    public GameObject searchContent;

    public TMP_InputField limit;
    public TextMeshProUGUI consoleText;

    private DatabaseManager database;

    void Start()
    {
        // Outside the editor the whole object is destroyed, so none of the other methods run in
        // builds.
        if (!Application.isEditor)
        {
            Destroy(gameObject);
            return;
        }

        database = FindObjectOfType<DatabaseManager>();
        limit.text = "50";

        // Shows results already cached by the database, if there are any.
        if(database != null && database.CachedReplays != null && database.CachedReplays.Count > 0)
        {
            PopulateResultsField(database.CachedReplays);
        }
    }

    /// <summary>
    /// Any value other than "filter" or "results" leaves both tabs as they are.
    /// </summary>
    public void OpenTab(string tab)
    {
        if(tab == "filter")
        {
            filterTab.SetActive(true);
            resultsTab.SetActive(false);
        }
        else if(tab == "results")
        {
            filterTab.SetActive(false);
            resultsTab.SetActive(true);
        }
    }

    // FIELDS
    public void ClearFilters()
    {
        // GetComponentInChildren checks the object itself first, so this is filterContent's own
        // Transform. Iterating it visits its direct children.
        var filters = filterContent.transform.GetComponentInChildren<Transform>();

        foreach(Transform t in filters)
        {
            Destroy(t.gameObject);
        }

        limit.text = "50";
        consoleText.text = "Filters Cleared";
        return;
    }
    public void AddFilter()
    {
        // The filter prefab goes under filterContent, where Search and ClearFilters look for it.
        if(filter != null)
        {
            Instantiate(filter, filterContent.transform);
        }

        consoleText.text = "Filter Added";
        return;
    }

    // SEARCH
    public void Search()
    {
        // Old rows and headers are removed first, so results from successive searches do not pile
        // up.
        foreach (var option in searchContent.transform.GetComponentsInChildren<UI_DebugReplayOption>())
        {
            Destroy(option.gameObject);
        }
        foreach (var header in searchContent.transform.GetComponentsInChildren<UI_DebugReplayHeader>())
        {
            Destroy(header.gameObject);
        }

        if (database != null)
        {
            var andDictionary = new Dictionary<string, object>();
            var orDictionary = new Dictionary<string, string>();

            int limitInt = 50;
            int.TryParse(limit.text, out limitInt);
            // A failed parse sets limitInt to 0, so "abc", "" and "0" all give 50, while "20"
            // gives 20.
            limitInt = limitInt == 0 ? 50 : limitInt;

            var filters = filterContent.GetComponentsInChildren<UI_ReplayFilter>();

            if(filters.Length == 0)
            {
                // With no filters, the query is limited only by the row count.
                database.GetReplays(PopulateResultsField, limitInt);
            }
            else
            {
                try
                {
                    foreach (var filter in filters)
                    {
                        // OR values are cast to string; AND values keep their object type.
                        if (filter.OrFilter())
                        {
                            orDictionary.Add(filter.GetFilterType(), (string)filter.GetInputField());
                        }
                        else
                        {
                            andDictionary.Add(filter.GetFilterType(), filter.GetInputField());
                        }
                    }
                }
                catch (Exception e)
                {
                    // Two filters of the same type in one group make Add throw, and so does a
                    // non-string OR value. The message is shown and no query runs.
                    consoleText.text = e.ToString();
                    return;
                }

                // null is passed for the OR conditions when none were given.
                if (orDictionary.Count == 0)
                {
                    database.GetReplays(PopulateResultsField, andDictionary, null, limitInt);
                }
                else
                {
                    database.GetReplays(PopulateResultsField, andDictionary, orDictionary, limitInt);
                }
            }
        }
    }

    public void SearchCSV()
    {
        foreach (var option in searchContent.transform.GetComponentsInChildren<UI_DebugReplayOption>())
        {
            Destroy(option.gameObject);
        }
        foreach (var header in searchContent.transform.GetComponentsInChildren<UI_DebugReplayHeader>())
        {
            Destroy(header.gameObject);
        }

        var extensions = new[] { new ExtensionFilter("CSV Files", "csv") };

        // Only one file can be chosen; cancelling yields an empty array.
        var paths = StandaloneFileBrowser.OpenFilePanel("Open File", string.Empty, extensions, false);
        if (paths.Length == 0)
        {
            consoleText.text = "Error during file selection";
            return;
        }

        string text = File.ReadAllText(paths[0]);
        // Line breaks become commas so a one-column file and a comma row split the same way; for
        // example "user_id\r\na\r\nb" gives ["user_id","a","b"], whatever the machine's own line
        // endings.
        text = text.Replace("\r\n", ",").Replace('\r', ',').Replace('\n', ',');
        var values = text.Split(',');

        if(values.Length == 0 || database == null)
        {
            return;
        }

        // The first field names the kind of id and is then dropped. Any other first field runs no
        // query.
        if(values[0] == "user_id")
        {
            var userIds = new List<string>(values);
            userIds.RemoveAt(0);

            database.LoadFromUserId(PopulateResultsField, userIds.ToArray());
        }
        else if(values[0] == "replay_id")
        {
            var replayIds = new List<string>(values);
            replayIds.RemoveAt(0);

            database.LoadFromReplayId(PopulateResultsField, replayIds.ToArray());
        }
    }

    /// <summary>
    /// Callback for every query: sorts by user id, then level descending, and adds a header row
    /// whenever the user id changes. The list is sorted in place; null means the query failed.
    /// </summary>
    public bool PopulateResultsField(List<ReplayData> replays)
    {
        // Returns false without touching the UI when the row prefab is missing.
        if (replayUI == null)
        {
            return false;
        }
        if (replays == null)
        {
            consoleText.text = "Search failed";
            return false;
        }

        replays.Sort((x, y) => {
            
            // If two ids are equal, we want to order by the highest level first
            int userIdComare = x.user_id.CompareTo(y.user_id);
            // Levels compare in descending order. For user "a" with levels 2 and 5 and user "b"
            // with level 1, the order is a/5, a/2, b/1.
            if (userIdComare == 0)
            {
                return x.level.CompareTo(y.level)*-1;
            }
            return userIdComare;
        });

        string currentUserId = string.Empty;

        foreach (var replay in replays)
        {
            // A header is added whenever the user id differs from the previous row's, which gives
            // one header per user after the sort. In the example, headers go before a/5 and b/1.
            if (replay.user_id != currentUserId)
            {
                currentUserId = replay.user_id;
                var headerGO = Instantiate(replayHeader, searchContent.transform);
                var header = headerGO.GetComponent<UI_DebugReplayHeader>();
                header.Setup(replay.user_id);
            }

            var go = Instantiate(replayUI, searchContent.transform);
            var option = go.GetComponent<UI_DebugReplayOption>();
            // replayData must be set before Setup, because Setup reads it.
            option.replayData = replay;
            option.Setup();
        }

        filterTab.SetActive(false);
        resultsTab.SetActive(true);

        consoleText.text = "Search Completed";
        return true;
    }
}
