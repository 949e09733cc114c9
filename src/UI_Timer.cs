using UnityEngine;
using TMPro;

/// <summary>
/// Shows the seconds left on the current wave's timer.
/// </summary>
public class UI_Timer : MonoBehaviour
{
    public TextMeshProUGUI text;

    private BlockWaveTimer timer;

    void Update()
    {
        if (timer == null)
        {
            return;
        }

        text.text = Mathf.FloorToInt(timer.Timer).ToString();
    }

    /// <summary>
    /// Follows a wave's timer; revived is set when a wave carries on after a revive.
    /// </summary>
    public void OnNewTimer(BlockWaveTimer blockWaveTimer, bool revived)
    {
        timer = blockWaveTimer;
        Trigger(revived ? "Revive" : "NewTimer");
    }

    public void OnTimeUp()
    {
        Trigger("TimeUp");
    }

    public void OnGameComplete()
    {
        timer = null;
        Trigger("GameComplete");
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
