/*
 * On enable, shows the in-game level's first-time coin amount. When that level's FirstTime reports
 * the bonus as earned, it also fires the "Start" animation and tells FirstTime to add the coins.
 * The level is found through Levels the first time and then kept.
 */
using UnityEngine;
using TMPro;

public class UI_FirstTimePassed : MonoBehaviour {
    
    public TextMeshProUGUI coinAmount;
    private Animator animator;
    private FirstTime firstTime;
    private Level level;

    private void OnEnable () {

        if (animator == null) {
            animator = GetComponent<Animator>();
        }
        
        if (coinAmount == null) {
            coinAmount = GetComponentInChildren<TextMeshProUGUI>();
        }

        if (level == null) {
            Levels levels = FindObjectOfType<Levels>();

            if (levels == null || levels.InGameLevel == null) {
                return;
            }

            level = levels.InGameLevel;
        }
        
        firstTime = level.GetComponent<FirstTime>();

        if (firstTime != null) {
            
            if (coinAmount != null) {
                coinAmount.text = firstTime.currencyAmount.ToString();
            }

            // The animation trigger and the coin grant always happen together, and only while
            // firstTimeBonusEarned is true; otherwise the panel just shows the amount.
            if (firstTime.firstTimeBonusEarned) {
                animator.SetTrigger("Start");
                firstTime.AddCoins();
            }
        }
    }
}
