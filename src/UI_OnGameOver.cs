using UnityEngine;

/// <summary>
/// Plays its game-over animation: on a fail (which a revive may undo), on the final game over, and
/// back to play after a revive. The triggers are skipped when this object has no Animator.
/// </summary>
public class UI_OnGameOver : MonoBehaviour
{
    public void FailTrigger()
    {
        SetTrigger("Fail");
    }

    public void Trigger()
    {
        SetTrigger("GameOver");
    }

    public void ResetAnimation()
    {
        SetTrigger("Reset");
    }

    private void SetTrigger(string trigger)
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger(trigger);
        }
    }
}
