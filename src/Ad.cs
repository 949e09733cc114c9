/*
 * Base component for ad placements that reports ad lifecycle events to an AnalyticsWrapper found
 * in the scene. Each of the four hooks (impression, success, failure, click) finds the wrapper on
 * first use, builds a fresh parameter dictionary through PrepareAnalyticData, and logs it under a
 * fixed event name. Subclasses change the AD_TYPE value by overriding GetAdType, and they can add
 * keys by overriding PrepareAnalyticData.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ad : MonoBehaviour
{
    public string placementKey;
    public string defaultPlacementName;
    /// <summary>
    /// Reported under the PLACEMENT key of every logged event.
    /// </summary>
    public string resolvedPlacement;

    /// <summary>
    /// Cached after the first successful scene search and looked up again on each hook call while
    /// still null.
    /// </summary>
    private AnalyticsWrapper analytics;

    protected virtual string GetAdType()
    {
        return "unknown";
    }

    public virtual void PrepareAnalyticData(ref Dictionary<string, object> parameters)
    {
        parameters["AD_TYPE"] = GetAdType();
        parameters["PLACEMENT"] = resolvedPlacement;
    }

    public virtual void OnWatch()
    {
        if (analytics == null)
        {
            // With no AnalyticsWrapper in the scene, the event is dropped without error, and the
            // next hook call searches again.
            analytics = FindObjectOfType<AnalyticsWrapper>();
            if (analytics == null)
            {
                return;
            }
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        PrepareAnalyticData(ref parameters);
        analytics.LogGenericEvent("EVENT_NAME_AD_IMPRESSION", parameters);
    }

    public virtual void OnWatchSuccess()
    {
        if (analytics == null)
        {
            analytics = FindObjectOfType<AnalyticsWrapper>();
            if (analytics == null)
            {
                return;
            }
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        PrepareAnalyticData(ref parameters);
        analytics.LogGenericEvent("AD_WATCH_SUCCESS", parameters);

    }

    public virtual void OnWatchFail()
    {
        if (analytics == null)
        {
            analytics = FindObjectOfType<AnalyticsWrapper>();
            if (analytics == null)
            {
                return;
            }
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        PrepareAnalyticData(ref parameters);
        analytics.LogGenericEvent("AD_WATCH_FAIL", parameters);
    }

    public virtual void OnClicked()
    {
        if (analytics == null)
        {
            analytics = FindObjectOfType<AnalyticsWrapper>();
            if (analytics == null)
            {
                return;
            }
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        PrepareAnalyticData(ref parameters);
        analytics.LogGenericEvent("EVENT_NAME_AD_CLICK", parameters);
    }
}
