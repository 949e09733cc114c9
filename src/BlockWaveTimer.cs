using UnityEngine;

/// <summary>
/// Time limit of a wave, on the BlockWave's object. It counts down in in-game time while started;
/// at zero it stops, disables itself and reports the time up to Rule_WaveTimerUp.
/// </summary>
public class BlockWaveTimer : MonoBehaviour
{
    public float time = 30f;

    private float timer = 0f;
    private bool timerStarted = false;

    /// <summary>
    /// Seconds left.
    /// </summary>
    public float Timer
    {
        get { return timer; }
    }

    public bool TimerStarted
    {
        get { return timerStarted; }
        set { timerStarted = value; }
    }

    /// <summary>
    /// Fills the timer with the wave's full time.
    /// </summary>
    public void GetTime()
    {
        timer = time;
    }

    public void StopTimer()
    {
        timerStarted = false;
    }

    void Update()
    {
        if (!timerStarted)
        {
            return;
        }

        timer -= TimeLayers.InGame.deltaTime;
        if (timer > 0f)
        {
            return;
        }

        timer = 0f;
        timerStarted = false;
        enabled = false;

        Rule_WaveTimerUp rule = FindObjectOfType<Rule_WaveTimerUp>();
        if (rule != null)
        {
            rule.OnTimeUp();
        }
    }
}
