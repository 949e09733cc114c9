/*
 * Shows a whole-second countdown in the attached Text and fires the Animator's OnTick trigger only
 * when the second value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ReviveCountdown : MonoBehaviour {

    private Text text;

    private Animator animator;

    private int prevSeconds = -1;

    // Use this for initialization
    void OnEnable () {
        animator = GetComponent<Animator>();
        text = GetComponent<Text>();

        // A value of -1 never matches a real count, so the first update after enabling always
        // displays and ticks.
        prevSeconds = -1;
    }

    public void UpdateTimer(int seconds) {
        if(text == null) {
            return;
        }

        if(prevSeconds == seconds) {
            return;
        }

        text.text = seconds.ToString();

        prevSeconds = seconds;

        OnTick();
    }

    void OnTick(){
        if(animator != null) { 
            animator.SetTrigger("OnTick");
        }
    }
}
