/*
 * Shows a timing rating for a cleared block: ScoreShow maps the elapsed time onto four bands from
 * the Streaks thresholds, sets the text with its face and outline colours, and fires the ShowScore
 * animation.
 */
using UnityEngine;
using TMPro;

// performance rating for block
public class UI_BlockScorer : MonoBehaviour {
	public TextMeshProUGUI text;
	public Color perfectColor, perfectOutline;
	public Color greatColor, greatOutline;
	public Color slowColor, slowOutline;

	private Animator animator;

	void Start () {
		animator = GetComponent<Animator>();

		if (text == null) {
			text = GetComponentInChildren<TextMeshProUGUI>();
		}
	}

	public void ScoreShow(float time) {
		// Fetched here as well because ScoreShow can run before Start.
		if (animator == null) {
			animator = GetComponent<Animator>();
		}

		if (text == null) {
			text = GetComponentInChildren<TextMeshProUGUI>();
		}

		// decide text based time passed

		if (time <= Streaks.BLOCK_PERFECT_TIME) {
			text.text = "Perfect!";
			text.faceColor = perfectColor;
			text.outlineColor = perfectOutline;
		} else if (time <= Streaks.BLOCK_GREAT_TIME) {
			text.text = "Great!";
			text.faceColor = greatColor;
			text.outlineColor = greatOutline;
		} else if (time <= Streaks.BLOCK_OK_TIME) {
			text.text = "Ok";
			text.faceColor = Color.white;
			text.outlineColor = Color.black;
		} else { 
			text.text = "Slow...";
			text.faceColor = slowColor;
			text.outlineColor = slowOutline;
		}

		// trigger
		if (animator != null)
		{
			animator.SetTrigger("ShowScore");
		}
	}
}
