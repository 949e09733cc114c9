using UnityEngine;

/// <summary>
/// TNT impact effect: it blows up on every smash and is switched off when the game is lost.
/// </summary>
public class UI_TNT : MonoBehaviour
{
    public void Explode()
    {
        Trigger("Explode");
    }

    public void TurnOff()
    {
        Trigger("TurnOff");
    }

    private void Trigger(string trigger)
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger(trigger);
        }
    }
}
