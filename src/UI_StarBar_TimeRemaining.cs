using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the time left on the current wave's timer against its full time. When the time goes up
/// (a timer filled) the bar fills at fillSpeed, and Increasing is true until it has caught up.
/// </summary>
public class UI_StarBar_TimeRemaining : MonoBehaviour {

    public Image fill;
    public float fillSpeed = 1f;

    public bool Increasing { get; private set; }

    private void Update () {
        BlockWave wave = FindObjectOfType<BlockWaveSpawner>().Current;
        BlockWaveTimer timer = wave != null ? wave.GetComponent<BlockWaveTimer>() : null;
        if (timer == null) {
            Increasing = false;
            return;
        }

        float target = timer.Timer / timer.time;
        Increasing = fill.fillAmount < target;
        fill.fillAmount = Increasing ? Mathf.Min(target, fill.fillAmount + fillSpeed * Time.deltaTime) : target;
    }
}
