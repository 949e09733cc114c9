/*
 * Drives the revive button after a loss. It pays with coins when the matching TotalCurrency covers
 * revivePrice, and otherwise requests a rewarded video through Game. Start binds the currency and
 * then calls OnDisplay, which picks the mode. OnWaveRestart spends the coins, delays the actual
 * revive by reviveTime through Invoke, and logs the attempt to analytics. freezeTimer blocks
 * repeated presses until OnDisplay runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_OnWaveRestart : MonoBehaviour {

    public Currency currencyReference;
    public Image image;
    public GameObject coinSprite;
    public Animator loseAnimator;
    public string adPlacementName = string.Empty;
    public int revivePrice = 50;
    public float reviveTime = 1.5f;


    /// <summary>
    /// True from a coin payment until the next OnDisplay call.
    /// </summary>
    public bool FreezeTimer {
        get {
            return freezeTimer;
        }
    }
    private bool freezeTimer = false;
    private bool reviveWithCoins = false;
    private TotalCurrency totalCurrency;

    private void Start() {
        ResolveCurrency();
        OnDisplay();
    }

    /// <summary>
    /// Example: Total 60 with revivePrice 50 selects coins, while Total 40 shows the video image.
    /// With no bound currency the previous mode is kept, and that mode starts as video.
    /// </summary>
    public void OnDisplay() {
        freezeTimer = false;
        if (totalCurrency != null) {
            if (totalCurrency.Total >= revivePrice) {
                image.enabled = false;
                coinSprite.SetActive(true);
                reviveWithCoins = true;
            } else {
                image.enabled = true;
                coinSprite.SetActive(false);
                reviveWithCoins = false;
            }
        }
    }

    public void OnWaveRestart() {
        var game = GameObject.FindObjectOfType<Game>();
        if (game == null) {
            return;
        }

        // Stops a second coin deduction while the delayed revive is still pending.
        if(freezeTimer) {
            return;
        }

        var blockDetector = GameObject.FindObjectOfType<BlockDetector>();
        if (blockDetector != null) {
            blockDetector.NextBlockPerfect();
        }

        if (reviveWithCoins) {
            // The deduction happens before the delay, so TOTAL_COINS below already reflects it;
            // for example, 60 becomes 10.
            totalCurrency.Change(-revivePrice, true, true, 0f);
            var fx = FindObjectOfType<UI_TotalCurrency>();
            if (fx != null) { 
                fx.CountTotal(0);
            }
            freezeTimer = true;
            // Invoke looks the method up by its name string, so renaming CoinRevive stops the
            // revive without a compile error.
            Invoke("CoinRevive", reviveTime);
            if(loseAnimator != null) {
                loseAnimator.SetTrigger("FillHeart");
            }
        } else {
            game.OnWatchVideo(adPlacementName);
        }

        var analytics = FindObjectOfType<AnalyticsWrapper>();
        if (analytics != null) {
            var parameters = new Dictionary<string, object>();

            var blocks = GameObject.FindObjectOfType<UI_BlockCounter>();
            if(blocks != null) {
                parameters.Add("BLOCKS_REMAINING", blocks.Remaining);
            }

            var levels = GameObject.FindObjectOfType<Levels>();
            var inGameLevel = levels != null ? levels.InGameLevel : null;
            if(inGameLevel != null) {
                parameters.Add("LEVEL_NAME", inGameLevel.name);
            }

            var stars = inGameLevel != null ? inGameLevel.GetComponent<Stars>() : null;
            if(stars != null) {
                parameters.Add("STARS", stars.AchievedThisGame);
            }

            // Block-quality statistics are recorded only for levels scored by broken blocks.
            if(inGameLevel != null && inGameLevel.blocksBrokenScoring) {
                var streaks = FindObjectOfType<Streaks>();
                if(streaks != null) {
                    parameters.Add("PERFECT_BLOCKS", streaks.PerfectBlocks);
                    parameters.Add("GREAT_BLOCKS", streaks.GreatBlocks);
                    parameters.Add("OK_BLOCKS", streaks.OkBlocks);
                    parameters.Add("SLOW_BLOCKS", streaks.SlowBlocks);
                    parameters.Add("LONGEST_STREAK", streaks.HighestStreak);
                    parameters.Add("AVERAGE_BREAK_TIME", streaks.AverageBreakTime);
                    if(stars != null) {
                        parameters.Add("SUPER_ACHIEVED", stars.SuperAchieved);
                    }
                }
            }

            if (reviveWithCoins) {
                parameters.Add("TOTAL_COINS", totalCurrency.Total);
                analytics.LogGenericEvent("ON_COIN_REVIVE", parameters);
            } else {
                analytics.LogGenericEvent("ON_VIDEO_REVIVE", parameters);
            }
        }
    }

    /// <summary>
    /// Runs reviveTime seconds after a coin payment and does nothing if no Game exists by then.
    /// </summary>
    private void CoinRevive() {
        var game = GameObject.FindObjectOfType<Game>();
        if(game == null) {
            return;
        }
        game.OnLevelCoinRevive();
    }

    /// <summary>
    /// Takes the first TotalCurrency whose currencyReference is the same object. If none is found,
    /// totalCurrency stays null and coins are never offered.
    /// </summary>
    private void ResolveCurrency() {
        if(currencyReference == null) {
            return;
        }
        var currencies = FindObjectsOfType<TotalCurrency>();
        foreach(var currency in currencies) {
            if(currency.currencyReference == currencyReference) {
                totalCurrency = currency;
                break;
            }
        }
    }
}
