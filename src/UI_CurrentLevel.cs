/*
 * Keeps a text label showing the name of the highest level from Levels, rewriting it only when
 * that name changes, and can start that level.
 */
using UnityEngine;
using TMPro;

public class UI_CurrentLevel : MonoBehaviour {
	public bool lockText;

	private TextMeshProUGUI text;
	private Levels levels;
	private bool set;
	private string prev;

	void Start () {
		text = GetComponent<TextMeshProUGUI>();
		levels = FindObjectOfType<Levels>();
	}


	void Update () {
		if (text == null || levels == null || levels.CurrentLevel == null) {
			return;
		}

		// With lockText, the first name written stays even if the highest level changes later.
		if (set && lockText) {
			return;
		}

		string highestLevelName = levels.ReturnHighestLevel().name;

		if (prev != highestLevelName) {
			text.text = levels.ReturnHighestLevel().name;

			this.prev = highestLevelName;

			set = true;
		}
	}

	public void PlayCurrentLevel() {
		if (levels == null || levels.CurrentLevel == null) {
			return;
		}

		// Starts the highest level; CurrentLevel is only checked for null.
		levels.OnStartLevel(levels.ReturnHighestLevel(), false);
	}
}
