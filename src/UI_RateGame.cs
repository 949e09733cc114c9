/*
 * Runs the rate-the-game window. Display shows it unless a high rating was stored earlier, and
 * star buttons set the rating through UpdateStars. RateGame or CloseWindow end it, and every path
 * raises WindowClosed. Each step sends an APP_RATING analytics event with the current rating and a
 * sequence label, plus level, star and coin totals when those objects are found.
 */
using UnityEngine;
using UnityEngine.Events;

public class UI_RateGame : MonoBehaviour {

	public GameObject starContainer;
	public UnityEvent WindowClosed;

	
	private int currentRating;

	private Animator animator;
	private bool hasRated;

	// Use this for initialization
	void Start () {
		if(starContainer == null) {
			Debug.LogWarning("Missing Star Container");
		}

		if(animator == null) {
			animator = GetComponent<Animator>();
		}

		currentRating = 0;
	}

	public void Display() {
		hasRated = false;
		// Resets the shown rating to five stars, which also logs a set_stars event before
		// presented.
		UpdateStars(5);

		var rated = PlayerPrefs.GetInt("hasRated", 0);
		if(rated == 1) {
			WindowClosed.Invoke();
		} else {

			SendAnalyticEvent("presented");
			if (animator != null) {
				animator.SetTrigger("onDisplay");
			}
		}
	}

	/* Set the number in the star, which colour to fill it in */
	public void UpdateStars(int count){
		var stars = starContainer.GetComponentsInChildren<UI_StarRating>();
		// Counts above the number of stars are clamped, so a count of 7 with five stars records a
		// rating of 5.
		if(count > stars.Length) {
			count = stars.Length;
		}
		for(int i = 0; i < stars.Length; ++i) {
			if(i < count) {
				stars[i].IsShining(true);
			} else {
				stars[i].IsShining(false);
			}
		}

		currentRating = count;
		SendAnalyticEvent("set_stars");
	}

	public void RateGame() {
		if(hasRated) {
			return;
		}
		hasRated = true;
		SendAnalyticEvent("rated");
		// Ratings below 4 open a feedback email and are not stored, so the window can appear
		// again. Ratings of 4 or more open the store page and save hasRated, so later Display
		// calls close at once.
		if (currentRating < 4) {
			// Link to email 
			Application.OpenURL("mailto:feedback@mail.example?subject=Feedback&body=Tell%20us%20what%20you%20didn%27t%20like");
		} else {
			// Link to the app
			Application.OpenURL("market://details?id=" + Application.identifier);
			PlayerPrefs.SetInt("hasRated", 1);
		}
		WindowClosed.Invoke();
	}

	public void CloseWindow() {
		if (!hasRated) {
			SendAnalyticEvent("dismissed");
		}
		if (animator != null) {
			animator.SetTrigger("onClose");
		}
		WindowClosed.Invoke();
	}

	private void SendAnalyticEvent(string sequence) {
		var analytics = FindObjectOfType<AnalyticsWrapper>();
		if(analytics == null) {
			return;
		}

		var parameters = new System.Collections.Generic.Dictionary<string, object>();
		parameters["RATING"] = currentRating;
		parameters["SEQUENCE"] = sequence;

		var levels = FindObjectOfType<Levels>();
		if (levels != null && levels.InGameLevel != null) {
			parameters["LEVEL"] = levels.InGameLevel.name;
		}


		var total = FindObjectOfType<TotalStars>();
		if (total != null) {
			parameters["TOTAL_STARS"] = total.Collected;
		}

		var currencies = FindObjectsOfType<TotalCurrency>();
		foreach (var currency in currencies) {
			// The coin total is matched by the currency asset's name.
			if (currency.currencyReference.name == "coin") {
				parameters["COIN"] = currency.Total;
				break;
			}
		}

		analytics.LogGenericEvent("APP_RATING", parameters);
	} 
}
