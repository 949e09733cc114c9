using UnityEngine;

/// <summary>
/// Breaks the rule when the wave timer runs out and tells the timer first so it can apply
/// penalties.
/// </summary>
public class Rule_WaveTimerUp : Rule
{
    /// <summary>
    /// Call this function when the wave timer runs out. The timer needs to know that the rule is broken so it can apply penalties.
    /// </summary>
    public void OnTimeUp()
    {
        UI_Timer timer = FindObjectOfType<UI_Timer>();

        if (timer != null)
        {
            timer.OnTimeUp();
        }

        OnBroken();
    }
}
