/*
 * Restarts the current level and charges an interstitial ad for some retries. A new session starts
 * at once. Otherwise the retries count kept in PlayerPrefs decides whether the retry is free, with
 * a cap of 2 until a retry ad has been seen and 4 afterwards. Beyond the cap an interstitial is
 * shown if one is ready, and the level starts once it has been watched; if none is ready, one is
 * requested and the level starts anyway.
 */
using UnityEngine;


using TMPro;

public class RetryLevelState : BaseGameState
{
    /// <summary>
    /// PlayerPrefs keys; both values are stored as floats.
    /// </summary>
    private static string retries = "retries";
    private static string seenRetryAd = "seenRetryAd";

    /// <summary>
    /// Copy of the stored count taken on entry. The free-retry increment writes PlayerPrefs, not
    /// this field.
    /// </summary>
    public float retryCount;
    private float freeRetryCap;  

    public string adPlacementKey = string.Empty;

    private void OnDestroy()
    {
        Game game = FindObjectOfType<Game>();
        if(game != null)
        {
            game.OnInterstitialWatchedEvent -= Game_OnInterstitialWatchedEvent;
        }
    }

    protected override void OnEnter()
    {
        RetryCapSetup();
        // Example with no ad seen and a cap of 2: stored counts of 0 and 1 give free retries and
        // leave 1 and 2 stored. A stored 2 is not below 2, so an ad is due.
        retryCount = PlayerPrefs.GetFloat(retries);
        Levels levels = FindObjectOfType<Levels>();

        if (levels == null || levels.InGameLevel == null)
        {
            return;
        }
        
        //Start the level
        if(levels.NewSession)
        {
            levels.OnStartLevel(levels.InGameLevel, true);
        }
        else
        {
            //Check this is a free retry
            if (retryCount < freeRetryCap)
            {
                //This is a free retry - add to the retries
                PlayerPrefs.SetFloat(retries, PlayerPrefs.GetFloat(retries) + 1);

                //Start the level
                levels.OnStartLevel(levels.InGameLevel, true);
            }
            else // Not a free retry, show an interstitial when one is ready
            {
                IronSourceHandler iron = FindObjectOfType<IronSourceHandler>();
                Game game = FindObjectOfType<Game>();
                if (!iron.InterstitialReady)
                {
                    iron.LoadInterstitial();
                    levels.OnStartLevel(levels.InGameLevel, true);
                }
                else
                {
                    // Hooked only on the ad path; OnExit or OnDestroy removes it.
                    game.OnInterstitialWatchedEvent += Game_OnInterstitialWatchedEvent;
                    iron.ShowInterstitial(adPlacementKey);
                }
            }
        }        
    }

    /// <summary>
    /// Runs after the ad whatever success says. It records that a retry ad was seen, which raises
    /// the cap from the next entry, resets the count to 0 and starts the level.
    /// </summary>
    private void Game_OnInterstitialWatchedEvent(bool success)
    {
        Levels levels = FindObjectOfType<Levels>();
        if (levels == null || levels.InGameLevel == null)
        {
            return;
        }

        if (PlayerPrefs.GetFloat(seenRetryAd) == 0)
        {
            PlayerPrefs.SetFloat(seenRetryAd, 1);
        }

        PlayerPrefs.SetFloat(retries, 0);
        //Start the level
        levels.OnStartLevel(levels.InGameLevel, true);
    }

    /// <summary>
    /// The seenRetryAd value is only ever set to 1 and lives in PlayerPrefs, so the larger cap
    /// carries over between sessions.
    /// </summary>
    private void RetryCapSetup()
    {
        if (PlayerPrefs.GetFloat(seenRetryAd) != 0)
        {
            freeRetryCap = 4f;
        }
        else
        {
            freeRetryCap = 2f;
        }
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnExit()
    {
        // Leaving unhooks the handler, as destroying does.
        OnDestroy();
    }
}
