/*
 * Stores and fetches game replay records in a Firebase Realtime Database under the "replays" node,
 * turning each child's raw JSON into a ReplayData object with JsonUtility. Start must run first:
 * it sets the editor database URL and caches the root reference that AddReplay writes through,
 * while the readers go through FirebaseDatabase.DefaultInstance directly. Each reader runs
 * asynchronously and continues on the Unity main thread. On success it stores the result in
 * cachedReplays and hands the same list to the caller's callback; on failure the callback gets
 * null. The filtered GetReplays overload runs one server-side query and checks the remaining
 * criteria on the client.
 */
using Firebase.Unity.Editor;
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Database;
using Firebase.Extensions;
using System;

/// <summary>
/// One replay record; its public field names are the JSON keys JsonUtility reads and writes, and
/// they match the key constants DatabaseManager uses in queries and filters.
/// </summary>
public class ReplayData
{
    public string user_id;
    public string replay_id;
    public string replay_data;
    public string date;
    public int level;
    public bool level_achieved;
    public bool level_failed;
    public string gameMode;

    /// <summary>
    /// Leaves every field at its default value: null strings, level 0 and both flags false.
    /// </summary>
    public ReplayData() { }

    public ReplayData(string userId, string replayId, string replayData, int level, bool levelAchieved, string date, string gameMode = "three_lives")
    {
        this.user_id = userId;
        this.replay_id = replayId;
        this.replay_data = replayData;
        this.level = level;
        this.level_achieved = levelAchieved;
        // level_failed is stored as the negation of level_achieved, so a record built by this
        // constructor never has both flags true or both false.
        this.level_failed = !levelAchieved;
        this.date = date;
        this.gameMode = gameMode;
    }
}

public class DatabaseManager : MonoBehaviour
{
	/// <summary>
	/// Child key names for OrderByChild queries and filter lookups; each equals the matching
	/// ReplayData field name, so queries and JsonUtility agree on the stored keys.
	/// </summary>
	private static readonly string REPLAY_ID = "replay_id";
	private static readonly string USER_ID = "user_id";
	private static readonly string REPLAY_DATA = "replay_data";
	private static readonly string LEVEL = "level";
	private static readonly string LEVEL_ACHIEVED = "level_achieved";
	private static readonly string LEVEL_FAILED = "level_failed";
	private static readonly string DATE = "date";
	private static readonly string GAME_MODE = "gameMode";

	/// <summary>
	/// Set in Start; while it is null, AddReplay returns without writing.
	/// </summary>
	private DatabaseReference databaseReference = null;

    /// <summary>
    /// Holds the list from the most recent successful load and is null until one finishes; a failed
    /// load leaves it unchanged.
    /// </summary>
    private List<ReplayData> cachedReplays;
    public List<ReplayData> CachedReplays { get { return cachedReplays; } }

    // Start is called before the first frame update
    private void Start()
    {
        // Points the default app at the database URL for editor runs, then caches the root
        // reference that AddReplay uses.
        FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance, "https://game-replays.example/");
        databaseReference = FirebaseDatabase.DefaultInstance.RootReference;
    }


    /// <summary>
    /// Matches the callback signature the loaders take: it joins the replay ids, each preceded by
    /// ", ", logs them and returns true, so ids a and b log ", a, b".
    /// </summary>
    private bool testfunction(List<ReplayData> result)
    {
        string output = string.Empty;
        foreach(ReplayData data in result)
        {
			output = output + ", " + data.replay_id;
        }

        Debug.Log(output);
        return true;
    }

    /// <summary>
    /// Writes json as the whole value at path/id, replacing anything already there; the outcome is
    /// only logged, so callers get no success or failure signal.
    /// </summary>
    public void AddReplay(string path, string id, string json)
    {
        if (databaseReference == null)
            return;

        var replayReference = databaseReference.Child(path).Child(id);
        if (replayReference == null)
            return;

        // The continuation uses ContinueWith rather than ContinueWithOnMainThread, so it may run
        // off the Unity main thread; it does nothing but log.
        replayReference.SetRawJsonValueAsync(json).ContinueWith(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                Debug.Log(task.Exception);
            }
            else
            {
                Debug.Log("Databse entry completed.");
            }
        });
    }

    /// <summary>
    /// Fetches the first limit children of "replays" in the database's default key order, with no
    /// filtering, and passes every one to the callback.
    /// </summary>
    public void GetReplays(System.Func<List<ReplayData>, bool> callbackFunction, int limit = 50)
    {
        FirebaseDatabase.DefaultInstance
          .GetReference("replays")
          .LimitToFirst(limit)
          .GetValueAsync().ContinueWithOnMainThread(task =>
          {
              if (task.IsFaulted || task.IsCanceled)
              {
                  Debug.Log(task.Exception);
                  // On failure the callback receives null and cachedReplays keeps its previous
                  // list.
                  callbackFunction(null);
              }
              else
              {
                  Debug.Log("Database Entry Retrieved");
                  List<ReplayData> resultData = new List<ReplayData>();

                  foreach(DataSnapshot snapshot in task.Result.Children)
                  {
                      ReplayData data = JsonUtility.FromJson<ReplayData>(snapshot.GetRawJsonValue());
                      resultData.Add(data);
                  }

                  // The callback runs on the Unity main thread, so it can call Unity APIs.
                  cachedReplays = resultData;
                  callbackFunction(resultData);
              }
          });
    }

    /*
     *  Requests replays from the provided user id list
     */
    public void LoadFromUserId(System.Func<List<ReplayData>, bool> callbackFunction, string[] list)
    {
        // Sanity Checks
        if (list.Length == 0)
            return;

        // One equality query per accepted user id, each returning a snapshot whose children are
        // that user's replays. A user id listed twice is queried twice, so its replays appear
        // twice. An empty list returns before this point without ever calling the callback.
        List<Task<DataSnapshot>> tasks = new List<Task<DataSnapshot>>();
        for(int i = 0; i < list.Length; ++i)
        {
            // Skips empty ids and ids containing a newline, comma, carriage return or backslash.
            // If every id is skipped, WhenAll over the empty list completes at once and the
            // callback gets an empty list.
            if (list[i] == string.Empty || list[i].Contains("\n") || list[i].Contains(",") || list[i].Contains("\r") || list[i].Contains("\\"))
                continue;

            tasks.Add(FirebaseDatabase.DefaultInstance.GetReference("replays")
                               .OrderByChild(USER_ID)
                               .EqualTo(list[i])
                               .GetValueAsync());
        }

        // WhenAll waits for every query; if any of them fails, the callback gets null.
        Task.WhenAll(tasks).ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                Debug.Log(task.Exception);
                callbackFunction(null);
                return;
            }
            List<ReplayData> resultData = new List<ReplayData>();

            // task.Result holds one snapshot per query, in the order the tasks were added.
            foreach (DataSnapshot dataList in task.Result)
            {
                foreach(DataSnapshot snapshot in dataList.Children)
                {
                    ReplayData replay = JsonUtility.FromJson<ReplayData>(snapshot.GetRawJsonValue());
                    // Entries that deserialize to null are dropped instead of being added.
                    if(replay != null)
                    {
                        resultData.Add(replay);
                    }
                }
            }

            cachedReplays = resultData; 
            callbackFunction(resultData);
        });
    }

	/*
	 *  Requests replays from the provided replay id list
	 */
	public void LoadFromReplayId(System.Func<List<ReplayData>, bool> callbackFunction, string[] list)
	{
		// Sanity Checks
		if (list.Length == 0)
			return;

		// Reads the child whose key is the replay id directly, rather than querying on the
		// replay_id field, so each snapshot is a single replay, not a set of matches. The same id
		// skipping and empty-list early return as LoadFromUserId apply.
		List<Task<DataSnapshot>> tasks = new List<Task<DataSnapshot>>();
		for (int i = 0; i < list.Length; ++i)
		{
			if (list[i] == string.Empty || list[i].Contains("\n") || list[i].Contains(",") || list[i].Contains("\r") || list[i].Contains("\\"))
				continue;

			tasks.Add(FirebaseDatabase.DefaultInstance.GetReference("replays")
							   .Child(list[i])
							   .GetValueAsync());
		}

		// One failed read fails the whole WhenAll, so the callback gets null and none of the reads
		// that succeeded.
		Task.WhenAll(tasks).ContinueWithOnMainThread(task =>
		{
			if (task.IsFaulted || task.IsCanceled)
			{
				Debug.Log(task.Exception);
				callbackFunction(null);
				return;
			}
			List<ReplayData> resultData = new List<ReplayData>();

			foreach (DataSnapshot dataList in task.Result)
			{
				// The snapshot itself is the replay, so its raw JSON is read without walking
				// Children.
				ReplayData replay = JsonUtility.FromJson<ReplayData>(dataList.GetRawJsonValue());
				if (replay != null)
				{
					resultData.Add(replay);
				}
			}

			cachedReplays = resultData;
			callbackFunction(resultData);
		});
	}

	/// <summary>
	/// Runs one server-side query on the first usable key, in the priority order replay_id,
	/// user_id, gameMode, level, date, level_achieved, level_failed. It then checks the rest of
	/// filter and the postFilter lists against each returned replay. limit caps the server query
	/// before client-side filtering, so fewer than limit replays can come back.
	/// </summary>
	public void GetReplays(System.Func<List<ReplayData>, bool> callbackFunction, Dictionary<string, object> filter, Dictionary<string, string> postFilter = null, int limit = 50)
    {
        Task<DataSnapshot> getTask;

		// This code is required because many of the keys return with a default value and will attempt to match the task all of the time without returning any results
        // We therefore have to specifically choose a query task from only a few options
		if (filter.ContainsKey(REPLAY_ID) && filter[REPLAY_ID].GetType() == typeof(string))
		{
			string key = (string)filter[REPLAY_ID];
			// Removing the key changes the caller's dictionary, and it keeps the criterion the
			// server already matched out of the client-side checks below.
			filter.Remove(REPLAY_ID);
			getTask = FirebaseDatabase.DefaultInstance.GetReference("replays")
					   .OrderByChild(REPLAY_ID)
					   .EqualTo(key)
					   .LimitToFirst(limit)
					   .GetValueAsync();
		}
		else if (filter.ContainsKey(USER_ID) && filter[USER_ID].GetType() == typeof(string))
		{
			string key = (string)filter[USER_ID];
			filter.Remove(USER_ID);
			getTask = FirebaseDatabase.DefaultInstance.GetReference("replays")
					   .OrderByChild(USER_ID)
					   .EqualTo(key)
					   .LimitToFirst(limit)
					   .GetValueAsync();
		}
		else if (filter.ContainsKey(GAME_MODE) && filter[GAME_MODE].GetType() == typeof(string))
		{
			string key = (string)filter[GAME_MODE];
			filter.Remove(GAME_MODE);
			getTask = FirebaseDatabase.DefaultInstance.GetReference("replays")
					   .OrderByChild(GAME_MODE)
					   .EqualTo(key)
					   .LimitToFirst(limit)
					   .GetValueAsync();
		}
		else if (filter.ContainsKey(LEVEL) && filter[LEVEL].GetType() == typeof(int))
		{
			// A key counts only when its value has exactly the expected runtime type: a level
			// stored as the long 3L fails the typeof(int) test and falls through to the later
			// keys.
			int key = (int)filter[LEVEL];
			filter.Remove(LEVEL);
			getTask = FirebaseDatabase.DefaultInstance.GetReference("replays")
					   .OrderByChild(LEVEL)
					   .EqualTo(key)
					   .LimitToFirst(limit)
					   .GetValueAsync();
		}
		else if (filter.ContainsKey(DATE) && filter[DATE].GetType() == typeof(string))
		{
			string key = (string)filter[DATE];
			filter.Remove(DATE);
			getTask = FirebaseDatabase.DefaultInstance.GetReference("replays")
					   .OrderByChild(DATE)
					   .EqualTo(key)
					   .LimitToFirst(limit)
					   .GetValueAsync();
		}
        else if(filter.ContainsKey(LEVEL_ACHIEVED) && filter[LEVEL_ACHIEVED].GetType() == typeof(bool))
        {
			bool key = (bool)filter[LEVEL_ACHIEVED];
			filter.Remove(LEVEL_ACHIEVED);
			getTask = FirebaseDatabase.DefaultInstance.GetReference("replays")
					   .OrderByChild(LEVEL_ACHIEVED)
					   .EqualTo(key)
					   .LimitToFirst(limit)
					   .GetValueAsync();
        }
        else if(filter.ContainsKey(LEVEL_FAILED) && filter[LEVEL_FAILED].GetType() == typeof(bool))
        {
			bool key = (bool)filter[LEVEL_FAILED];
			filter.Remove(LEVEL_FAILED);
			getTask = FirebaseDatabase.DefaultInstance.GetReference("replays")
					   .OrderByChild(LEVEL_FAILED)
					   .EqualTo(key)
					   .LimitToFirst(limit)
					   .GetValueAsync();
        }
		else
		{
			// With no usable key, the query takes the first limit replays and every filter entry
			// is checked on the client.
			getTask = FirebaseDatabase.DefaultInstance.GetReference("replays")
					   .LimitToFirst(limit)
					   .GetValueAsync();
		}

		getTask.ContinueWithOnMainThread(task =>
		  {
			  if (task.IsFaulted || task.IsCanceled)
			  {
                  Debug.Log(task.Exception);
                  callbackFunction(null);
			  }
			  else
			  {
                  // Leftover Filter Code
                  List<KeyValuePair<string, List<string>>> postFilterList = new List<KeyValuePair<string, List<string>>>();

                  if(postFilter != null)
                  {
                      // Convert dictionary into something more useful for the incoming structure
                      foreach(KeyValuePair<string, string> kvp in postFilter)
                      {
                          switch(kvp.Key)
                          {
                              case "user_id":
                                // Each postFilter value is a comma-separated list of accepted
                                // values, so "3,5" under "level" becomes ["3", "5"]; keys without
                                // a case here are dropped.
                                postFilterList.Add(new KeyValuePair<string, List<string>>(USER_ID, new List<string>(kvp.Value.Split(','))));
                                break;
                              case "replay_id":
                                postFilterList.Add(new KeyValuePair<string, List<string>>(REPLAY_ID, new List<string>(kvp.Value.Split(','))));
                                break;
                              case "level":
                                postFilterList.Add(new KeyValuePair<string, List<string>>(LEVEL, new List<string>(kvp.Value.Split(','))));
                                break;
                              case "level_achieved":
                                postFilterList.Add(new KeyValuePair<string, List<string>>(LEVEL_ACHIEVED, new List<string>(kvp.Value.Split(','))));
                                break;
                              case "level_failed":
                                postFilterList.Add(new KeyValuePair<string, List<string>>(LEVEL_FAILED, new List<string>(kvp.Value.Split(','))));
                                break;
                              case "date":
                                postFilterList.Add(new KeyValuePair<string, List<string>>(DATE, new List<string>(kvp.Value.Split(','))));
                                break;
                              case "gameMode":
                                postFilterList.Add(new KeyValuePair<string, List<string>>(GAME_MODE, new List<string>(kvp.Value.Split(','))));
                                break;
                          }
                      }
                  }


                  // Compile list based on snapshot
                  List<ReplayData> resultData = new List<ReplayData>();

				  foreach (DataSnapshot snapshot in task.Result.Children)
				  {
                      ReplayData data = JsonUtility.FromJson<ReplayData>(snapshot.GetRawJsonValue());

                      // cont starts true, so a replay with no remaining filter or postFilter
                      // entries is kept.
                      bool cont = true;
                      // Systematically go through the remaining filter keys
                      foreach (KeyValuePair<string, object> kvp in filter)
                      {
                          // Each remaining filter entry must equal the replay's field, and the
                          // loop stops at the first mismatch; a key with no case here rejects
                          // every replay.
                          switch (kvp.Key)
                          {
                              case "user_id":
                                  cont = (string)kvp.Value == data.user_id;
                                  break;
                              case "level":
                                  // The is test makes a non-int level value reject the replay
                                  // instead of throwing on the cast.
                                  cont = kvp.Value is int && (int)kvp.Value == data.level;
                                  break;
                              case "level_achieved":
                                  cont = (bool)kvp.Value == data.level_achieved;
                                  break;
                              case "level_failed":
                                  cont = (bool)kvp.Value == data.level_failed;
                                  break;
                              case "date":
                                  cont = (string)kvp.Value == data.date;
                                  break;
                              case "gameMode":
                                  cont = (string)kvp.Value == data.gameMode;
                                  break;
                              default:
                                  cont = false;
                                  break;
                          }

                          // Early breakout on failure
                          if (!cont)
                              break;
                      }

                      if (cont)
                      {
                          // Additional user filters come here to reduce the calls to the database
                          foreach (KeyValuePair<string, List<string>> kvp in postFilterList)
                          {
                              // Values are matched as text: level 5 is found in ["3", "5"], and
                              // bools compare as "True" or "False", so a postFilter value of
                              // "true" never matches.
                              switch (kvp.Key)
                              {
                                  case "user_id":
                                      cont = kvp.Value.Contains(data.user_id);
                                      break;
                                  case "replay_id":
                                      cont = kvp.Value.Contains(data.replay_id);
                                      break;
                                  case "level":
                                      cont = kvp.Value.Contains(data.level.ToString());
                                      break;
                                  case "level_achieved":
                                      cont = kvp.Value.Contains(data.level_achieved.ToString());
                                      break;
                                  case "level_failed":
                                      cont = kvp.Value.Contains(data.level_failed.ToString());
                                      break;
                                  case "date":
                                      cont = kvp.Value.Contains(data.date.ToString());
                                      break;
                                  case "gameMode":
                                      cont = kvp.Value.Contains(data.gameMode.ToString());
                                      break;
                              }

                              // Early breakout on failure
                              if (!cont)
                                  break;
                          }
                      }

                      if (!cont)
                          continue;

                      resultData.Add(data);
				  }

				  // The cache is set before the callback runs, so the callback can already read
				  // CachedReplays.
				  cachedReplays = resultData;
				  callbackFunction(resultData);
              }
		  });
    }
}
