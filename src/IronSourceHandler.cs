using UnityEngine;

/// <summary>
/// Joins the IronSource SDK to the game: banners for BannerAd components, interstitials and
/// rewarded videos. Ad outcomes go to Game (OnVideoWatched, OnInterstitialWatched) and to the Ad
/// components that log them to analytics. Placement keys are resolved through the split test
/// handler, falling back to the Ad component's default placement name.
/// </summary>
public class IronSourceHandler : MonoBehaviour
{
    public string appKey;
    public Ad rewardedVideoAd;
    public Interstitial interstitialAd;

    private bool videoRewarded = false;
    private BannerAd banner;

    public bool RewardedVideoAvailable { get { return IronSource.Agent.isRewardedVideoAvailable(); } }
    public bool InterstitialReady { get { return IronSource.Agent.isInterstitialReady(); } }

    private void Awake()
    {
        IronSource.Agent.init(appKey);

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoAdClickedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
        IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
        IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
    }

    private void OnDestroy()
    {
        IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdClickedEvent -= RewardedVideoAdClickedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialAdShowFailedEvent;
        IronSourceEvents.onBannerAdLoadedEvent -= BannerAdLoadedEvent;
        IronSourceEvents.onBannerAdLoadFailedEvent -= BannerAdLoadFailedEvent;
        IronSourceEvents.onBannerAdClickedEvent -= BannerAdClickedEvent;
    }

    /// <summary>
    /// Sets and returns the ad's placement: the remote config value for the key once the split
    /// test is resolved; an empty value or key gives the ad's default placement name.
    /// </summary>
    private string ResolvePlacement(Ad ad, string placementKey)
    {
        SplitTestHandler splitTestHandler = FindObjectOfType<SplitTestHandler>();
        string placement = "";
        if (splitTestHandler != null && splitTestHandler.IsResolved && placementKey.Length > 0)
        {
            placement = splitTestHandler.GetStringValue(placementKey);
        }

        ad.resolvedPlacement = placement.Length > 0 ? placement : ad.defaultPlacementName;
        return ad.resolvedPlacement;
    }

    public void LoadBannerAd(BannerAd banner)
    {
        this.banner = banner;
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, banner.position, ResolvePlacement(banner, banner.placementKey));
    }

    public void SetBannerAdVisibility(BannerAd banner, bool visible)
    {
        // The SDK keeps a single banner, so the last call wins whichever component made it.
        if (visible)
        {
            IronSource.Agent.displayBanner();
        }
        else
        {
            IronSource.Agent.hideBanner();
        }
    }

    public void LoadInterstitial()
    {
        IronSource.Agent.loadInterstitial();
    }

    public void ShowInterstitial(string placementKey)
    {
        IronSource.Agent.showInterstitial(ResolvePlacement(interstitialAd, placementKey));
    }

    public void Watch(string placementKey)
    {
        IronSource.Agent.showRewardedVideo(ResolvePlacement(rewardedVideoAd, placementKey));
    }

    private void RewardedVideoAdOpenedEvent()
    {
        rewardedVideoAd.OnWatch();
    }

    private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        videoRewarded = true;
    }

    private void RewardedVideoAdClickedEvent(IronSourcePlacement placement)
    {
        rewardedVideoAd.OnClicked();
    }

    /// <summary>
    /// The reward arrives before the close, so closing without it counts as a failed watch.
    /// </summary>
    private void RewardedVideoAdClosedEvent()
    {
        bool success = videoRewarded;
        videoRewarded = false;

        if (success)
        {
            rewardedVideoAd.OnWatchSuccess();
        }
        else
        {
            rewardedVideoAd.OnWatchFail();
        }

        Game game = FindObjectOfType<Game>();
        if (game != null)
        {
            game.OnVideoWatched(success);
        }
    }

    private void InterstitialAdShowSucceededEvent()
    {
        interstitialAd.OnWatch();
    }

    private void InterstitialAdClickedEvent()
    {
        interstitialAd.OnClicked();
    }

    private void InterstitialAdClosedEvent()
    {
        interstitialAd.OnWatchSuccess();

        Game game = FindObjectOfType<Game>();
        if (game != null)
        {
            game.OnInterstitialWatched(true);
        }
    }

    /// <summary>
    /// A failed show still ends the interstitial, so whoever waits on it goes on.
    /// </summary>
    private void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("Interstitial failed to show: " + error.getDescription());
        interstitialAd.OnWatchFail();

        Game game = FindObjectOfType<Game>();
        if (game != null)
        {
            game.OnInterstitialWatched(false);
        }
    }

    // The banner shows once loaded, so the load is its impression.
    private void BannerAdLoadedEvent()
    {
        if (banner != null)
        {
            banner.OnWatch();
        }
    }

    private void BannerAdLoadFailedEvent(IronSourceError error)
    {
        Debug.Log("Banner failed to load: " + error.getDescription());
        if (banner != null)
        {
            banner.OnWatchFail();
        }
    }

    private void BannerAdClickedEvent()
    {
        if (banner != null)
        {
            banner.OnClicked();
        }
    }
}
