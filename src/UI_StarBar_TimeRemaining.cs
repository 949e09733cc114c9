using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the time left on the current wave's timer against the most it held. When the time
/// goes up (a new timer) the bar fills at fillSpeed, and Increasing is true until it has caught up.
/// </summary>
public class UI_StarBar_TimeRemaining : MonoBehaviour {

    public Image fill;
    public float fillSpeed = 1f;

    private BlockWaveTimer timer;
    private float full;

    public bool Increasing { get; private set; }

    private void Update () {
        BlockWaveSpawner spawner = FindObjectOfType<BlockWaveSpawner>();
        BlockWaveTimer current = (spawner != null && spawner.Current != null) ? spawner.Current.GetComponent<BlockWaveTimer>() : null;
        if (current == null) {
            Increasing = false;
            return;
        }

        if (current != timer) {
            timer = current;
            full = 0f;
        }
        full = Mathf.Max(full, timer.Timer);

        float target = full > 0f ? timer.Timer / full : 0f;
        Increasing = fill.fillAmount < target;
        fill.fillAmount = Increasing ? Mathf.Min(target, fill.fillAmount + fillSpeed * Time.deltaTime) : target;
    }
}
