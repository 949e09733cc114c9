/*
 * Each time the object is enabled, fills its Text with the last broken rule's fail message,
 * leaving the text unchanged when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FailCondition : MonoBehaviour {
	void OnEnable() {
		Text text = GetComponent<Text>();

		if (text == null) {
			return;
		}

		Rules rules = FindObjectOfType<Rules>();

		if (rules == null || rules.LastBrokenRule == null) {
			return;
		}

		text.text = rules.LastBrokenRule.failMessageText;
	}
}
