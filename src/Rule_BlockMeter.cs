/*
 * Keeps a block meter that rises on fast block breaks and falls on slow hits and misses, and
 * breaks the rule when the meter goes below zero. Callers pass the time taken to hit a block, with
 * infinity meaning a miss. OnBlockBreak applies flat amounts. OnBlockBreak_StreakMultiplier
 * instead scales them by the streak from Streaks. OnEnable and OnRetry reset the meter to
 * startValue.
 */
using UnityEngine;

public class Rule_BlockMeter : Rule
{
    private static string address = "Assets/Scenes/BasicGame_NoLives.unity";
    private static string tutAddress = "Assets/Scenes/BasicGame_NoLives_FirstTimeTutorial.unity";
    private static string sceneKey = "basicGameScene";
    public float startValue;
    [HideInInspector] public float currentValue;

    private float prevStreak;
    private float currentStreak;
    public float MISS_VALUE = -5;
    public float SLOW_VALUE = -3;
    public float OK_VALUE = -1;
    public float GREAT_VALUE = 1;
    public float PERFECT_VALUE = 2;

    /// <summary>
    /// Caps how many streak steps multiply a miss penalty.
    /// </summary>
    private float missMultiplier = 3;
    private float slowMultiplier = 3;
    private bool blockBar = true;
    private float maxValue = 100;

    private MissControl missControl;
    private Streaks streaks;

    public bool BlockBar
    {
        get { return blockBar; }
    }

    void OnEnable()
    {
        currentValue = startValue;
        missControl = FindObjectOfType<MissControl>();
        streaks = FindObjectOfType<Streaks>();

        DebugManager dbg = FindObjectOfType<DebugManager>();
        if(dbg != null)
        {
            // The debug block-bar setting applies only when the basic game scene config points at
            // one of the two no-lives scenes.
            if(dbg.SceneConfigs[sceneKey] == address || dbg.SceneConfigs[sceneKey] == tutAddress)
            {
                blockBar = dbg.BlockBar;
            }
        }
    }

    public void OnWrongColour()
    {
        if (missControl != null)
        {
            missControl.OnSoftMiss(null);
        }
    }

    /// <summary>
    /// OnBlockBreak called when the player is being awarded multipliers to streaks.
    /// </summary>
    /// <param name="blockTime">How long it took the player to hit the block that was waiting.</param>
    public void OnBlockBreak_StreakMultiplier(float blockTime)
    {
        // Relies on the Streaks object found in OnEnable.
        currentStreak = streaks.CurrentStreak;

        float value = 0f;

        if (blockTime == Mathf.Infinity)
        {
            //miss
            if (prevStreak > missMultiplier)
            {
                // With the default MISS_VALUE of -5, a miss costs -15 after a previous streak of
                // 5, -10 after a streak of 2 and -5 with no streak.
                value = MISS_VALUE * (missMultiplier);
            }
            else if (prevStreak != 0)
            {
                value = MISS_VALUE * prevStreak;
            }
            else
            {
                value = MISS_VALUE;
            }
        }
        //perfect
        else if (blockTime <= Streaks.BLOCK_PERFECT_TIME)
        {
            // Rewards scale with the streak after this hit: a perfect hit on a streak of 4 gives
            // 8.
            value = PERFECT_VALUE * (currentStreak);
        }
        //great
        else if (blockTime <= Streaks.BLOCK_GREAT_TIME)
        {
            value = GREAT_VALUE * (currentStreak);
        }
        //ok
        else if (blockTime <= Streaks.BLOCK_OK_TIME)
        {
            value = OK_VALUE;
        }
        //slow
        else
        {
            if (prevStreak > slowMultiplier)
            {
                // With the defaults, a slow hit after a streak above 3 costs -3 × 3 = -9.
                value = SLOW_VALUE * missMultiplier;
            }
            else if (prevStreak != 0)
            {
                value = SLOW_VALUE * prevStreak;
            }
            else
            {
                value = SLOW_VALUE;
            }
        }


        //apply value
        currentValue += value;
        // Saved after applying, so the next miss or slow hit is scaled by the streak that came
        // before it.
        prevStreak = currentStreak;

        // The meter is held in the range 0 to 100. Falling below zero pins it at 0 and breaks the
        // rule.
        if (currentValue < 0)
        {
            currentValue = 0;
            OnBroken();
        }
        else if (currentValue > maxValue)
        {
            currentValue = maxValue;
        }
        TimeLayers.InGame.StopSlomo();
    }

    /// <summary>
    /// OnBlockBreak update block meter value on breaking a block
    /// </summary>
    /// <param name="blockTime">How long it took the player to hit the block that was waiting.</param>
    public void OnBlockBreak(float blockTime)
    {
        float value = 0f;
        if (blockTime == Mathf.Infinity)
        {
            //miss
            value = MISS_VALUE;
        }
        //perfect
        else if (blockTime <= Streaks.BLOCK_PERFECT_TIME)
        {
            value = PERFECT_VALUE;
        }
        //great
        else if (blockTime <= Streaks.BLOCK_GREAT_TIME)
        {
            value = GREAT_VALUE;
        }
        //ok
        else if (blockTime <= Streaks.BLOCK_OK_TIME)
        {
            value = OK_VALUE;
        }
        //slow
        else
        {
            value = SLOW_VALUE;
        }


        //apply value
        currentValue += value;

        // Unlike the streak version, this path leaves the meter below zero when the rule breaks.
        if (currentValue < 0)
        {
            OnBroken();
        }
        else if (currentValue > maxValue)
        {
            currentValue = maxValue;
        }
        TimeLayers.InGame.StopSlomo();
    }

    public override void OnRetry()
    {
        base.OnRetry();
        // Only the meter is reset here. Rule.OnRetry has an empty body.
        currentValue = startValue;
    }
}
