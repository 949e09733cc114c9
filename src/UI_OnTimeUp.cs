/*
 * Plays the Animator's OnDisplay trigger when enabled and CloseDisplay when disabled;
 * RefreshButton asks the linked UI_OnWaveRestart to recompute whether a revive is paid in coins or
 * by video.
 */
using UnityEngine;

public class UI_OnTimeUp : MonoBehaviour {

    public UI_OnWaveRestart waveRestart;

    private Animator animator;

    private void OnEnable() {
        animator = GetComponent<Animator>();
        if (animator != null) {
            animator.SetTrigger("OnDisplay");
        }
    }

    public void RefreshButton() {
        if (waveRestart != null) {
            waveRestart.OnDisplay();
        }
    }

    private void OnDisable() {
        animator = GetComponent<Animator>();
        if (animator != null) {
            animator.SetTrigger("CloseDisplay");
        }
    }

}
