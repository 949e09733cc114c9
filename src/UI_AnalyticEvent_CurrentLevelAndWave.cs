/*
 * Builds a dictionary of analytics parameters and logs it under eventName through the scene's
 * AnalyticsWrapper. Trigger runs on Start when fireOnStart is set, or when called from elsewhere.
 * It first adds the inspector key/value pairs, then adds level, wave, failed-rule and total-star
 * data from whichever of those scene objects exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_AnalyticEvent_CurrentLevelAndWave : MonoBehaviour
{
	public bool fireOnStart;
	public string eventName;

	private Levels levels;

	public List<string> keys = new List<string>();
	public List<string> values = new List<string>();

	void Start()
	{
		// When fireOnStart is off, nothing is sent until something else calls Trigger.
		if(!fireOnStart)
			return;

		Trigger();
	}

	public void Trigger()
	{
		AnalyticsWrapper aw = GameObject.FindObjectOfType<AnalyticsWrapper>();
		// With no AnalyticsWrapper in the scene, nothing is built or logged.
		if(!aw)
			return;

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		// Keys and values are paired by index. A key with no matching value gets an empty string,
		// so keys [A,B] with values [x] give A=x and B="". Values past the last key are ignored.
		for(int i = 0, l = keys.Count; i < l; ++ i)
		{
			string key = keys[i];

			if(i >= values.Count)
				parameters[key] = string.Empty;
			else
				parameters[key] = values[i];
		}

		Levels levels = GameObject.FindObjectOfType<Levels>();
		if(levels != null && levels.InGameLevel != null)
		{
			// A result of -1 means the level has no Stars component, so it is never confused with
			// an actual score of zero.
			int stars = -1;
			Stars star = levels.InGameLevel.GetComponent<Stars>();
			if(star != null)
				stars = star.AchievedThisGame;

			int hearts = -1;
			Hearts heart = levels.InGameLevel.GetComponent<Hearts>();
			if(heart != null)
				hearts = heart.Remaining;

			// These fixed keys are written after the inspector pairs, so they replace any custom
			// entry with the same name.
			parameters["LEVEL_NAME"] = levels.InGameLevel.name;
			parameters["STARS"] = stars;
			parameters["HEARTS"] = hearts;
		}

		BlockWaveSpawner bws = GameObject.FindObjectOfType<BlockWaveSpawner>();
		if(bws != null && bws.Current != null)
		{
			parameters["WAVE_NAME"] = bws.Current.name;
			// Index is zero-based and the reported number is one-based: Index 0 is logged as 1.
			parameters["WAVE_NUMBER"] = bws.Index + 1;

			BlockWaveTimer bwt = bws.Current.GetComponent<BlockWaveTimer>();
			if(bwt != null)
				parameters["TIME_LEFT"] = bwt.Timer;
		}

		Rules rules = GameObject.FindObjectOfType<Rules>();
		if(rules != null && rules.LastBrokenRule != null)
		{
			parameters["FAIL_CONDITION"] = rules.LastBrokenRule.failConditionId;
		}

		TotalStars totalStars = GameObject.FindObjectOfType<TotalStars>();
		if(totalStars != null)
		{
			parameters["TOTAL_STARS"] = totalStars.Collected;
		}

		aw.LogGenericEvent(eventName, parameters);
	}
}
