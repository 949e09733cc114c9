/*
 * Runs the game-over phase after a failure. On entry it stops the wave timers, blocks input,
 * starts the fail animations, reports the loss to analytics, plays a sound and starts a revive
 * countdown of duration seconds. While active it listens to Game events for going back, starting
 * and finishing a rewarded video, retrying, and reviving with currency. Each outcome ends by
 * setting one of the FailureState_ flags or a remotely configured flag. OnUpdate counts down and
 * takes the back path when time runs out, and OnExit unhooks the events and reports a final fail
 * unless a revive happened.
 */
using UnityEngine;

using System;

using TMPro;

public class FailureState : BaseGameState
{
    /// <summary>
    /// Length of the revive countdown in seconds. OnEnter copies it into timer, so a change takes
    /// effect on the next entry.
    /// </summary>
    [SerializeField] public float duration = 5f;
    /// <summary>
    /// Seconds left on the countdown. OnUpdate lowers it by Time.deltaTime and clamps it to 0 when
    /// it runs out.
    /// </summary>
    private float timer;

    public AudioClip failSound;
    /// <summary>
    /// Set once a video has started. OnUpdate returns early while it is true, which pauses the
    /// countdown; only OnEnter clears it.
    /// </summary>
    private bool watchingVideo;
    /// <summary>
    /// Stops the timeout from taking the back path again on every frame after the timer reaches 0.
    /// </summary>
    private bool goingBack;
    /// <summary>
    /// True after either revive path. OnExit reads it to choose between the fail upload with its
    /// analytics and a plain log line.
    /// </summary>
    private bool reviveEvent;
    /// <summary>
    /// Looked up in OnEnter and again in OnUpdate while it is null, so a countdown UI that appears
    /// later is still found.
    /// </summary>
    private UI_ReviveCountdown uiReviveCountdown;
    private AnalyticsWrapper analytics;
    /// <summary>
    /// Found lazily in OnUpdate. Its FreezeTimer pauses the countdown.
    /// </summary>
    private UI_OnWaveRestart uiWaveRestart;

    /// <summary>
    /// Unhooks all five Game handlers so a Game that outlives this component no longer calls into
    /// it.
    /// </summary>
    private void OnDestroy()
    {
        Game game = FindObjectOfType<Game>();
        if(game != null)
        {
            game.OnGameBackEvent -= Game_OnGameBackEvent;
            game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
            game.OnVideoWatchedEvent -= Game_OnVideoWatchedEvent;
            game.OnLevelRetryEvent -= Game_OnLevelRetryEvent;
            game.OnLevelCoinReviveEvent -= Game_OnRevivedWithCurrencyEvent;
        }
    }

    /// <summary>
    /// Back path. It runs from the Game back event, from the countdown running out and from an
    /// unfinished video. Removing the watch-video handler first means no video can be started once
    /// the player has left. It then plays the game-over animations, records the attempt and reports
    /// a timeout fail to Levels.
    /// </summary>
    private void Game_OnGameBackEvent()
    {
        Game game = FindObjectOfType<Game>();
        if(game != null)
        {
            game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
        }

        UI_OnGameOver[] infos = FindObjectsOfType<UI_OnGameOver>();
        foreach (UI_OnGameOver info in infos)
            info.Trigger();

        Levels levels = FindObjectOfType<Levels>();
        if (levels != null)
        {
            levels.RecordAttempt();
            levels.FailTimeout(true);
        }

        // A non-empty countdownLoadState value from remote config names the flag to set in place
        // of FailureState_done. An empty value falls through to FailureState_done.
        RemoteConfigManager config = FindObjectOfType<RemoteConfigManager>();
        if(config != null && config.GetValueAsString("countdownLoadState").Length > 0)
        {
            SetStateFlag(config.GetValueAsString("countdownLoadState"), true);
            Debug.Log(config.GetValueAsString("countdownLoadState"));
            return;
        }

        SetStateFlag("FailureState_done", true);
    }

    /// <summary>
    /// Retry path. It unhooks itself so a second retry event does nothing, tells Levels the fail
    /// ended in a retry and sets FailureState_retry.
    /// </summary>
    private void Game_OnLevelRetryEvent()
    {
        Game game = FindObjectOfType<Game>();
        if(game != null)
        {
            game.OnLevelRetryEvent -= Game_OnLevelRetryEvent;
        }
        
        Levels levels = FindObjectOfType<Levels>();
        if(levels != null)
        {
            levels.FailRetry(true);
        }

        SetStateFlag("FailureState_retry", true);
    }

    /// <summary>
    /// The three bools keep their values between entries of this component. Without clearing them,
    /// a video or revive from an earlier fail would freeze the countdown or skip the fail
    /// reporting.
    /// </summary>
    protected override void OnEnter()
    {
        watchingVideo = false;
        goingBack = false;
        reviveEvent = false;

        //Stop the timer
        BlockWaveTimer[] blockWaveTimers = FindObjectsOfType<BlockWaveTimer>();
        foreach (var blockWaveTimer in blockWaveTimers)
        {
            blockWaveTimer.StopTimer();
        }

        // Restart the countdown from duration, for example 5 seconds, before the UI below shows
        // it.
        timer = duration;
        Game game = FindObjectOfType<Game>();
        if(game != null)
        {
            // These stay hooked until an outcome or OnExit removes them. OnVideoWatchedEvent is
            // hooked only once a video has started.
            game.OnGameBackEvent += Game_OnGameBackEvent;
            game.OnWatchVideoEvent += Game_OnWatchVideoEvent;
            game.OnLevelRetryEvent += Game_OnLevelRetryEvent;  
            game.OnLevelCoinReviveEvent += Game_OnRevivedWithCurrencyEvent;
        }

        //Reset flags
        SetStateFlag("FailureState_done", false);
        SetStateFlag("FailureState_revived", false);
        SetStateFlag("FailureState_retry", false);

        //Ensure no inputs can be sneaked through
        UI_BlockButtons blockButtons = FindObjectOfType<UI_BlockButtons>();
        if(blockButtons != null)
            blockButtons.OnFail();

        //Hook up all anims to the fail
        UI_OnGameOver[] infos = FindObjectsOfType<UI_OnGameOver>();
        foreach(UI_OnGameOver info in infos)
            info.FailTrigger();

        analytics = FindObjectOfType<AnalyticsWrapper>();
        Levels levels = FindObjectOfType<Levels>();
        Rules rules = FindObjectOfType<Rules>();
        BlockWaveSpawner waveManager = FindObjectOfType<BlockWaveSpawner>();

        // The no-lives event is sent only when every object it reads exists, including a broken
        // rule and a current wave; otherwise it is skipped without notice. Values that can't be
        // read go out as -1.
        if(analytics != null && levels != null && levels.InGameLevel && rules != null && rules.LastBrokenRule != null && waveManager != null && waveManager.Current != null)
        {
            //get the level
            int starsV = -1;
            Stars stars = levels.InGameLevel.GetComponent<Stars>();
            if(stars != null)
            {
                starsV = stars.AchievedThisGame;
            }

            int livesV = -1;
            Hearts lives = levels.InGameLevel.GetComponent<Hearts>();
            if(lives != null)
            {
                livesV = lives.Remaining;
            }

            float timerV = -1;
            // Inside this block the local named timer hides the float field. The CeilToInt(timer)
            // call further down reads the field again.
            BlockWaveTimer timer = waveManager.Current.GetComponent<BlockWaveTimer>();
            if(timer != null)
            {
                timerV = timer.Timer;
            }


            string levelName = levels.InGameLevel.name;

            //streaks
            int perfectC = -1;
            int greatC = -1;
            int okC = -1;
            int slowC = -1;
            int bestStreak = -1;
            float avgbreak = -1f;


            Streaks streaks = FindObjectOfType<Streaks>();
            if(streaks != null)
            {
                perfectC = streaks.PerfectBlocks;
                greatC = streaks.GreatBlocks;
                okC = streaks.OkBlocks;
                slowC = streaks.SlowBlocks;
                bestStreak = streaks.HighestStreak;
                avgbreak = streaks.AverageBreakTime;
            }

            bool superV = false;
            if(stars != null)
                superV = stars.SuperAchieved;

            //blocks On Screen
            int blockOn = 0;
            // With no counter present, the block count stays at 0 rather than -1.
            UI_BlockCounter blockC = FindObjectOfType<UI_BlockCounter>();
            if(blockC != null)
            {
                blockOn = blockC.Total;
            }


            analytics.OnNoLives(levelName, rules.LastBrokenRule.failConditionId,
                starsV, timerV, livesV, levels.InGameLevel.blocksBrokenScoring, superV, perfectC, greatC, okC, slowC, bestStreak, avgbreak, blockOn);
        }
        
        //Turn all off stars and perfect on the bar
        UI_StarBar_BlocksSmashed starBar  = FindObjectOfType<UI_StarBar_BlocksSmashed>();
        if(starBar != null)
        {
            starBar.star1.SparkleOff(true);
            starBar.star2.SparkleOff(true);
            starBar.star3.SparkleOff(true);
            starBar.perfect.SparkleOff(true);
        }    

        // These components are enabled only while this state lasts; OnExit disables them again.
        UI_OnTimeUp[] timeUps = FindObjectsOfType<UI_OnTimeUp>();
        foreach(UI_OnTimeUp info in timeUps)
            info.enabled = true;

        uiReviveCountdown = FindObjectOfType<UI_ReviveCountdown>();
        if(uiReviveCountdown != null)
        {
            // Show the starting value at once, for example 5 for a duration of 5, instead of
            // waiting for the first OnUpdate.
            uiReviveCountdown.UpdateTimer(Mathf.CeilToInt(timer));
        }

        if(failSound != null)
        {
            // The sound plays on whichever AudioSource FindObjectOfType returns first.
            AudioSource audio = FindObjectOfType<AudioSource>();
            if(audio != null)
            {
                audio.PlayOneShot(failSound);
            }
        }
    }

    /// <summary>
    /// A failed video start changes nothing, so the countdown keeps running. On success the back
    /// and watch handlers are removed, so the player can neither leave nor start a second video.
    /// The completion handler is then hooked, and watchingVideo pauses the countdown.
    /// </summary>
    private void Game_OnWatchVideoEvent(bool success)
    {
        if(!success)
        {
            return;
        }
        Game game = FindObjectOfType<Game>();
        if(game == null)
        {
            return;
        }
        game.OnGameBackEvent -= Game_OnGameBackEvent;
        game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
        game.OnVideoWatchedEvent += Game_OnVideoWatchedEvent;

        watchingVideo = true;
    }

    /// <summary>
    /// A completed video resets the game-over animations, logs a revive in the replay and sets
    /// FailureState_revived. Setting reviveEvent makes OnExit skip the fail reporting.
    /// </summary>
    private void Game_OnVideoWatchedEvent(bool success)
    {
        if (success)
        {
            //Retry the level
            UI_OnGameOver[] infos = FindObjectsOfType<UI_OnGameOver>();
            foreach(UI_OnGameOver info in infos)
                info.ResetAnimation();

            ReplayUploadManager replay = FindObjectOfType<ReplayUploadManager>();
            if(replay != null)
            {
                replay.AddData(new REPLAY_DATA(){EVENT = REPLAY_EVENT.REVIVE_EVENT});
            }

            reviveEvent = true;
            SetStateFlag("FailureState_revived", true);
            return;
        }
        UI_OnGameOver[] onFail = FindObjectsOfType<UI_OnGameOver>();
        foreach(UI_OnGameOver gameOver in onFail)
            gameOver.Trigger();

        // If the video was not completed, the game-over animations play and the back path ends the
        // state; watchingVideo stays true, so the countdown stays paused.
        Game_OnGameBackEvent();
    }

    /// <summary>
    /// A currency revive takes the same steps as a completed video, with no video handlers
    /// involved.
    /// </summary>
    private void Game_OnRevivedWithCurrencyEvent()
    {
        //Retry the level
        UI_OnGameOver[] infos = FindObjectsOfType<UI_OnGameOver>();
        foreach(UI_OnGameOver info in infos)
            info.ResetAnimation();

        ReplayUploadManager replay = FindObjectOfType<ReplayUploadManager>();
        if(replay != null)
        {
            replay.AddData(new REPLAY_DATA(){EVENT = REPLAY_EVENT.REVIVE_EVENT});
        }

        reviveEvent = true;
        SetStateFlag("FailureState_revived", true);
    }

    private void Game_RetryEvent(bool success)
    {
        if(!success)
        {
            return;
        }
    }

    /// <summary>
    /// Countdown tick. It does nothing while a video plays or while the wave-restart UI freezes it.
    /// The display rounds up: 4.2 seconds left shows 5 and exactly 4.0 shows 4, so 0 appears only
    /// once the time is used up.
    /// </summary>
    protected override void OnUpdate()
    {
        if(watchingVideo)
        {
            return;
        }
        
        if(uiReviveCountdown == null)
        {
            uiReviveCountdown = FindObjectOfType<UI_ReviveCountdown>();
        }
        if(uiWaveRestart == null)
        {
            uiWaveRestart = FindObjectOfType<UI_OnWaveRestart>();
        }

        if(uiWaveRestart != null && uiWaveRestart.FreezeTimer)
        {
            return;
        }

        timer -= Time.deltaTime;

        if(timer > 0)
        {
            if(uiReviveCountdown != null)
            {
                uiReviveCountdown.UpdateTimer(Mathf.CeilToInt(timer));
            }
            return;
        }
        
        //We are done
        timer = 0;

        if(uiReviveCountdown != null)
        {
            uiReviveCountdown.UpdateTimer(0);
        }
        
        // goingBack is set after the call, so the timeout takes the back path only once per entry.
        if(!goingBack)
        {
            Game_OnGameBackEvent();
            goingBack = true;
        }
    }

    /// <summary>
    /// Unhooks every handler whichever outcome ended the state, so later Game events no longer
    /// reach it.
    /// </summary>
    protected override void OnExit()
    {
        Game game = FindObjectOfType<Game>();
        if(game != null)
        {
            game.OnGameBackEvent -= Game_OnGameBackEvent;
            game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
            game.OnVideoWatchedEvent -= Game_OnVideoWatchedEvent;
            game.OnLevelRetryEvent -= Game_OnLevelRetryEvent;  
            game.OnLevelCoinReviveEvent -= Game_OnRevivedWithCurrencyEvent;
        }

        // Without a revive the fail is final. A fail replay is uploaded only when no UI_Replay is
        // present, and the level-fail event is sent under the same conditions as the no-lives
        // event in OnEnter.
        if(!reviveEvent)
        {
            Debug.Log("Fail Event");
            ReplayUploadManager replay = FindObjectOfType<ReplayUploadManager>();
            UI_Replay ui = FindObjectOfType<UI_Replay>();
            if(replay != null && ui == null)
            {
                replay.UploadLevelFail();
            }

            analytics = FindObjectOfType<AnalyticsWrapper>();
            Levels levels = FindObjectOfType<Levels>();
            Rules rules = FindObjectOfType<Rules>();
            BlockWaveSpawner waveManager = FindObjectOfType<BlockWaveSpawner>();

            if(analytics != null && levels != null && levels.InGameLevel && rules != null && rules.LastBrokenRule != null && waveManager != null && waveManager.Current != null)
            {

                //get the level
                int starsV = -1;
                Stars stars = levels.InGameLevel.GetComponent<Stars>();
                if(stars != null)
                {
                    starsV = stars.AchievedThisGame;
                }

                int livesV = -1;
                Hearts lives = levels.InGameLevel.GetComponent<Hearts>();
                if(lives != null)
                {
                    livesV = lives.Remaining;
                }

                float timerV = -1;
                BlockWaveTimer timer = waveManager.Current.GetComponent<BlockWaveTimer>();
                if(timer != null)
                {
                    timerV = timer.Timer;
                }


                string levelName = levels.InGameLevel.name;
                
                //streaks
                int perfectC = -1;
                int greatC = -1;
                int okC = -1;
                int slowC = -1;
                int bestStreak = -1;
                float avgbreak = -1f;


                Streaks streaks = FindObjectOfType<Streaks>();
                if(streaks != null)
                {
                    perfectC = streaks.PerfectBlocks;
                    greatC = streaks.GreatBlocks;
                    okC = streaks.OkBlocks;
                    slowC = streaks.SlowBlocks;
                    bestStreak = streaks.HighestStreak;
                    avgbreak = streaks.AverageBreakTime;
                }

                bool superV = false;
                if(stars != null)
                    superV = stars.SuperAchieved;

                //blocks On Screen
                int blockOn = 0;
                UI_BlockCounter blockC = FindObjectOfType<UI_BlockCounter>();
                if(blockC != null)
                {
                    blockOn = blockC.Total;
                }

                string replayID = string.Empty;
                if(replay != null)
                {
                    replayID = replay.LastReplayId;
                }

                // The wave goes out 1-based, so Index 0 is sent as wave 1. The replay id is read
                // after UploadLevelFail was called and is empty when there is no replay manager.
                analytics.OnLevelFail(levelName, rules.LastBrokenRule.failConditionId, waveManager.Current.name, waveManager.Index + 1,
                    starsV, timerV, livesV, levels.InGameLevel.blocksBrokenScoring, superV, perfectC, greatC, okC, slowC, bestStreak, avgbreak, blockOn, replayID);
             }
        }
        else
        {
            Debug.Log("Revive Event");
        }

        // Undo the enabling done in OnEnter.
        UI_OnTimeUp[] timeUps = FindObjectsOfType<UI_OnTimeUp>();
        foreach(UI_OnTimeUp info in timeUps)
            info.enabled = false;
    }
}
