/*
 * Restarts the current level through Game.OnLevelRetry after calling FirstTimeComplete(false) on
 * the level's FirstTime component; that reset happens even when no Game is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Retry : MonoBehaviour {

    public void RetryLevel() {

        var levels = GameObject.FindObjectOfType<Levels>();
        if (levels != null && levels.InGameLevel != null) {
            var firstTime = levels.InGameLevel.GetComponent<FirstTime>();
            if (firstTime != null) {
                firstTime.FirstTimeComplete(false);
            }
        }
        var game = GameObject.FindObjectOfType<Game>();
        if (game == null) {
            return;
        }

        game.OnLevelRetry();
    }
}
