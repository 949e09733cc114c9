/*
 * Waits for the Firebase initialisation result, then fetches Remote Config values and hands each
 * registered RemoteConfigObject its matching versioned slice of JSON. Awake registers the
 * singleton and subscribes to FirebaseManager.OnInitialiseResult. A successful result sets
 * defaults and calls StartFetch, whose main-thread continuation FetchComplete activates fetched
 * values, runs SortData and raises OnCompleteSync. The m_isFetching flag keeps at most one fetch
 * running at a time.
 */
using Firebase.Extensions;
using Firebase.RemoteConfig;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class RemoteConfigManager : MonoBehaviour
{
    public delegate void CompleteSyncDelegate();
    public static event CompleteSyncDelegate OnCompleteSync;

    public static RemoteConfigManager Instance { get; private set; } = null;
    public bool HasFetchedValues { get; private set; }

    /// <summary>
    /// Minimum age in minutes before cached values are requested again; debug builds replace it
    /// with m_cacheTimeMinutesDebug once Firebase initialises.
    /// </summary>
    public int m_cacheTimeMinutes = 30;
    public int m_cacheTimeMinutesDebug = 1;

    public List<RemoteConfigObject> remoteConfigs = new List<RemoteConfigObject>();
    public Dictionary<string, RemoteConfigObject> dataBank = new Dictionary<string, RemoteConfigObject>();

    static string versionKey = "version";
    static string dataKey = "data";

    private FirebaseManager fbManager = null;
    private TimeSpan m_cacheTimeSpan;
    private string error = null;
    private bool m_isFetching = false;
    private bool m_startFetchOnInitialise = false;
    private bool m_fetchCompleted = false;

    private void Awake()
    {
        if (RemoteConfigManager.Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        RemoteConfigManager.Instance = this;

        HasFetchedValues = false;
        m_isFetching = false;
        m_startFetchOnInitialise = true;

        // StartFetch reads IsInitialised through this reference, so it must find a FirebaseManager
        // in the scene when this Awake runs.
        fbManager = FindObjectOfType<FirebaseManager>();
        FirebaseManager.OnInitialiseResult += OnFirebaseInitialised;
    }

    private void OnDestroy()
    {
        // The event is static, so removing the handler stops it from calling into this destroyed
        // instance.
        FirebaseManager.OnInitialiseResult -= OnFirebaseInitialised;
    }

    void OnFirebaseInitialised(bool isInitialised)
    {
        if (!isInitialised)
        {
            Debug.LogWarning("Unable to initialise Firebase. Remote Config will not work!");
            return;
        }

        if (Debug.isDebugBuild)
        {
            FirebaseRemoteConfig.Settings = new ConfigSettings() { IsDeveloperMode = true };
            m_cacheTimeMinutes = m_cacheTimeMinutesDebug;
        }

        FirebaseRemoteConfig.SetDefaults(DefaultConfig.Parameters);

        if (m_startFetchOnInitialise)
        {
            StartFetch();
        }
    }

    private void StartFetch()
    {
        if (!fbManager.IsInitialised)
        {
            m_startFetchOnInitialise = true;
            return;
        }

        if (m_isFetching)
        {
            return;
        }

        m_isFetching = true;
        // The TimeSpan is the cache expiry: with 30 minutes, values fetched less than 30 minutes
        // ago are reused instead of requested again.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(new TimeSpan(0, m_cacheTimeMinutes, 0));
        fetchTask.ContinueWithOnMainThread(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        m_isFetching = false;
        ConfigInfo info = FirebaseRemoteConfig.Info;

        switch (info.LastFetchStatus)
        {
            // A pending status returns before SortData and OnCompleteSync, so listeners get no
            // event for this completion.
            case LastFetchStatus.Pending:
                return;
            case LastFetchStatus.Success:
                FirebaseRemoteConfig.ActivateFetched();
                HasFetchedValues = true;
                Debug.LogFormat("Fetch Completed. {0}", info.FetchTime.ToString("dd/MM/yyyy hh:mm:ss tt zzz"));
                break;
            // A failed fetch still falls through to SortData and the event, so objects sync
            // against the defaults or previously activated values.
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        error = "Unknown fetch error";
                        break;
                    case FetchFailureReason.Invalid:
                        error = "Invalid fetch error";
                        break;
                    case FetchFailureReason.Throttled:
                        error = "Fetch throttled until " + info.ThrottledEndTime;
                        break;
                }
                Debug.Log("Error: " + error);
                break;
        }

        SortData();
        if (OnCompleteSync != null)
        {
            OnCompleteSync.Invoke();
        }
    }

    public void SortData()
    {
        foreach (RemoteConfigObject rcObject in remoteConfigs)
        {
            // Each parameter is expected to hold JSON such as
            // {"data":[{"version":1,"data":{...}},{"version":2,"data":{...}}]}; with
            // supportedVersion 2, the second entry's inner data object is passed to ProcessData.
            string jsonString = FirebaseRemoteConfig.GetValue(rcObject.parameter).StringValue;
            // An empty value skips parsing, but Sync is still called below for every object.
            if (jsonString.Length != 0)
            {
                JSONObject jsonBase = JSON.Parse(jsonString) as JSONObject;
                JSONArray dataList = jsonBase[dataKey] as JSONArray;
                foreach (JSONObject jsonDataObject in dataList)
                {
                    int version = jsonDataObject[versionKey].AsInt;
                    if (version == rcObject.supportedVersion)
                    {
                        rcObject.ProcessData(jsonDataObject[dataKey] as JSONObject);
                        // Only the first entry whose version matches is processed; later entries
                        // with the same version are ignored.
                        break;
                    }
                }
            }
            rcObject.Sync();
        }
    }

    public RemoteConfigObject GetConfigObject(string parameter)
    {
        foreach(RemoteConfigObject rcObject in remoteConfigs)
        {
            // Objects not yet initialised are passed over, so null comes back both for an unknown
            // parameter and for one whose object is not initialised.
            if(rcObject.IsInitialised && rcObject.parameter == parameter)
            {
                return rcObject;
            }
        }
        return null;
    }

    public string GetValueAsString(string key)
    {
        return FirebaseRemoteConfig.GetValue(key).StringValue;
    }

    public ConfigValue GetValue(string key)
    {
        return FirebaseRemoteConfig.GetValue(key);
    }
}
