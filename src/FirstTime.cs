/*
 * Tracks whether the player is on a first play and pays a fixed coin bonus for it. Start finds the
 * TotalCurrency whose currency matches currencyReference. AddCoins needs that lookup to have
 * succeeded; it then adds currencyAmount and logs a FIRST_PLAY_BONUS_EARNED analytics event with
 * whatever level details are available. FirstTimeComplete ends the first-time state, and
 * OnLevelStart clears the per-level bonus flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class FirstTime : MonoBehaviour
{
    public Currency currencyReference;
    public int currencyAmount = 50;
    public bool firstTimeBonusEarned;
    public bool firstTimeBadge;
    public bool blockSmashMode;

    private bool isPlayerFirstTime = true;
    private TotalCurrency totalCurrency;

    public bool IsPlayerFirstTime { 
        get 
        { 
            return isPlayerFirstTime; 
        } 
        set 
        { 
            isPlayerFirstTime = value; 
        } 
    }

    // Start is called before the first frame update
    void Start()
    {
        // Without a currency to match, totalCurrency stays null.
        if (currencyReference == null)
        {
            return;
        }

        // Find correct currency
        TotalCurrency[] currencyArray = FindObjectsOfType<TotalCurrency>();

        for (int i = 0; i < currencyArray.Length; ++i)
        {
            if (currencyArray[i].currencyReference == currencyReference)
            {
                totalCurrency = currencyArray[i];
                break;
            }
        }

        if (totalCurrency == null)
        {
            Debug.LogError("Could not find TotalCurrency with currency reference " + currencyReference.name);
            return;
        }
    }


    /// <summary>
    /// firstTimeBonusEarned follows the latest call, while firstTimeBadge only ever turns on.
    /// Calling with true and then false leaves the bonus flag false and the badge true.
    /// </summary>
    public void FirstTimeComplete(bool bonusEarned = false)
    {
        firstTimeBonusEarned = bonusEarned;

        if(!firstTimeBadge)
        {
            firstTimeBadge = bonusEarned;
        }

        isPlayerFirstTime = false;
    }

    public void AddCoins()
    {
        // Passes currencyAmount as the change and asks it to save and animate the bar.
        totalCurrency.Change(currencyAmount, saveOnChange:true, animateVisualBar: true);

        // send analytics here
        AnalyticsWrapper analyticsManager = GameObject.FindObjectOfType<AnalyticsWrapper>();
        Level level = GetComponent<Level>();
        // The event is skipped when there is no AnalyticsWrapper or no Level on this object. The
        // stars, total stars and hearts keys are added only when their components exist.
        if (analyticsManager != null && level != null)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters["LEVEL_NAME"] = level.name;

            Stars starsComponent = level.GetComponent<Stars>();
            if (starsComponent != null)
            {
                parameters["STARS"] = starsComponent.AchievedThisGame;
            }

            TotalStars totalStars = FindObjectOfType<TotalStars>();
            if (totalStars != null)
            {
                parameters["TOTAL_STARS"] = totalStars.Collected;
            }

            Hearts hearts = level.GetComponent<Hearts>();
            if (hearts != null)
            {
                parameters["HEARTS"] = hearts.Remaining;
            }

            parameters["BONUS_TYPE"] = "currency";
            parameters["CURRENCY_TYPE"] = "coin";
            parameters["BONUS"] = currencyAmount;

            analyticsManager.LogGenericEvent("FIRST_PLAY_BONUS_EARNED", parameters);
        } 
    }

    public void OnLevelStart()
    {
        // Only the per-level flag is cleared; the badge and the first-time state persist.
        firstTimeBonusEarned = false;
    }
}
