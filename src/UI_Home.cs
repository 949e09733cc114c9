/*
 * Handles a home button: it logs an analytics event, ends any level in progress, stops replay
 * playback and loads the configured scene. Start caches Levels, the analytics wrapper, the replay
 * UI, and the TotalCurrency whose currencyReference matches this button's. When a level is being
 * played, Trigger records the attempt, uploads the quit, logs quit analytics and calls
 * Levels.OnQuit; otherwise it logs a button click. It then fades through UI_Transition, or loads
 * the scene directly when there is no transition.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Home : MonoBehaviour {

    public string screenName;
    public string sceneName;
    public Currency currencyReference;
    
    private Levels levels;
    private TotalCurrency totalCurrency;
    private AnalyticsWrapper analytics;
    private UI_Replay replayUI;

    private void Start () {

        levels = FindObjectOfType<Levels>();
        analytics = FindObjectOfType<AnalyticsWrapper>();
        replayUI = FindObjectOfType<UI_Replay>();

        // Only the first TotalCurrency with the same currencyReference is kept; when none matches,
        // coin counts are left out of every event.
        foreach (TotalCurrency currency in FindObjectsOfType<TotalCurrency>()) {
                
            if (currency.currencyReference == currencyReference) {
                totalCurrency = currency;
                break;
            }
        }
    }

    public void Trigger () {
        
        // Being in a level is judged only by whether Levels.InGameLevel is set.
        if (levels == null || levels.InGameLevel == null) {
            TriggerNotInGame();
        } else {
            levels.RecordAttempt();
            TriggerInGame();
        }

        if (replayUI != null) {
            replayUI.OnQuit();
        }

        UI_Transition transition = FindObjectOfType<UI_Transition>();

        if (transition == null) {
            SceneLoading.Load(sceneName);
        } else {
            transition.FadeToLevel(sceneName);
        }
    }

    private void TriggerInGame () {

        ReplayUploadManager replayUploadManager = FindObjectOfType<ReplayUploadManager>();
        UI_Replay uiReplay = FindObjectOfType<UI_Replay>();

        // Quit replay data is added and uploaded only when no UI_Replay exists in the scene.
        if (replayUploadManager != null && uiReplay == null) {
            replayUploadManager.AddData(new REPLAY_DATA(){EVENT = REPLAY_EVENT.QUIT_EVENT});
            replayUploadManager.UploadLevelQuit();
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        param["LEVEL_NAME"] = levels.InGameLevel.name;

        TotalStars totalStars = FindObjectOfType<TotalStars>();
        if (totalStars != null) param["TOTAL_STARS"] = totalStars.Collected;
        
        if (totalCurrency != null) param["COIN"] = totalCurrency.Total;

        Stars starsOnLevel = levels.InGameLevel.GetComponent<Stars>();

        if (starsOnLevel != null) param["STARS"] = starsOnLevel.AchievedThisGame;

        Hearts heartsOnLevel = levels.InGameLevel.GetComponent<Hearts>();

        if (heartsOnLevel != null) param["HEARTS"] = heartsOnLevel.Remaining;

        if (analytics != null) analytics.LogGenericEvent("ON_GAME_QUIT", param);

        // Levels.OnQuit runs even when analytics is missing, and it runs after all parameters have
        // been read from InGameLevel.
        levels.OnQuit();
    }

    private void TriggerNotInGame () {

        // Without analytics or Levels, nothing is logged at all.
        if (analytics == null || levels == null) {
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        
        // No current level but a last level is reported as out of levels; a current level is
        // reported as on that level; neither is reported as an error.
        if (levels.CurrentLevel == null && levels.LastLevel != null) {
            param["STATUS"] = "OUT_OF_LEVELS";
        } else if (levels.CurrentLevel != null) {
            param["STATUS"] = "ON_LEVEL";
            param["LEVEL_NAME"] = levels.CurrentLevel.name;
        } else {
            param["STATUS"] = "LEVEL_ERROR";
        }

        TotalStars totalStars = FindObjectOfType<TotalStars>();
        
        if (totalStars != null) {
            param["TOTAL_STARS"] = totalStars.Collected;
        }
        
        if (totalCurrency != null) {
            param["COIN"] = totalCurrency.Total;
        }

        // The button is named as parent.child, for example "Footer.Home", or by its own name alone
        // when it has no parent.
        if (transform.parent != null) {
            param["BUTTON"] = transform.parent.name + "." + name;
        } else {
            param["BUTTON"] = name;
        }

        param["SCREEN"] = screenName;
        analytics.LogGenericEvent("ON_BUTTON_CLICK", param);
    }
}
