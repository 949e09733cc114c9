/*
 * Shows the level's first-time coin amount on a failure screen, and hides itself once the player
 * is no longer on a first attempt. OnEnable finds the text, the in-game level and that level's
 * FirstTime component. Refresh then writes the amount and decides whether the panel stays visible.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_FirstTimeFail : MonoBehaviour {

    public TextMeshProUGUI coinText;
    public Level level;
    private FirstTime firstTime;
    
    private int coinAmount;
    private bool isFirstTime;
    private float originalTintHeight;

    private void OnEnable () {
        
        if (coinText == null) {
            coinText = GetComponentInChildren<TextMeshProUGUI>();
        }

        // The level is looked up only while the field is unassigned, so a level once found stays
        // cached across later enables.
        if (level == null) {
            Levels levels = FindObjectOfType<Levels>();
            if (levels == null || levels.InGameLevel == null) {
                // With no in-game level, Refresh is skipped and the text and visibility stay as
                // they were.
                return;
            }
            level = levels.InGameLevel;
        }
        
        firstTime = level.GetComponent<FirstTime>();
        
        if (firstTime != null) {
            
            isFirstTime = firstTime.IsPlayerFirstTime;
            coinAmount = firstTime.currencyAmount;
        }
        
        Refresh();
    }

    private void Refresh () {

        if (firstTime == null) {
            return;
        }

        if (coinText != null) {
            coinText.text = firstTime.currencyAmount.ToString();
        }
        
        isFirstTime = firstTime.IsPlayerFirstTime;

        // Deactivating here means the check runs again through OnEnable the next time the object
        // is switched on.
        if (!isFirstTime) {
            gameObject.SetActive(false);
        }
    }

}
