/*
 * Shows the daily-rewards panel once the split test has resolved. Setup reads the reward list and
 * an on/off flag from remote config, plus a saved record of days claimed and the last claim time
 * from PlayerPrefs. If at least a full day has passed and rewards remain, it opens the panel and
 * builds one item per reward, marking earlier days claimed and the next one available. ClaimReward
 * advances and saves the record, then closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;

public class UI_DailyRewards : MonoBehaviour {
	private static string dayProgressKey = "progress";
	private static string lastDailyKey = "lastDaily";

	public GameObject rewardsContainer;
	public GameObject rewardsPrefab;

	private SplitTestHandler split;
	private DailyRewardsRemoteConfigObject resolvedRewards;
	private bool eligibleForReward;
	private Animator animator;
	private int currentDaily;

	private bool attemptedSetup;

	void Start () {
		animator = GetComponent<Animator>();

		split = FindObjectOfType<SplitTestHandler>();
	}

	void Update () {
		if (split == null) {
			split = FindObjectOfType<SplitTestHandler>();
		}

		// attemptedSetup makes Setup run only once, even when it returns early.
		if (!attemptedSetup && split != null && split.IsResolved) {
			attemptedSetup = true;

			Setup();
		}
	}

	private void Setup () {
		bool showDailyReward = false;

		if (split != null) {
			if (split.IsResolved) {
				
				resolvedRewards = split.GetConfigObject("dailyRewardsHandler") as DailyRewardsRemoteConfigObject;

				// Load string value & determine if daily rewards is available
				showDailyReward = bool.Parse(split.GetStringValue("dailyRewards"));
			}
		}

		if (resolvedRewards == null) {
			return;
		}

		// Determine if can get return gift today

		JSONObject json = JSON.Parse (PlayerPrefs.GetString("dailies")) as JSONObject;
		DateTime lastDaily;

		// A missing record or an unreadable date counts as a claim one day ago, so a new player is
		// eligible.
		if (json == null) {
			lastDaily = DateTime.Now.AddDays(-1);
		} else if (!DateTime.TryParse((string)json[lastDailyKey], out lastDaily)) {
			lastDaily = DateTime.Now.AddDays(-1);
		}

		// Counts whole elapsed 24-hour spans, not calendar days: a claim 23 hours ago gives 0,
		// while one 25 hours ago gives 1.
		if (DateTime.Now.Subtract(lastDaily).Days >= 1) {
			eligibleForReward = true;
		}

		if (json != null) {
			int.TryParse ((string)json[dayProgressKey], out currentDaily);
		}

		// Once progress reaches the reward count, every reward has been claimed; with 7 rewards
		// and progress 7, the panel stays hidden.
		if (currentDaily >= resolvedRewards.dailyRewards.Count) {
			eligibleForReward = false;
		}

		if (eligibleForReward && showDailyReward) {
			OnDisplay();

			// Create reward items
			if (rewardsContainer != null) {
				int index = 0;

				// index follows the dictionary's enumeration order, not pair.Key, and it is what
				// gets compared with currentDaily.
				foreach(KeyValuePair<int, GameObject> pair in resolvedRewards.dailyRewards) {
					GameObject content = Instantiate(rewardsPrefab, rewardsContainer.transform);

					UI_DailyRewardItem uiItem = content.GetComponent<UI_DailyRewardItem>();

					if (uiItem != null) {
						// Only the next day's item gets the claim listener (Attach adds it only with a dailyReward).
						uiItem.dailyReward = index == currentDaily ? this : null;
						uiItem.Attach(pair.Value);
						uiItem.Day = pair.Key;

						if (index < currentDaily) {
							uiItem.Claimed();
						} else if (index == currentDaily) {
							uiItem.Available();
						}
					}

					index++;
				}
			}
		}
	}

	public void ClaimReward() {
        JSONObject record = new JSONObject();
        record[dayProgressKey] = ++currentDaily;
        // Replaces the whole record; the date is written in the local format that TryParse in
        // Setup reads back.
        record[lastDailyKey] = DateTime.Now.ToString();


        PlayerPrefs.SetString("dailies", record.ToString());
        PlayerPrefs.Save();

		CloseDisplay();
	}

	private void OnDisplay() {
		if (animator != null) {
			animator.SetTrigger("OpenDisplay");
		}
	}

	private void CloseDisplay() {
		if (animator != null) {
			animator.SetTrigger("CloseDisplay");
		}
	}
}
