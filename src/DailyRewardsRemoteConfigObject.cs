using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class DailyRewardsRemoteConfigObject : RemoteConfigObject
{
    // JSON keys
    private static string rewardsKey = "rewards";
    private static string dayKey = "day";
    private static string itemKey = "item";

    /// <summary>
    /// Day number to the reward prefab, in payload order. Items are Resources paths, e.g.
    /// "Rewards/100 Coins".
    /// </summary>
    public Dictionary<int, GameObject> dailyRewards = new Dictionary<int, GameObject>();

    // Reads in the JSON data
    public override void ProcessData(JSONObject jsonData)
    {
        base.ProcessData(jsonData);

        dailyRewards = new Dictionary<int, GameObject>();
        JSONArray rewards = jsonData[rewardsKey] as JSONArray;
        if (rewards != null)
        {
            foreach (JSONObject reward in rewards)
            {
                // A path with no prefab behind it gives a null item, which the reward UI leaves
                // unbound.
                dailyRewards[reward[dayKey].AsInt] = Resources.Load<GameObject>(reward[itemKey]);
            }
        }

        IsInitialised = true;
    }
}
