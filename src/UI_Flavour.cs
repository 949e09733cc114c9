/*
 * Builds the end-of-level bonus screen each time it is enabled. OnEnable clears rows left from an
 * earlier showing and looks up Streaks, BlocksBrokenScoring, UI_BlockCounter and Levels. It then
 * runs CalculateBonus, DisplayBonuses and GiveBonusCoins in that order, and each step needs the
 * one before. The first fills the good and bad stat lists from the ranking tables. The second
 * sorts them by Rank, spawns up to bonusCount good rows whose Bonus values sum into totalCoins,
 * and adds one row for the top bad stat. The third credits that sum to the matching TotalCurrency,
 * while Update counts the total text up over time.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UI_Flavour : MonoBehaviour
{
    /// <summary>
    /// Cap on good rows shown. The display loop stops once count reaches bonusCount + 1, so the
    /// default 3 shows at most three rows.
    /// </summary>
    public int bonusCount = 3;
    /// <summary>
    /// Seconds between row reveals. It also scales the tally duration and delays the start of the
    /// tally.
    /// </summary>
    private float displayDelay = 0.5f;

    public GameObject bonusPrefab;
    public GameObject badBonusPrefab;
    public UI_BadFlavour badFlavour;

    public Transform container;
    public Transform badFlavourContainer;

    public Currency currencyReference;
    public TextMeshProUGUI totalText;

    public ParticleSystem totalCoinParticles;

    public List<Sprite> icons;

    public Color firstBacking;
    public Color secondBacking;
    public Color thirdBacking;
    public Color badBacking;

    /// <summary>
    /// Descending order matters because each &gt;= loop below takes the first entry it meets. For
    /// example, perfectRanking Conditions 50, 20, 5 with 30 perfect blocks yield the 20 entry,
    /// while ascending order would pick 5.
    /// </summary>
    [Header("Good Stat Rankings")]
    [Tooltip("Need to input rank in descending order")]
    public GoodStatDetails[] starsRanking;
    public GoodStatDetails[] perfectRanking;
    public GoodStatDetails[] greatRanking;
    public GoodStatDetails[] highComboRanking;
    public GoodStatDetails[] bpmRanking;
    public GoodStatDetails timeRanking;
    public GoodStatDetails superRanking;
    public GoodStatDetails highScoreRanking;
    public GoodStatDetails noMissesRanking;

    [Header("Bad Stat Rankings")]
    [Tooltip("Need to input rank in descending order")]
    public BadStatDetails noStarsRanking;
    public BadStatDetails[] missesRanking;
    public BadStatDetails[] okRanking;
    public BadStatDetails[] slowRanking;

    private List<BadStatDetails> badStatistics;
    private List<GoodStatDetails> goodStatistics;

    /// <summary>
    /// Sum of the Bonus of shown good rows only. It is the target the tally counts to and the
    /// amount GiveBonusCoins credits.
    /// </summary>
    private int totalCoins = 0;
    private int currentCoins = 0;
    private float timerPercentage = 0;
    private float timeToTotal = 0;
    private float currentTime = 0;
    private bool tallyStarted = false;
    private Streaks streaks;
    private BlocksBrokenScoring scoring;
    private UI_BlockCounter blockCounter;
    private Levels levels;

    private void OnEnable()
    {
        //Clear children holders which are remaining artifacts from editor at runtime
        foreach(var child in container.GetComponentsInChildren<UI_Bonus>())
        {
            Destroy(child.gameObject);
        }

        // The bad line of an earlier enable goes too.
        if (badFlavourContainer != null)
        {
            foreach (var child in badFlavourContainer.GetComponentsInChildren<UI_BadBonus>())
            {
                Destroy(child.gameObject);
            }
        }

        // AddCoinToTotal accumulates, so without this reset a second enable would add onto the
        // previous screen's total.
        totalCoins = 0;

        streaks = FindObjectOfType<Streaks>();
        scoring = FindObjectOfType<BlocksBrokenScoring>();
        blockCounter = FindObjectOfType<UI_BlockCounter>();
        levels = FindObjectOfType<Levels>();

        goodStatistics = new List<GoodStatDetails>();
        badStatistics = new List<BadStatDetails>();

        CalculateBonus();
        DisplayBonuses();
        GiveBonusCoins();
    }

    //Calculate all bonuses
    public void CalculateBonus()
    {
        goodStatistics.Clear();
        badStatistics.Clear();

        // Returning here leaves both lists empty. No good rows appear, the default bad row is
        // shown, and zero coins are credited.
        if (streaks == null || scoring == null || blockCounter == null || levels == null || levels.InGameLevel == null)
            return;

        //Stars and super
        Stars gameStars = levels.InGameLevel.GetComponent<Stars>();
        // Reaching the maximum score adds only the super row, with its Bonus set to the coins
        // earned this game, and the star ranking is skipped.
        if(scoring.CurrentScore >= scoring.MaximumScore)
        {
            superRanking.Bonus = streaks.CoinsEarned;
            goodStatistics.Add(superRanking);
        }
        else if(gameStars != null)
        {
            foreach (GoodStatDetails details in starsRanking)
            {
                // Stars match by equality, so exactly one entry or none is picked, whatever the
                // order.
                if(gameStars.AchievedThisGame == details.Condition)
                {
                    goodStatistics.Add(details);
                    break;
                }
            }
        }           

        //High score
        if (streaks.PreviousStats != null && scoring.CurrentScore > streaks.PreviousStats.Score && streaks.PreviousStats.Score !=  0)
        {
            goodStatistics.Add(highScoreRanking);
        }

        //Perfect bonus
        foreach (GoodStatDetails details in perfectRanking)
        {
            if (streaks.PerfectBlocks >= details.Condition)
            {
                goodStatistics.Add(details);
                break;
            }
        }

        //Great bonus
        foreach (GoodStatDetails details in greatRanking)
        {
            if (streaks.GreatBlocks >= details.Condition)
            {
                goodStatistics.Add(details);
                break;
            }
        }

        //High combo bonus
        foreach (GoodStatDetails details in highComboRanking)
        {
            if (streaks.HighestStreak >= details.Condition)
            {
                goodStatistics.Add(details);
                break;
            }
        }

        //BPM bonus
        foreach (GoodStatDetails details in bpmRanking)
        {
            if (streaks.BlocksPerMinute >= details.Condition)
            {
                goodStatistics.Add(details);
                break;
            }
        }

        //Time to clear
        if (streaks.PreviousStats != null && streaks.TimeToClear < streaks.PreviousStats.TimeToClear && streaks.PreviousStats.TimeToClear != 0)
        {
            goodStatistics.Add(timeRanking);
        }

        //Bad
        //No stars
        if(gameStars != null && gameStars.AchievedThisGame == 0)
        {
            badStatistics.Add(noStarsRanking);
        }

        //Misses
        foreach (BadStatDetails details in missesRanking)
        {
            if (streaks.MissedBlocks >= details.Condition)
            {
                badStatistics.Add(details);
                break;
            }
        }

        //Okays
        foreach (BadStatDetails details in okRanking)
        {
            if (streaks.OkBlocks >= details.Condition)
            {
                badStatistics.Add(details);
                break;
            }
        }

        //Slows
        foreach (BadStatDetails details in slowRanking)
        {
            if (streaks.SlowBlocks >= details.Condition)
            {
                badStatistics.Add(details);
                break;
            }
        }
    }

    private void Update()
    {
        TotalCoinsTally();
    }

    //Start the counting for total
    public void StartCoinTally()
    {
        tallyStarted = true;
    }

    //NEW coin counter - Set time based on bonus list length 
    private void TotalCoinTimerSetup(float time)
    {
        timeToTotal = time * displayDelay;
        currentTime = timeToTotal;
    }

    //NEW coin counter
    private void TotalCoinsTally()
    {
        if (tallyStarted)
        {
            // This uses the in-game time layer rather than Time.deltaTime. Once currentTime runs
            // out, the text snaps to the exact total and the tally stops.
            if(currentTime > 0)
            {
                currentTime -= TimeLayers.InGame.deltaTime;
                // The fraction of elapsed time, capped at 1. For example, with timeToTotal 2 and
                // currentTime 1.5, the fraction is 0.25, and a total of 120 shows 30.
                float percentageComplete = Mathf.Min(1f, (timeToTotal - currentTime) / timeToTotal);
                float progressed = percentageComplete * totalCoins;
                currentCoins = Mathf.RoundToInt(progressed);
                totalText.text = currentCoins.ToString();
            }
            else
            {
                currentCoins = totalCoins;
                totalText.text = currentCoins.ToString();
                tallyStarted = false;
            }
        }
    }

    private void TotalCoins()
    {
        if(totalCoins > currentCoins)
        {
            if(totalCoins - currentCoins >= 10)
            {
                currentCoins += 2;
            }
            else
            {
                currentCoins += 1;
            }
            totalText.text = currentCoins.ToString();
        }
        else
        {
            currentCoins = totalCoins;
            totalText.text = currentCoins.ToString();
        }
    }

    public void DisplayBonuses()
    {
        // Comparing b to a sorts by descending Rank, so index 0 is the highest-ranked stat.
        goodStatistics.Sort((a, b) => b.Rank.CompareTo(a.Rank));
        badStatistics.Sort((a, b) => b.Rank.CompareTo(a.Rank));

        BadStatDetails worstBadStat;
        if (badStatistics.Count >= 1)
            worstBadStat = badStatistics[0];
        else
        {
            //if there are no bad stats, display the best
            worstBadStat = new BadStatDetails(BadStatistic.SlowBlocks, 0, "Best", 100, 0);
        }

        // Count is both the 1-based row number and the reveal multiplier. Rows appear at 0.5, 1.0
        // and 1.5 seconds, coloured first, second, then third for the rest.
        float count = 1;
        if (goodStatistics != null)
        {
            //Display Bonus
            foreach (GoodStatDetails stat in goodStatistics)
            {
                if (count >= bonusCount + 1 || bonusPrefab == null)
                {
                    break;
                }
                GameObject bonus = Instantiate(bonusPrefab, container);
                UI_Bonus uiBonus = bonus.GetComponent<UI_Bonus>();
                uiBonus.SetBonus(stat.Bonus);
                // Only rows that get spawned add coins. Stats past the bonusCount cap are computed
                // but give nothing.
                AddCoinToTotal(stat.Bonus);
                uiBonus.SetFlavourText(stat.FlavourText);
                uiBonus.SetStatText(ResolveStatText(stat.Statistic));
                uiBonus.DisplayDelayed(count * displayDelay);

                //Decorate the first items
                if (count == 1f)
                {
                    uiBonus.SetColor(firstBacking);
                }
                else if (count == 2f)
                {
                    uiBonus.SetColor(secondBacking);
                }
                else
                {
                    uiBonus.SetColor(thirdBacking);
                }

                if (icons.Count > 0)
                {
                    // The int Random.Range excludes its upper bound, so any icon index from 0 to
                    // Count-1 can be chosen.
                    uiBonus.SetImage(icons[UnityEngine.Random.Range(0, icons.Count)]);
                }
                count += 1;
            }

            TotalCoinTimerSetup(count);
        }
        // Invoke looks the method up by its name string, so renaming StartCoinTally would silently
        // stop the tally.
        Invoke("StartCoinTally", displayDelay);

        if (badBonusPrefab != null && badFlavourContainer != null)
        {
            GameObject badBonus = Instantiate(badBonusPrefab, badFlavourContainer);
            UI_BadBonus uiBadBonus = badBonus.GetComponent<UI_BadBonus>();
            uiBadBonus.SetFlavourText(worstBadStat.FlavourText);
            uiBadBonus.SetStatText(ResolveStatText(worstBadStat.Statistic));
            // A bad row whose Condition is zero and that is not the no-stars stat gets green text.
            if (worstBadStat.Condition == 0 && worstBadStat.Statistic != BadStatistic.NoStars)
            {
                uiBadBonus.SetStatTextColour(Color.green);
            }

            if (badFlavour != null)
            {
                badFlavour.Display(4f);
            }
        }
    }

    public string ResolveStatText(GoodStatistic goodStat)
    {

        switch (goodStat)
        {
            case GoodStatistic.StarsAchieved:
                // This is reached only after CalculateBonus passed its null checks, because those
                // checks are what let good stats into the list. If there are no Stars, it falls
                // through to the empty string.
                Stars gameStars = levels.InGameLevel.GetComponent<Stars>();
                if (gameStars != null)
                {
                    return gameStars.AchievedThisGame.ToString() + (gameStars.AchievedThisGame == 1 ? " Star" : " Stars");
                }
                break;
            case GoodStatistic.SuperAchieved:
                return "Super Achieved";
            case GoodStatistic.Score:
                return scoring.CurrentScore.ToString();
            case GoodStatistic.PerfectBlocks:
                return streaks.PerfectBlocks + " perfects";
            case GoodStatistic.GreatBlocks:
                return streaks.GreatBlocks + " greats";
            case GoodStatistic.NoMisses:
                return "No Misses!";
            case GoodStatistic.HighestCombo:
                return streaks.HighestStreak + " combo!";
            case GoodStatistic.BPM:
                return streaks.BlocksPerMinute + " BPM";
            case GoodStatistic.TimeToClear:
                // "N2" gives two decimals in the current culture's number format, for example
                // 12.50 sec.
                return streaks.TimeToClear.ToString("N2") + " sec";
        }

        return string.Empty;
    }

    public string ResolveStatText(BadStatistic badStat)
    {
        switch (badStat)
        {
            case BadStatistic.NoStars:
                return "NO STARS";
            case BadStatistic.Misses:
                // Exactly one miss reads in the singular. Zero and larger counts read in the
                // plural.
                if (streaks.MissedBlocks == 1)
                    return streaks.MissedBlocks + " MISS!";
                else
                    return streaks.MissedBlocks + " MISSES";
            case BadStatistic.OkBlocks:
                if (streaks.OkBlocks == 1)
                    return streaks.OkBlocks + " OK!";
                else
                    return streaks.OkBlocks + " OKS";
            case BadStatistic.SlowBlocks:
                // The default "Best" line is shown without a count when there is no Streaks.
                if (streaks == null)
                    break;
                if (streaks.SlowBlocks == 1)
                    return streaks.SlowBlocks + " SLOW!";
                else
                    return streaks.SlowBlocks + " SLOWS";
        }

        return string.Empty;
    }

    /// <summary>
    /// Only the first TotalCurrency with the same Currency gets the coins. Since OnEnable calls
    /// this, every enable credits totalCoins again.
    /// </summary>
    public void GiveBonusCoins()
    {
        foreach (TotalCurrency total in FindObjectsOfType<TotalCurrency>())
        {
            if (total.currencyReference == currencyReference)
            {
                total.Change(totalCoins, true);
                break;
            }
        }
    }

    public void TotalParticles()
    {
        if(totalCoinParticles != null)
        {
            totalCoinParticles.Play();
        }
        AudioSource audioSource = GetComponent<AudioSource>();
        if (audioSource != null)
        {
            audioSource.Play();
        }


        // CountTotal with no argument starts the shared total counter with zero delay.
        UI_TotalCurrency uiTotalCurrency = FindObjectOfType<UI_TotalCurrency>();
        if (uiTotalCurrency != null)
        {
            uiTotalCurrency.CountTotal();
        }
    }

    public void AddCoinToTotal(int coins)
    {
        totalCoins += coins;
    }
}
