/*
 * Two animation hooks for the game-over display: Flash fires the "GameOver" trigger and Cancel
 * fires "Cancel" on this object's Animator. Each one is skipped silently when the object has no
 * Animator.
 */
using UnityEngine;

public class UI_GameOver : MonoBehaviour {

    public void Flash () {
        
        Animator animator = GetComponent<Animator>();

        if (animator != null) {
            animator.SetTrigger("GameOver");
        }
    }

    public void Cancel () {
        
        Animator animator = GetComponent<Animator>();

        if (animator != null) {
            animator.SetTrigger("Cancel");
        }
    }

}
