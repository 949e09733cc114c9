// Stands in for the IronSource ads SDK (global namespace, as the SDK is used). No ad ever loads here: no
// interstitial is ready and no rewarded video is available, and asking to show one does nothing. Only a test's
// own call makes an ad available and ends it:
//   IronSource.Agent.SetRewardedVideoAvailable(bool)  - isRewardedVideoAvailable answers this
//   IronSource.Agent.SetInterstitialLoaded(bool)      - isInterstitialReady answers this
//   IronSource.Agent.SetBannerAvailable(bool)         - loadBanner answers onBannerAdLoadedEvent (else onBannerAdLoadFailedEvent)
//   IronSource.Agent.FinishRewardedVideo(bool rewarded) - ends the showing video: raises onRewardedVideoAdRewardedEvent
//                                                       (if rewarded), then onRewardedVideoAdClosedEvent; no longer available
//   IronSource.Agent.FinishInterstitial()             - ends the showing interstitial: raises onInterstitialAdClosedEvent; no longer ready
//   IronSource.Agent.ClickAd()                        - raises the clicked event of the ad showing
//   IronSource.Reset()                                - a fresh agent (nothing available, nothing recorded), between tests
// Showing an available ad raises its opened / show-succeeded event at once; showing an interstitial that is not
// ready raises onInterstitialAdShowFailedEvent. The agent records what it was
// asked: BannerLoads, BannerPlacement, BannerPosition, BannerShown, InterstitialLoads,
// RewardedVideoPlacement / InterstitialPlacement (last shown), RewardedVideoShowing / InterstitialShowing.
using System;

public enum IronSourceBannerPosition { TOP, BOTTOM }

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize();
}

public class IronSourcePlacement
{
    readonly string placementName;

    public IronSourcePlacement(string placementName) { this.placementName = placementName; }

    public string getPlacementName() { return placementName; }
}

public class IronSourceError
{
    readonly string description;

    public IronSourceError(string description) { this.description = description; }

    public string getDescription() { return description; }
}

public static class IronSourceEvents
{
    public static Action onRewardedVideoAdOpenedEvent;
    public static Action onRewardedVideoAdClosedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;
    public static Action onInterstitialAdShowSucceededEvent;
    public static Action onInterstitialAdClosedEvent;
    public static Action onInterstitialAdClickedEvent;
    public static Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static Action onBannerAdLoadedEvent;
    public static Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static Action onBannerAdClickedEvent;
}

public class IronSource
{
    public static IronSource Agent { get; private set; } = new IronSource();

    public static void Reset() { Agent = new IronSource(); }

    public int BannerLoads;
    public string BannerPlacement;
    public IronSourceBannerPosition BannerPosition;
    public bool BannerShown;
    public int InterstitialLoads;
    public string RewardedVideoPlacement;
    public string InterstitialPlacement;
    public bool RewardedVideoShowing;
    public bool InterstitialShowing;

    bool videoAvailable;
    bool interstitialReady;
    bool bannerAvailable;

    public void init(string appKey) { }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position, string placementName)
    {
        BannerLoads++;
        BannerPosition = position;
        BannerPlacement = placementName;
        if (bannerAvailable) IronSourceEvents.onBannerAdLoadedEvent?.Invoke();
        else IronSourceEvents.onBannerAdLoadFailedEvent?.Invoke(new IronSourceError("No banner to load here"));
    }

    public void displayBanner() { BannerShown = true; }

    public void hideBanner() { BannerShown = false; }

    public void loadInterstitial() { InterstitialLoads++; }

    public bool isInterstitialReady() { return interstitialReady; }

    public void showInterstitial(string placementName)
    {
        if (!interstitialReady)
        {
            IronSourceEvents.onInterstitialAdShowFailedEvent?.Invoke(new IronSourceError("No interstitial ready"));
            return;
        }
        InterstitialPlacement = placementName;
        InterstitialShowing = true;
        IronSourceEvents.onInterstitialAdShowSucceededEvent?.Invoke();
    }

    public bool isRewardedVideoAvailable() { return videoAvailable; }

    public void showRewardedVideo(string placementName)
    {
        if (!videoAvailable)
            return;
        RewardedVideoPlacement = placementName;
        RewardedVideoShowing = true;
        IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke();
    }

    // Test-only calls (see the top of the file).
    public void SetRewardedVideoAvailable(bool available) { videoAvailable = available; }

    public void SetInterstitialLoaded(bool loaded) { interstitialReady = loaded; }

    public void SetBannerAvailable(bool available) { bannerAvailable = available; }

    public void FinishRewardedVideo(bool rewarded)
    {
        if (!RewardedVideoShowing)
            return;
        RewardedVideoShowing = false;
        videoAvailable = false;
        if (rewarded) IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement(RewardedVideoPlacement));
        IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke();
    }

    public void FinishInterstitial()
    {
        if (!InterstitialShowing)
            return;
        InterstitialShowing = false;
        interstitialReady = false;
        IronSourceEvents.onInterstitialAdClosedEvent?.Invoke();
    }

    public void ClickAd()
    {
        if (RewardedVideoShowing) IronSourceEvents.onRewardedVideoAdClickedEvent?.Invoke(new IronSourcePlacement(RewardedVideoPlacement));
        else if (InterstitialShowing) IronSourceEvents.onInterstitialAdClickedEvent?.Invoke();
        else if (BannerShown) IronSourceEvents.onBannerAdClickedEvent?.Invoke();
    }
}
