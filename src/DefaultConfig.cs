/*
 * Builds a fixed table of default remote-config values keyed by parameter name. Every value is a
 * string: some are plain (placement names, a state name, "false") and some are JSON. The *Handler
 * entries hold a "data" list of numbered versions, each with its own data block, so a variant can
 * be picked by version. For example, version 2 of dailyRewardsHandler gives "Rewards/Cash Xylo" on
 * day 3, where version 1 gives "Rewards/100 Coins".
 */
using System.Collections.Generic;

public class DefaultConfig 
{
    /// <summary>
    /// Filled once by the static constructor. It is typed object, though every value added below is
    /// a string.
    /// </summary>
    public static Dictionary<string, object> Parameters;
    /// <summary>
    /// Runs before the first use of DefaultConfig. Dictionary.Add throws on a repeated key, so a
    /// duplicate name here makes the type fail to initialise.
    /// </summary>
    static DefaultConfig()
    {
        var parameters = new Dictionary<string, object>();

        // DailyRewards
        parameters.Add("dailyRewardsConfig", "{\"rewards\":[{\"day\":1,\"item\":\"Rewards/100 Coins\"},{\"day\":2,\"item\":\"Rewards/200 Coins\"},{\"day\":3,\"item\":\"Rewards/100 Coins\"},{\"day\":4,\"item\":\"Rewards/200 Coins\"},{\"day\":5,\"item\":\"Rewards/300 Coins\"},{\"day\":6,\"item\":\"Rewards/500 Coins\"},{\"day\":7,\"item\":\"Rewards/Generic Neon\"}]}");
        // A string, not a bool, so readers must parse it or compare it as text.
        parameters.Add("dailyRewards", "false");

        // Daily Reward AB
        parameters.Add("dailyRewardsHandler", "{\"data\":[{\"version\":1,\"data\":{\"rewards\":[{\"day\":1,\"item\":\"Rewards/100 Coins\"},{\"day\":2,\"item\":\"Rewards/200 Coins\"},{\"day\":3,\"item\":\"Rewards/100 Coins\"},{\"day\":4,\"item\":\"Rewards/200 Coins\"},{\"day\":5,\"item\":\"Rewards/300 Coins\"},{\"day\":6,\"item\":\"Rewards/500 Coins\"},{\"day\":7,\"item\":\"Rewards/Generic Neon\"}]}},{\"version\":2,\"data\":{\"rewards\":[{\"day\":1,\"item\":\"Rewards/100 Coins\"},{\"day\":2,\"item\":\"Rewards/200 Coins\"},{\"day\":3,\"item\":\"Rewards/Cash Xylo\"},{\"day\":4,\"item\":\"Rewards/300 Coins\"},{\"day\":5,\"item\":\"Rewards/400 Coins\"},{\"day\":6,\"item\":\"Rewards/500 Coins\"},{\"day\":7,\"item\":\"Rewards/Generic Neon\"}]}}]}");

        // Level Load Fail
        parameters.Add("countdownLoadState", "FailureState_retry");

        // Ad placements
        parameters.Add("rewardedOfferPlacement", "RV_Offer");
        parameters.Add("itemAcquisitionAdPlacement", "Store_RV");
        parameters.Add("retryInterstitialPlacement", "Retry_Placement");
        parameters.Add("freeCoinsPlacement", "Free_Coins");
        parameters.Add("bottomBannerAdPlacement", "Bottom_Banner");
        parameters.Add("topBannerAdPlacement", "Top_Banner");
        parameters.Add("fullStarsRewardedAdPlacement", "Achievements");
        parameters.Add("interstitialPlacement", "DefaultInterstitial");
        parameters.Add("rewardedAdPlacement", "DefaultRewardedVideo");

        // Scene Loading AB test
        parameters.Add("sceneLoadingHandler", "{\"data\":[{\"version\":1,\"data\":{\"scenes\":[{\"sceneConfig\":\"levelScene\",\"address\":\"Assets/Scenes/LevelsSingleWave.unity\"},{\"sceneConfig\":\"uiScene\",\"address\":\"Assets/Scenes/InGameUI_v3.unity\"}]}}]}");

        // Impact Effect AB test
        parameters.Add("impactEffectHandler", "{\"data\":[{\"version\":1,\"data\":{\"impactEffect\":\"projectile\"}}]}");
        parameters.Add("smashEffectHandler", "{\"data\":[{\"version\":1,\"data\":{\"smashEffect\":\"explosion\"}}]}");

        // Analytics ab test
        parameters.Add("analyticsHandler", "{\"data\":[{\"version\": 1,\"data\": {\"analytics\":[{\"event\":\"TEST_EVENT_1\"},{\"event\": \"TEST_EVENT_2\"}]}}]}");

        // Published only after all entries have been added.
        Parameters = parameters;
    }
}
