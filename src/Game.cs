/*
 * Acts as a hub for game-wide events. Other components subscribe to its events, and callers raise
 * them through the matching On... methods, which check for null before invoking. The add and
 * remove accessors of every event check the invocation list, so a given handler is held at most
 * once. It also runs the rewarded-video flow: OnWatchVideo starts the ad behind a fade to black,
 * and OnVideoWatched, expected afterwards, records the result and fades back. OnQuit returns to
 * the main menu scene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Linq;

public class Game : MonoBehaviour
{
    public delegate void OnGameBackDelegate();

    /// <summary>
    /// Set by OnVideoWatched and cleared only by ResetAdWatch, so a success stays visible until
    /// something resets it.
    /// </summary>
    private bool rewardedAdWatched;

    public bool RewardedAdWatched { get => rewardedAdWatched; }

    /// <summary>
    /// Backing delegates for the events below; each is null while nothing is subscribed.
    /// </summary>
    private System.Action onGameBackEvent;
    private System.Action onGameStartedEvent;
    private System.Action<bool> onWatchVideoEvent;
    private System.Action<bool> onVideoWatchedEvent;
    private System.Action<bool> onFreeOfferClaimedEvent;
    private System.Action onLevelCoinReviveEvent;
    private System.Action onLevelRetryEvent;
    private System.Action<bool> onInterstitialWatchedEvent;

    // Each handler is subscribed at most once
    private static bool IsSubscribed(System.Delegate handlers, System.Delegate handler)
    {
        // Contains uses delegate equality (the same method on the same target), so a second
        // subscription of the same handler is recognised as a duplicate.
        return handlers != null && handlers.GetInvocationList().Contains(handler);
    }

    public event System.Action OnGameBackEvent
    {
        // Because duplicates are never added, subscribing a handler twice and removing it once
        // leaves it unsubscribed.
        add { if (!IsSubscribed(onGameBackEvent, value)) onGameBackEvent += value; }
        remove { if (IsSubscribed(onGameBackEvent, value)) onGameBackEvent -= value; }
    }
    public event System.Action OnGameStartedEvent
    {
        add { if (!IsSubscribed(onGameStartedEvent, value)) onGameStartedEvent += value; }
        remove { if (IsSubscribed(onGameStartedEvent, value)) onGameStartedEvent -= value; }
    }
    public event System.Action<bool> OnWatchVideoEvent
    {
        add { if (!IsSubscribed(onWatchVideoEvent, value)) onWatchVideoEvent += value; }
        remove { if (IsSubscribed(onWatchVideoEvent, value)) onWatchVideoEvent -= value; }
    }
    public event System.Action<bool> OnVideoWatchedEvent
    {
        add { if (!IsSubscribed(onVideoWatchedEvent, value)) onVideoWatchedEvent += value; }
        remove { if (IsSubscribed(onVideoWatchedEvent, value)) onVideoWatchedEvent -= value; }
    }
    public event System.Action<bool> OnFreeOfferClaimedEvent
    {
        add { if (!IsSubscribed(onFreeOfferClaimedEvent, value)) onFreeOfferClaimedEvent += value; }
        remove { if (IsSubscribed(onFreeOfferClaimedEvent, value)) onFreeOfferClaimedEvent -= value; }
    }

    public void OnGameBack()
    {
        if (onGameBackEvent != null)
        {
            onGameBackEvent();
        }
    }

    // Called when the user starts playing the game
    // e.g. for the level game hitting and tap to start and load level count down
    public event System.Action OnLevelCoinReviveEvent
    {
        add { if (!IsSubscribed(onLevelCoinReviveEvent, value)) onLevelCoinReviveEvent += value; }
        remove { if (IsSubscribed(onLevelCoinReviveEvent, value)) onLevelCoinReviveEvent -= value; }
    }
    public event System.Action OnLevelRetryEvent
    {
        add { if (!IsSubscribed(onLevelRetryEvent, value)) onLevelRetryEvent += value; }
        remove { if (IsSubscribed(onLevelRetryEvent, value)) onLevelRetryEvent -= value; }
    }

    public void OnGameStarted ()
    {
        if(onGameStartedEvent != null)
        {
            onGameStartedEvent();
        }
    }
    public void OnLevelCoinRevive()
    {
        if(onLevelCoinReviveEvent != null)
        {
            onLevelCoinReviveEvent();
        }
    }

    public void OnLevelRetry()
    {
        if (onLevelRetryEvent != null)
        {
            onLevelRetryEvent();
        }
    }

    public void OnClaimOffer()
    {
        if (onFreeOfferClaimedEvent != null)
        {
            onFreeOfferClaimedEvent(true);
        }
    }

    /// <summary>
    /// The steps run in this order: find the ad handler, check that a video is ready, fade to
    /// black, start the video, then raise OnWatchVideoEvent with true.
    /// </summary>
    public void OnWatchVideo(string placmentKey)
    {
        var ironSourceHandler = FindObjectOfType<IronSourceHandler>();
        if (ironSourceHandler == null)
        {
            Debug.LogError("Could not find IronSourceHandler!");
            return;
        }

        // Shows every UI_VideoUnavailable component and stops. No fade starts and
        // OnWatchVideoEvent is not raised.
        if (!ironSourceHandler.RewardedVideoAvailable)
        {
            var allUIOfType = FindObjectsOfType<UI_VideoUnavailable>();
            foreach (var ui in allUIOfType)
            {
                ui.enabled = true;
            }

            Debug.LogError("No Rewarded Video Available!");
            return;
        }

        var uiTransition = FindObjectOfType<UI_Transition>();
        if (uiTransition != null)
        {
            uiTransition.FadeToBlack();
        }

        ironSourceHandler.Watch(placmentKey);
        if (onWatchVideoEvent != null)
        {
            onWatchVideoEvent(true);
        }
    }

    public void OnVideoWatched(bool success)
    {
        if (onVideoWatchedEvent != null)
        {
            onVideoWatchedEvent(success);
        }

        // Subscribers run before this assignment, so reading RewardedAdWatched inside their
        // callbacks gives the previous value.
        rewardedAdWatched = success;

        // Undoes the fade to black begun in OnWatchVideo.
        var uiTransition = FindObjectOfType<UI_Transition>();
        if (uiTransition != null)
        {
            uiTransition.FadeFromBlack();
        }
    }

    public event System.Action<bool> OnInterstitialWatchedEvent
    {
        add { if (!IsSubscribed(onInterstitialWatchedEvent, value)) onInterstitialWatchedEvent += value; }
        remove { if (IsSubscribed(onInterstitialWatchedEvent, value)) onInterstitialWatchedEvent -= value; }
    }

    /// <summary>
    /// Only forwards the result. Unlike OnVideoWatched, it sets no flag and starts no fade.
    /// </summary>
    public void OnInterstitialWatched(bool success)
    {
        if (onInterstitialWatchedEvent != null)
        {
            onInterstitialWatchedEvent(success);
        }
    }

    /// <summary>
    /// Fades to the main menu when a UI_Transition exists, and otherwise loads it directly.
    /// </summary>
    public void OnQuit()
    {
        var uiTransition = FindObjectOfType<UI_Transition>();
        if (uiTransition == null)
        {
            SceneLoading.Load("Assets/Scenes/MainMenu.unity");
        }
        else
        {
           uiTransition.FadeToLevel("Assets/Scenes/MainMenu.unity");
        }
    }

    public void ResetAdWatch ()
    {
        rewardedAdWatched = false;
    }
}
