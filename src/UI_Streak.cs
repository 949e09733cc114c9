using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Streak bar: full at each break, it empties over Streaks.BLOCK_GREAT_TIME, the time in which the
/// next break keeps the streak going.
/// </summary>
public class UI_Streak : MonoBehaviour
{
    public Image fill;

    private float lastBlockBreak = 0f;

    void Update()
    {
        float elapsed = TimeLayers.InGame.fixedTime - lastBlockBreak;
        fill.fillAmount = Mathf.Max(0f, 1f - elapsed / Streaks.BLOCK_GREAT_TIME);
    }

    /// <summary>
    /// In-game fixed time of the latest break.
    /// </summary>
    public void SetTimer(float lastBreak)
    {
        lastBlockBreak = lastBreak;
    }
}
