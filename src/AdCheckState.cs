/*
 * Animator state that decides whether to show an interstitial ad. On entry it clears
 * AdCheckState_done, then sets it true at once and returns whenever the ad is skipped. Otherwise
 * it subscribes to the Game's interstitial-watched event and shows the ad, and the flag is set
 * only when that event fires. Exit and destroy both unsubscribe.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdCheckState : BaseGameState
{
    public string adPlacementKey = string.Empty;

    protected override void OnEnter()
    {
        SetStateFlag("AdCheckState_done", false);

        Levels levels = FindObjectOfType<Levels>();
        if (levels != null && levels.NewSession) {
            // The new-session marker is consumed here, so only the first entry after it is set
            // skips for this reason.
            levels.NewSession = false;
            SetStateFlag("AdCheckState_done", true);
            return;
        }

        if (UnityEngine.PlayerPrefs.GetString("beginInterstitials", "false") == "false") {
            SetStateFlag("AdCheckState_done", true);
            return;
        }

        Game game = FindObjectOfType<Game>();
        if (game == null || game.RewardedAdWatched)
        {
            SetStateFlag("AdCheckState_done", true);
            return;
        }

        IronSourceHandler ad = FindObjectOfType<IronSourceHandler>();
        if (ad == null)
        {
            SetStateFlag("AdCheckState_done", true);
            return;
        }

        if (!ad.InterstitialReady)
        {
            ad.LoadInterstitial();
            SetStateFlag("AdCheckState_done", true);
            return;
        }

        game.OnInterstitialWatchedEvent += Game_OnInterstitialWatchedEvent;
        ad.ShowInterstitial(adPlacementKey);
    }

    void Game_OnInterstitialWatchedEvent(bool success)
    {
        // The success value is ignored, so a failed ad still completes the state.
        SetStateFlag("AdCheckState_done", true);
    }

    protected override void OnUpdate() { }

    // Leaving unhooks the handler, as destroying does.
    protected override void OnExit() { OnDestroy(); }

    private void OnDestroy() {
        Game game = FindObjectOfType<Game>();
        if (game != null)
        {
            game.OnInterstitialWatchedEvent -= Game_OnInterstitialWatchedEvent;
        }
    }
}
