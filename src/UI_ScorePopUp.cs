/*
 * DestroyPopUp passes scoreValue to UI_Score.ScoreUpdate, first finding the UI_Score in the scene
 * if none is assigned, and then destroys the popup object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_ScorePopUp : MonoBehaviour {

    public TextMeshProUGUI number;
    public int scoreValue;
    public UI_Score score;

    // Use this for initialization
    public void DestroyPopUp () {
        if(score == null) {
            score = GameObject.FindObjectOfType<UI_Score>();
        }
        score.ScoreUpdate(this.scoreValue);
        Destroy(gameObject);
	}
}
