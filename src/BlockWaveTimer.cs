using UnityEngine;

/// <summary>
/// Time limit of a wave, on the BlockWave's object. It counts down in in-game time while started;
/// at zero it stops, disables itself and reports the time up to Rule_WaveTimerUp.
/// </summary>
public class BlockWaveTimer : MonoBehaviour
{
    public float time = 30f;

    /// <summary>
    /// Seconds left.
    /// </summary>
    public float Timer { get; private set; }

    public bool TimerStarted { get; set; }

    /// <summary>
    /// Fills the timer with the wave's full time.
    /// </summary>
    public void GetTime()
    {
        Timer = time;
    }

    public void StopTimer()
    {
        TimerStarted = false;
    }

    void Update()
    {
        if (!TimerStarted)
        {
            return;
        }

        Timer -= TimeLayers.InGame.deltaTime;
        if (Timer > 0f)
        {
            return;
        }

        Timer = 0f;
        TimerStarted = false;
        enabled = false;

        Rule_WaveTimerUp rule = FindObjectOfType<Rule_WaveTimerUp>();
        if (rule != null)
        {
            rule.OnTimeUp();
        }
    }
}
