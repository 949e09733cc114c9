/*
 * Fills the results panel from Streaks, BlocksBrokenScoring and UI_BlockCounter, which are found
 * again on each enable before DisplayStats runs. Each "best" marker is first hidden, then shown
 * only when this run strictly beats Streaks.PreviousStats. Display stops at the first missing
 * source. With no scoring nothing is written, with no streaks only the score is shown, and with no
 * block counter the combo and BPM texts keep their old values.
 */
using UnityEngine;
using TMPro;

public class UI_Statistics : MonoBehaviour
{
    [Header("Stat Text")]
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI perfectText;
    public TextMeshProUGUI greatText;
    public TextMeshProUGUI okText;
    public TextMeshProUGUI slowText;
    public TextMeshProUGUI missedText;
    public TextMeshProUGUI highestComboText;
    public TextMeshProUGUI timetoClearText;
    public TextMeshProUGUI coinsEarnedText;
    public TextMeshProUGUI bpmText;

    [Header("Best Text")]
    public GameObject scoreBest;
    public GameObject highestComboBest;
    public GameObject timeToClearBest;
    public GameObject coinsEarnedBest;
    public GameObject bpmBest;

    private Streaks streaks;
    private BlocksBrokenScoring scoring;
    private UI_BlockCounter blockCounter;

    /// <summary>
    /// OnEnable runs before Start, so these lookups come after the first display and do not redraw
    /// it.
    /// </summary>
    public void Start()
    {
        streaks = FindObjectOfType<Streaks>();
        scoring = FindObjectOfType<BlocksBrokenScoring>();
        blockCounter = FindObjectOfType<UI_BlockCounter>();
    }

    public void OnEnable()
    {
        streaks = FindObjectOfType<Streaks>();
        scoring = FindObjectOfType<BlocksBrokenScoring>();
        blockCounter = FindObjectOfType<UI_BlockCounter>();
        DisplayStats();
    }

    [ContextMenu("DisplayStats")]
    public void DisplayStats()
    {
        // Markers of an earlier display go; only this run's bests show.
        foreach (GameObject best in new[] { scoreBest, highestComboBest, timeToClearBest, coinsEarnedBest, bpmBest })
        {
            if (best != null) best.SetActive(false);
        }

        if (scoring == null)
        {
            return;
        }

        scoreText.text = scoring.CurrentScore.ToString();
        // A score equal to the previous one shows no marker.
        if (streaks != null && streaks.PreviousStats != null && streaks.PreviousStats.Score < scoring.CurrentScore && scoreBest != null)
        {
            scoreBest.SetActive(true);
        }

        if (streaks == null)
        {
            return;
        }
        perfectText.text = streaks.PerfectBlocks.ToString();
        greatText.text = streaks.GreatBlocks.ToString();
        okText.text = streaks.OkBlocks.ToString();
        slowText.text = streaks.SlowBlocks.ToString();
        missedText.text = streaks.MissedBlocks.ToString();
        // Uses the default float formatting, not the two-decimal format of the bonus screen.
        timetoClearText.text = streaks.TimeToClear.ToString() + " sec";
        // Clear time is better when lower, so the comparison is reversed here.
        if (streaks.PreviousStats != null && streaks.PreviousStats.TimeToClear > streaks.TimeToClear && timeToClearBest != null)
        {
            timeToClearBest.SetActive(true);
        }
        coinsEarnedText.text = streaks.CoinsEarned.ToString();
        if (streaks.PreviousStats != null && streaks.PreviousStats.CoinsEarned < streaks.CoinsEarned)
        {
            coinsEarnedBest.SetActive(true);
        }


        if (blockCounter == null)
        {
            return;
        }
        if (blockCounter.Total == streaks.HighestStreak)
        {
            highestComboText.text = streaks.HighestStreak.ToString(); 
        }
        else
        {
            highestComboText.text = streaks.HighestStreak.ToString(); 
        }
        if (streaks.PreviousStats != null && streaks.PreviousStats.HighestCombo < streaks.HighestStreak)
        {
            highestComboBest.SetActive(true);
        }

        bpmText.text = streaks.BlocksPerMinute.ToString();
        if (streaks.PreviousStats != null && streaks.PreviousStats.BlocksPerMinute < streaks.BlocksPerMinute)
        {
            bpmBest.SetActive(true);
        }
    }
}
