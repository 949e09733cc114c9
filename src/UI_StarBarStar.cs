using UnityEngine;

/// <summary>
/// A star (or the perfect mark) on an in-game star bar, which sparkles once the score reaches it.
/// </summary>
public class UI_StarBarStar : MonoBehaviour {

    public void Sparkle () {
        SetSparkle(true, false);
    }

    /// <summary>
    /// Stops the sparkle; instant skips the fade out.
    /// </summary>
    public void SparkleOff (bool instant) {
        SetSparkle(false, instant);
    }

    private void SetSparkle (bool on, bool instant) {
        Animator animator = GetComponent<Animator>();
        if (animator != null) {
            animator.SetBool("Instant", instant);
            animator.SetBool("Sparkle", on);
        }
    }
}
