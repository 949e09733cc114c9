/*
 * Boots the game and plays levels to check the ad flows (revive video, banner, interstitial
 * check), the values remote config and split tests serve, and how debug addresses override them.
 * Also covered: additive scene loading from a config, analytics event parameters, and quitting
 * through the fade or at once. Ads are driven through IronSource.Agent's setters and events, and
 * each test reads the events logged under a name. Remote config is read from remote.json in the
 * data folder before Boot, or left to the defaults when the fetch fails.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Ads, remote config and split tests, analytics, scene loading and transitions, through
/// the start's scenes.
/// </summary>
public class ServicesTests : GameTest
{
    /// <summary>
    /// Enters the ad check state again by hand on layer 0 and returns the animator's done flag;
    /// true means play continues without waiting for an ad.
    /// </summary>
    static bool AdCheckDone(LevelFlow flow)
    {
        var state = flow.Get<AdCheckState>();
        state.OnStateEnter(flow.Animator, flow.Animator.GetCurrentAnimatorStateInfo(0), 0);
        return flow.Animator.GetBool("AdCheckState_done");
    }

    [Fact]
    public void ReviveVideoPlaysOnlyWhenAvailableAndRevivesThroughTheFade()
    {
        PlayerPrefs.SetInt("Level 1_firstTime", 0);
        Scenes.Boot();
        var flow = PlayLevel(1);
        // 1.5 s lets the level's first blocks arrive before the presses.
        Scenes.Wait(1.5f);
        for (int i = 0; i < 3; i++)
        {
            Scenes.Press("yellow");
            Scenes.Wait(0.3f);
        }
        // The presses end in the Failure state within 3 s, which opens the revive offer.
        Assert.True(Scenes.WaitFor(() => flow.State == "Failure", 3));
        var revive = Find<UI_OnTimeUp>().waveRestart;
        var unavailable = Find<UI_VideoUnavailable>();
        var fade = Find<UI_Transition>().GetComponent<Animator>();

        // No video: the message shows for its time, nothing fades, the fail stays.
        Scenes.Run(revive.OnWaveRestart);
        Assert.True(unavailable.enabled);
        Assert.True(unavailable.message.activeSelf);
        Assert.False(fade.IsTriggerSet("FadeToBlack"));
        Assert.False(IronSource.Agent.RewardedVideoShowing);
        // The message is gone after 2.1 s and the level stays failed.
        Scenes.Wait(2.1f);
        Assert.False(unavailable.message.activeSelf);
        Assert.Equal("Failure", flow.State);

        IronSource.Agent.SetRewardedVideoAvailable(true);
        // With a video available, the revive fades to black and shows the video on the default
        // placement.
        Scenes.Run(revive.OnWaveRestart);
        Assert.True(fade.IsTriggerSet("FadeToBlack"));
        Assert.Equal("DefaultRewardedVideo", IronSource.Agent.RewardedVideoPlacement);
        Scenes.Run(IronSource.Agent.ClickAd);
        // A rewarded finish fades back from black, returns to the Wave state within 1 s and
        // restores one heart.
        Scenes.Run(() => IronSource.Agent.FinishRewardedVideo(true));
        Assert.True(fade.IsTriggerSet("FadeFromBlack"));
        Assert.True(Scenes.WaitFor(() => flow.State == "Wave", 1));
        Assert.True(Find<Game>().RewardedAdWatched);
        Assert.Equal(1, Find<Levels>().InGameLevel.GetComponent<Hearts>().Remaining);

        // Impression, click and success are each logged exactly once, all with the default
        // placement.
        foreach (var name in new[] { "EVENT_NAME_AD_IMPRESSION", "EVENT_NAME_AD_CLICK", "AD_WATCH_SUCCESS" })
        {
            var e = Assert.Single(Events(name));
            Assert.Equal("DefaultRewardedVideo", e.parameters["PLACEMENT"]);
        }
        Assert.Equal("Level 1", Events("ON_VIDEO_REVIVE").Last().parameters["LEVEL_NAME"]);
    }

    [Fact]
    public void BannerLoadsOnceTheSplitTestResolvesAndFollowsShow()
    {
        Scenes.Boot();
        var banner = Find<BannerAd>();
        // One banner load is asked for at boot, at the bottom and shown.
        Assert.Equal(1, IronSource.Agent.BannerLoads);
        Assert.Equal("Bottom_Banner", IronSource.Agent.BannerPlacement);
        Assert.Equal(IronSourceBannerPosition.BOTTOM, IronSource.Agent.BannerPosition);
        Assert.True(IronSource.Agent.BannerShown);
        // The stand-in has no banner to give: the load fails and is logged.
        var fail = Assert.Single(Events("AD_WATCH_FAIL"));
        Assert.Equal("banner", fail.parameters["AD_TYPE"]);
        Assert.Equal("Bottom_Banner", fail.parameters["PLACEMENT"]);

        // Clearing show hides the banner within 0.1 s and setting it shows it again, without a
        // second load.
        banner.show = false;
        Scenes.Wait(0.1f);
        Assert.False(IronSource.Agent.BannerShown);
        banner.show = true;
        Scenes.Wait(0.1f);
        Assert.True(IronSource.Agent.BannerShown);
        Assert.Equal(1, IronSource.Agent.BannerLoads);

        // A banner that loads is an impression; a tap on it a click.
        IronSource.Agent.SetBannerAvailable(true);
        // Loading with a banner available logs one banner impression, and the tap one click.
        Scenes.Run(() => Find<IronSourceHandler>().LoadBannerAd(banner));
        Scenes.Run(IronSource.Agent.ClickAd);
        Assert.Equal("banner", Assert.Single(Events("EVENT_NAME_AD_IMPRESSION")).parameters["AD_TYPE"]);
        Assert.Single(Events("EVENT_NAME_AD_CLICK"));
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void AdCheckStateTakesEachExit()
    {
        Boot(2);
        // First check of the session: skipped, and the session is no longer new.
        var flow = PlayLevel(2);
        Assert.False(Find<Levels>().NewSession);
        Assert.Equal(0, IronSource.Agent.InterstitialLoads);
        // Level 2 began the interstitials; without that, none is asked for.
        Assert.Equal("true", PlayerPrefs.GetString("beginInterstitials"));
        // With beginInterstitials "false" the check is done at once and loads nothing.
        PlayerPrefs.SetString("beginInterstitials", "false");
        Assert.True(AdCheckDone(flow));
        Assert.Equal(0, IronSource.Agent.InterstitialLoads);
        PlayerPrefs.SetString("beginInterstitials", "true");

        // A rewarded video was just watched: no interstitial.
        var game = Find<Game>();
        IronSource.Agent.SetRewardedVideoAvailable(true);
        // A watched rewarded video makes the next check done without an interstitial.
        Scenes.Run(() => game.OnWatchVideo("rewardedAdPlacement"));
        Scenes.Run(() => IronSource.Agent.FinishRewardedVideo(true));
        Assert.True(AdCheckDone(flow));
        Assert.Equal(0, IronSource.Agent.InterstitialLoads);

        // None ready: one is loaded for later and play goes on.
        game.ResetAdWatch();
        Assert.True(AdCheckDone(flow));
        Assert.Equal(1, IronSource.Agent.InterstitialLoads);

        // One ready: shown, and play goes on only when it has been watched.
        IronSource.Agent.SetInterstitialLoaded(true);
        // A loaded interstitial is shown on the default placement and the check waits; finishing
        // it sets the done flag.
        Assert.False(AdCheckDone(flow));
        Assert.True(IronSource.Agent.InterstitialShowing);
        Assert.Equal("DefaultInterstitial", IronSource.Agent.InterstitialPlacement);
        Scenes.Run(IronSource.Agent.FinishInterstitial);
        Assert.True(flow.Animator.GetBool("AdCheckState_done"));
        // Exactly one impression and one success are logged as interstitial.
        Assert.Single(Events("EVENT_NAME_AD_IMPRESSION"), e => e.parameters["AD_TYPE"].Equals("interstitial"));
        Assert.Single(Events("AD_WATCH_SUCCESS"), e => e.parameters["AD_TYPE"].Equals("interstitial"));
    }

    [Fact]
    public void RemoteConfigSyncsTheDefaultsWhenTheFetchFailsAndDebugOverridesTheEffects()
    {
        Scenes.Boot();
        var split = Find<SplitTestHandler>();
        Assert.True(split.IsResolved);
        // The fetch failed, so the values served are the defaults, synced into each handler's
        // config object.
        Assert.False(RemoteConfigManager.Instance.HasFetchedValues);
        Assert.Equal("DefaultRewardedVideo", split.GetStringValue("rewardedAdPlacement"));
        Assert.Equal("projectile", ((ImpactEffectConfigObject)split.GetConfigObject("impactEffectHandler")).ImpactEffect);
        Assert.Equal("explosion", ((SmashEffectConfigObject)split.GetConfigObject("smashEffectHandler")).SmashEffect);
        var scenes = (LoadSceneConfigObject)split.GetConfigObject("sceneLoadingHandler");
        Assert.Equal("Assets/Scenes/LevelsSingleWave.unity", scenes.sceneMap["levelScene"]);
        var rewards = ((DailyRewardsRemoteConfigObject)split.GetConfigObject("dailyRewardsHandler")).dailyRewards;
        // Seven rewards with a seventh key means the rewards are keyed by day and not read by a
        // 0-based position.
        Assert.Equal(7, rewards.Count);
        Assert.Equal("Generic Neon", rewards[7].name);
        // DefaultConfig has no replay upload entry: that object stays unserved.
        Assert.Null(split.GetConfigObject("replayUploadHandler"));

        PlayLevel(1);
        var impact = Find<UI_ImpactEffect>();
        // The projectile effect turns on the first impact object and the stretch platform.
        Assert.Equal(new[] { true, false }, impact.impactEffects.Select(e => e.activeSelf));
        Assert.True(impact.stretchPlatform.gameObject.activeSelf);
        Assert.Equal("Explosion", Find<SmashEffectManager>().SmashOverride.name);

        var debug = Find<DebugManager>();
        // The smash override changes at once; the impact effect only after the level is loaded
        // again.
        debug.AssignConfigAddress(DebugManager.impactPrefab, "sparks");
        debug.AssignConfigAddress(DebugManager.smashPrefab, "Shatter");
        Assert.Equal("Shatter", Find<SmashEffectManager>().SmashOverride.name);
        Scenes.Run(Find<Game>().OnQuit);
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu", 2));
        PlayLevel(1);
        impact = Find<UI_ImpactEffect>();
        // After the reload, sparks turns on the second impact object and the split platform
        // instead of the stretch one.
        Assert.Equal(new[] { false, true }, impact.impactEffects.Select(e => e.activeSelf));
        Assert.True(impact.splitPlatform.gameObject.activeSelf);
        Assert.False(impact.stretchPlatform.gameObject.activeSelf);
    }

    [Fact]
    public void APublishedValueReplacesTheDefaultButAnEntryOfAnotherVersionIsNotProcessed()
    {
        // A plain published value and version-1 impact data are used, and the version-2 smash
        // entry is not processed.
        File.WriteAllText(Path.Combine(dataDir, "remote.json"), "{\"rewardedAdPlacement\":\"Published_RV\"," +
            "\"impactEffectHandler\":{\"data\":[{\"version\":1,\"data\":{\"impactEffect\":\"sparks\"}}]}," +
            "\"smashEffectHandler\":{\"data\":[{\"version\":2,\"data\":{\"smashEffect\":\"shatter\"}}]}}");
        Boot();
        var split = Find<SplitTestHandler>();
        Assert.True(split.IsResolved);
        Assert.True(RemoteConfigManager.Instance.HasFetchedValues);
        Assert.Equal("Published_RV", split.GetStringValue("rewardedAdPlacement"));
        Assert.Equal("sparks", ((ImpactEffectConfigObject)split.GetConfigObject("impactEffectHandler")).ImpactEffect);
        // Only version 2 is published for the smash effect; the object supports version 1.
        var smash = RemoteConfigManager.Instance.remoteConfigs.OfType<SmashEffectConfigObject>().Single();
        // Left unprocessed, the smash object is not initialised and not served, so no smash
        // override is set.
        Assert.False(smash.IsInitialised);
        Assert.True(string.IsNullOrEmpty(smash.SmashEffect));
        Assert.Null(split.GetConfigObject("smashEffectHandler"));

        PlayLevel(1);
        // The published sparks value turns on the second impact object.
        Assert.Equal(new[] { false, true }, Find<UI_ImpactEffect>().impactEffects.Select(e => e.activeSelf));
        Assert.Null(Find<SmashEffectManager>().SmashOverride);
    }

    [Fact]
    public void LoadSceneAddsItsSceneOnEnableThroughTheSplitTestOrDebugAndUnloadsOnDisable()
    {
        // Builders give each scene path an object to find once the scene is loaded.
        SceneManager.RegisterBuilder("SvcExtra", () => new GameObject("Extra"));
        SceneManager.RegisterBuilder("SvcDebug", () => new GameObject("Debug Scene"));
        Scenes.Boot();
        SceneManager.RegisterBuilder("LevelsSingleWave", () => new GameObject("Single Wave"));
        var holder = new GameObject("Loader");
        // The holder is inactive while the component is added, so OnEnable loads only once the
        // scene path is set.
        holder.SetActive(false);
        var loader = holder.AddComponent<LoadScene>();
        loader.scene = "Assets/Scenes/SvcExtra.unity";
        holder.SetActive(true);
        Scenes.Wait(0.05f);
        Assert.NotNull(GameObject.Find("Extra"));
        Assert.NotNull(Find<UI_Levels>());
        // The scene loads additively: the menu stays and is still the current scene.
        Assert.Equal("MainMenu", SceneManager.CurrentScene);
        // Disabling unloads the added scene.
        holder.SetActive(false);
        Scenes.Wait(0.05f);
        Assert.Null(GameObject.Find("Extra"));
        Assert.NotNull(Find<UI_Levels>());

        // The split test maps the scene config to another scene.
        loader.overrideConfig = DebugManager.levelScene;
        loader.unloadOnDisable = false;
        holder.SetActive(true);
        Scenes.Wait(0.05f);
        Assert.NotNull(GameObject.Find("Single Wave"));
        Assert.Null(GameObject.Find("Extra"));
        // A debug address wins over the split test.
        Find<DebugManager>().AssignConfigAddress(DebugManager.levelScene, "Assets/Scenes/SvcDebug.unity");
        holder.SetActive(false);
        holder.SetActive(true);
        Scenes.Wait(0.05f);
        Assert.NotNull(GameObject.Find("Debug Scene"));
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void AnalyticsLogsTheSceneEventAndTheQuitAndNothingWithoutAWrapper()
    {
        Scenes.Boot();
        PlayLevel(1);
        var ui = new GameObject("Event").AddComponent<UI_AnalyticEvent_CurrentLevelAndWave>();
        ui.eventName = "ON_TEST";
        // Three keys and two values: the key with no value is logged as an empty string.
        ui.keys.AddRange(new[] { "SOURCE", "LEVEL_NAME", "EXTRA" });
        ui.values.AddRange(new[] { "test", "x" });
        Scenes.Run(ui.Trigger);
        // The current level and wave values are added to the event, but FAIL_CONDITION is not.
        var p = Assert.Single(Events("ON_TEST")).parameters;
        Assert.Equal("test", p["SOURCE"]);
        Assert.Equal("", p["EXTRA"]);
        Assert.Equal("Level 1", p["LEVEL_NAME"]);
        Assert.Equal(0, p["STARS"]);
        Assert.Equal(3, p["HEARTS"]);
        Assert.Equal("Wave 1", p["WAVE_NAME"]);
        Assert.Equal(1, p["WAVE_NUMBER"]);
        Assert.Equal(0, p["TOTAL_STARS"]);
        Assert.False(p.ContainsKey("FAIL_CONDITION"));

        // The home button logs the quit with the level and hearts, then returns to the menu.
        Scenes.Run(Find<UI_Home>().Trigger);
        var quit = Assert.Single(Events("ON_GAME_QUIT")).parameters;
        Assert.Equal("Level 1", quit["LEVEL_NAME"]);
        Assert.Equal(3, quit["HEARTS"]);
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu", 2));

        var wrapper = Find<AnalyticsWrapper>();
        // The destroyed wrapper's events list is still read below, so it can show that nothing
        // more was added.
        Object.Destroy(wrapper);
        Scenes.Wait(0.05f);
        ui = new GameObject("Event").AddComponent<UI_AnalyticEvent_CurrentLevelAndWave>();
        ui.fireOnStart = true;
        ui.eventName = "ON_TEST";
        Scenes.Wait(0.05f);
        // With no wrapper present, the event fired on start is not logged, so the one ON_TEST from
        // before is all the list holds.
        Assert.Single(wrapper.events.Where(e => e.name == "ON_TEST"));
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void QuitFadesToTheMenuInRealTimeOrLoadsAtOnceWithoutATransition()
    {
        Scenes.Boot();
        PlayLevel(1);
        // The time scale is 0, yet the fade runs in real time: after 0.4 s the level is still
        // current and after 0.6 s the menu is.
        Time.timeScale = 0f;
        Scenes.Run(Find<Game>().OnQuit);
        Assert.True(Find<UI_Transition>().GetComponent<Animator>().IsTriggerSet("FadeToBlack"));
        Scenes.Wait(0.4f);
        Assert.Equal("Level", SceneManager.CurrentScene);
        Scenes.Wait(0.2f);
        Assert.Equal("MainMenu", SceneManager.CurrentScene);
        Time.timeScale = 1f;

        PlayLevel(1);
        // With no transition present, quitting loads the menu within one frame.
        Object.Destroy(Find<UI_Transition>());
        Scenes.Wait(0.05f);
        Scenes.Run(Find<Game>().OnQuit);
        Engine.Tick(Frame);
        Assert.Equal("MainMenu", SceneManager.CurrentScene);

        // UI_LoadScene reloads its scene after the fade.
        var menu = Find<UI_Levels>();
        var reload = new GameObject("Reload").AddComponent<UI_LoadScene>();
        reload.sceneName = "Assets/Scenes/MainMenu.unity";
        // The reload fades out first, then replaces the menu; the old UI_Levels compares as
        // destroyed and a new one exists.
        Scenes.Run(reload.Load);
        Assert.True(Find<UI_Transition>().GetComponent<Animator>().IsTriggerSet("FadeToBlack"));
        Scenes.Wait(0.6f);
        Assert.False(menu);
        Assert.NotNull(Find<UI_Levels>());
        Assert.Equal("", errors.ToString());
    }
}
