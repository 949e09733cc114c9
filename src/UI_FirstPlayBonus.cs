/*
 * Plays the ShowText animation when a day has passed since the last play or the player is on the
 * current level for the first time, polling every second until Levels has loaded.
 */
using UnityEngine;

public class UI_FirstPlayBonus : MonoBehaviour {
	private Animator animator;
	private Levels levels;

	void Start () {
		animator = GetComponent<Animator>();

		// ensure is the first time of the level

		CheckFirstTime();
	}

	private void CheckFirstTime() {
		levels = FindObjectOfType<Levels>();

		// Without a Levels object nothing shows and no retry is scheduled.
		if (levels != null) {
			if (!levels.Loaded) {
				Debug.Log("Level is not yet loaded");

				Invoke("CheckFirstTime", 1f);

				return;
			}

			// trigger when played one day before
			if (levels.OneDaySincePlay) {
				Show();
			}

			// The one-day check above still runs when there is no current level.
			if (levels.CurrentLevel == null) {
				return;
			}

			FirstTime firstTime = levels.CurrentLevel.GetFirstTime();

			if (firstTime != null && firstTime.IsPlayerFirstTime) {
				Show();
			}
		}
	}

	private void Show() {
		if (animator != null) {
			animator.SetTrigger("ShowText");
		}		
	}
}
