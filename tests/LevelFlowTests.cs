/*
 * Plays levels end to end through the booted scenes and checks, step by step, the level flow's
 * state name, PlayerPrefs records, coins, components found in the scene and the captured error
 * text. Play seeds PlayerPrefs and an optional remote.json in dataDir, boots with the needed
 * levels open and starts one. Hit, Miss, Fail and Retry then drive the level through the shared
 * flow field, which AtWave re-reads after each reload because the reloaded level has a new
 * LevelFlow. Most tests end by asserting that errors is empty, so anything written there fails
 * them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The level flow through the start's scenes and controller: play, fail, revive or retry, win;
/// then the rules these rest on.
/// </summary>
public class LevelFlowTests : GameTest
{
    /// <summary>
    /// Every helper reads State from this field, so after a reload it must be refreshed (AtWave
    /// does it) before State is read again; tests that start a level without Play assign it
    /// themselves.
    /// </summary>
    LevelFlow flow;

    /// <summary>
    /// InGame is looked up on each use, so after a level change it names the new level; Prefs
    /// therefore reads keys of the level now being played, e.g. "Level 3_attempts" while level 3
    /// runs.
    /// </summary>
    static Level InGame => Find<Levels>().InGameLevel;
    static int Coins => Find<TotalCurrency>().Total;
    static int Prefs(string key) => PlayerPrefs.GetInt(InGame.name + "_" + key);

    /// <summary>
    /// Progress with levels up to n open and the coins given (Level 1 past its first try, the tutorial, unless firstTry),
    /// remote config published (with countdownLoadState when given), then level n to its first block.
    /// </summary>
    void Play(int n, string countdownLoadState = null, int coins = 0, bool firstTry = false)
    {
        PlayerPrefs.SetInt("total_coin", coins);
        // Only Level 1's first-try flag is cleared, so any other level played here is still on its
        // first try, which the first-time bonus assertions rely on.
        if (!firstTry) PlayerPrefs.SetInt("Level 1_firstTime", 0);
        // Passing "" writes an empty countdownLoadState, which the tests use for a fail with no
        // remote state.
        if (countdownLoadState != null) File.WriteAllText(Path.Combine(dataDir, "remote.json"), "{\"countdownLoadState\":\"" + countdownLoadState + "\"}");
        // Range(2, n - 1) lists levels 2 to n: n = 3 gives {2, 3}, and n = 1 gives none.
        Boot(Enumerable.Range(2, n - 1).ToArray());
        flow = PlayLevel(n);
        Assert.True(Scenes.WaitFor(() => Lowest() != null, 2));
    }

    /// <summary>Waits for the level, reloaded, in its wave state with a block to hit.</summary>
    void AtWave()
    {
        var old = flow;
        // flow?.State covers frames mid-reload when no LevelFlow is found; requiring an instance
        // other than old keeps the previous level's Wave state from satisfying the wait.
        Assert.True(Scenes.WaitFor(() => (flow = Find<LevelFlow>()) != old && flow?.State == "Wave" && Lowest() != null, 5));
    }

    void Hit()
    {
        var block = Lowest();
        Scenes.Press(block.id);
        // The block must start disappearing on the press itself, with no tick in between.
        Assert.True(block.IsDisappearing);
        // Waits for the next block or for the wave to end; the result is not asserted, so callers
        // check the outcome themselves.
        Scenes.WaitFor(() => Lowest() != null || flow.State != "Wave", 4);
    }

    void Miss()
    {
        // Presses the first colour that differs from the lowest block's id, so Lowest() must not
        // be null here, then advances one Frame.
        Scenes.Press(Scenes.Colours.First(c => c != Lowest().id));
        Engine.Tick(Frame);
    }

    void Fail()
    {
        while (flow.State == "Wave") Miss();
        // Misses repeat until State leaves Wave, so in a mode where misses never fail (no_fail)
        // Fail would not return; any end state other than Failure fails the test.
        Assert.Equal("Failure", flow.State);
    }

    void Retry()
    {
        // Use only with no interstitial loaded: with one loaded the flow waits in RetryLevel for
        // the ad (see the retry test), and AtWave's wait would not be met.
        Scenes.Run(Find<Game>().OnLevelRetry);
        AtWave();
    }

    // ---- the jobs

    [Fact]
    public void Play_TheRightColourSmashesTheLowestBlock_WavesFollow_LevelCompletes()
    {
        Play(2);
        var spawner = Find<BlockWaveSpawner>();
        var streaks = Find<Streaks>();
        var meter = Find<Rule_BlockMeter>();
        Assert.Equal("green", Lowest().id);
        // The values fit a meter starting at 10, losing 5 per miss and gaining 2 per hit: 10 − 5 =
        // 5 after this miss, 5 + 2 = 7 after the next hit.
        Miss();
        Assert.Equal(1, streaks.MissedBlocks);
        Assert.Equal(5f, meter.currentValue);
        Assert.False(Lowest().IsDisappearing);
        Scenes.Wait(0.6f);
        Hit();
        Assert.Equal(("Perfect!", 1, 7f), (Find<UI_BlockScorer>().text.text, streaks.CurrentStreak, meter.currentValue));
        Hit();
        Hit();
        Assert.Equal((3, 1, 2), (streaks.CurrentStreak, streaks.PerfectBlocks, streaks.GreatBlocks));
        // Three breaks clear the first wave, so the flow reports WaveComplete and the announcement
        // trigger is set, while the level's objectives are not all done yet.
        Assert.Equal("WaveComplete", flow.State);
        Assert.True(Find<UI_Announcement>().GetComponent<Animator>().IsTriggerSet("OnAnnounce"));
        Assert.False(Find<Objectives>().AllComplete);
        // The next wave (Index 1) must start within 6 s with a red block, and by then the
        // announcement object is gone.
        Assert.True(Scenes.WaitFor(() => spawner.Index == 1 && Lowest() != null, 6));
        Assert.Null(Find<UI_Announcement>());
        Assert.Equal("Wave", flow.State);
        Assert.Equal("red", Lowest().id);
        Smash(flow, 0f);
        Assert.True(Find<Objectives>().AllComplete);
        // Seven graded breaks are all the blocks of level 2; the early miss counts only in
        // MissedBlocks, not in any grade.
        Assert.Equal(7, streaks.PerfectBlocks + streaks.GreatBlocks + streaks.OkBlocks + streaks.SlowBlocks);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void Fail_StopsTheWaveTimer_SwitchesTheButtonsOff_CountsDown()
    {
        Play(3);
        var timer = Find<BlockWaveSpawner>().Current.GetComponent<BlockWaveTimer>();
        Fail();
        Assert.Equal("WRONG_COLOUR", Find<Rules>().LastBrokenRule.failConditionId);
        // The timer's value at the fail is compared 2.5 s later: an unchanged value shows the
        // timer stopped, while the countdown text drops from 5 to 3.
        float left = timer.Timer;
        Assert.True(left > 15f);
        Assert.All(Find<UI_BlockButtons>().GetComponentsInChildren<Button>(), b => Assert.False(b.interactable));
        var countdown = Find<UI_ReviveCountdown>().GetComponent<Text>();
        Assert.Equal("5", countdown.text);
        Scenes.Wait(2.5f);
        Assert.Equal(("Failure", "3", left), (flow.State, countdown.text, timer.Timer));
        // A first try's fail panel shows the level's first-time bonus.
        Assert.Equal("50", Find<UI_FirstTimeFail>().coinText.text);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void TimeUp_Fails_CountdownOutWithoutRemoteState_RecordsTheAttempt_BackToTheMenu()
    {
        Play(3, "");
        // Level 3's timer starts above 15 s (see the fail test), so up to 21 s are allowed for it
        // to run out.
        Assert.True(Scenes.WaitFor(() => flow.State == "Failure", 21));
        Assert.Equal("TIME_UP", Find<Rules>().LastBrokenRule.failConditionId);
        // At 4.9 s into the countdown nothing is recorded yet; within 0.2 s more the flow goes
        // BackToMain and writes one attempt and one time-out.
        Scenes.Wait(4.9f);
        Assert.Equal((0, 0), (Prefs("attempts"), Prefs("failTimeout")));
        Assert.True(Scenes.WaitFor(() => flow.State == "BackToMain", 0.2f));
        Assert.Equal((1, 1), (Prefs("attempts"), Prefs("failTimeout")));
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu", 4));
        Assert.NotNull(Find<UI_Levels>());
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void Revive_WithCoins_ChargesThePrice_RestartsTheWave_WithAHeart()
    {
        // 80 coins pay for the revive: 80 − 50 = 30 after the restart, and total_coin still holds
        // 30 at the end.
        Play(1, coins: 80);
        Hit();
        // One hit then three misses: all three hearts are gone (see the hearts test) and the level
        // fails.
        Fail();
        Assert.Equal(0, InGame.GetComponent<Hearts>().Remaining);
        Scenes.Run(Find<UI_OnTimeUp>().waveRestart.OnWaveRestart);
        Assert.Equal(30, Coins);
        // The restart is not immediate: after 1.4 s the state is still Failure, and the wave
        // resumes within 2 s more with one heart.
        Scenes.Wait(1.4f);
        Assert.Equal("Failure", flow.State);
        Assert.True(Scenes.WaitFor(() => flow.State == "Wave" && Lowest() != null, 2));
        Assert.Equal(1, InGame.GetComponent<Hearts>().Remaining);
        // The restarted wave has all three blocks again, the first one red, though one was broken
        // before the fail; that earlier break still counts, so one more hit makes two Perfect
        // breaks.
        Assert.Equal(("red", 3), (Lowest().id, Find<BlockWaveSpawner>().Current.GetComponentsInChildren<Block>().Length));
        Hit();
        Assert.Equal(2, Find<Streaks>().PerfectBlocks);
        Assert.Equal(30, PlayerPrefs.GetInt("total_coin"));
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void Win_WaveLevel_RecordsIt_PaysTheFirstTimeBonusOnce_OffersFullStarsForAVideo_StartsTheNext()
    {
        // firstTry leaves Level 1 on its first try, so winning pays the 50-coin first-time bonus;
        // the second win after Retry leaves coins at 50, so the bonus is paid once.
        Play(1, firstTry: true);
        Smash(flow, 0f);
        Assert.Equal((1, 1), (Prefs("complete"), PlayerPrefs.GetInt("Level 2_unlocked")));
        var stars = InGame.GetComponent<Stars>();
        // This win awards no stars, and after OnSmash the flow reaches OfferFullStarsVideo.
        Assert.Equal((0, 0), (stars.AchievedThisGame, stars.HighestAwarded));
        Assert.True(Scenes.WaitFor(() => Coins == 50, 2));
        Retry();
        Smash(flow, 0f);
        Scenes.Wait(2f);
        Assert.Equal(50, Coins);
        Scenes.Run(Find<UI_BlockSmash>().OnSmash);
        Assert.True(Scenes.WaitFor(() => flow.State == "OfferFullStarsVideo", 3));
        // The offer completes only when a rewarded video is marked available and then finished as
        // watched (true); that raises both the awarded stars and the stored Level 1_stars to 3.
        IronSource.Agent.SetRewardedVideoAvailable(true);
        Scenes.Run(() => Find<Game>().OnWatchVideo("rewardedAdPlacement"));
        Scenes.Run(() => IronSource.Agent.FinishRewardedVideo(true));
        Assert.Equal((3, 3), (stars.HighestAwarded, PlayerPrefs.GetInt("Level 1_stars")));
        AtWave();
        Assert.Equal("Level 2", InGame.name);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void Win_ALevelWithoutStars_IsRecordedAndCounted()
    {
        Play(4);
        // With the Stars component destroyed the win is still recorded, and the completion event
        // reports STARS as -1.
        Object.Destroy(InGame.GetComponent<Stars>());
        Smash(flow, 0f);
        Assert.Equal((1, -1), (Prefs("complete"), Events("ON_LEVEL_COMPLETE").Single().parameters["STARS"]));
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void Win_TimedLevel_StarsFromTheScore_BonusCoins_FullStarsGoStraightToTheNextLevel()
    {
        Play(3);
        Smash(flow, 0f);
        var stars = InGame.GetComponent<Stars>();
        // Winning level 3 with Smash(flow, 0f) gives three stars, stored as Level 3_stars, and a
        // score of 800 in the level's stats.
        Assert.Equal((3, 3, 3), (stars.AchievedThisGame, stars.HighestAwarded, PlayerPrefs.GetInt("Level 3_stars")));
        Assert.True(Scenes.WaitFor(() => Find<UI_LevelPassed>()?.star3.enabled == true, 4));
        Assert.NotNull(Find<UI_Bonus>());
        Scenes.Wait(1f);
        // Each UI_Bonus shows its amount as text; their sum plus the 50-coin first-time bonus
        // (level 3 is on its first try) must equal the coins.
        int bonus = Object.FindObjectsOfType<UI_Bonus>().Sum(b => int.Parse(b.bonusText.text));
        Assert.True(bonus > 0);
        Assert.Equal(50 + bonus, Coins);
        Assert.Equal(800, JsonUtility.FromJson<Streaks.Stats>(PlayerPrefs.GetString("stats_Level 3")).Score);
        // The results shown again: the total's particles play again, the one bad line is not repeated.
        Scenes.Wait(1f);
        var flavour = Find<UI_Flavour>();
        // The ParticleSystem is added and assigned to totalCoinParticles before the parent is
        // switched off and on, so isPlaying afterwards shows whether showing the results again
        // starts it.
        var particles = flavour.totalCoinParticles = flavour.gameObject.AddComponent<ParticleSystem>();
        flavour.transform.parent.gameObject.SetActive(false);
        flavour.transform.parent.gameObject.SetActive(true);
        Scenes.Wait(3f);
        Assert.True(particles.isPlaying);
        Assert.Single(flavour.badFlavourContainer.GetComponentsInChildren<UI_BadBonus>());
        Scenes.Run(Find<UI_BlockSmash>().OnSmash);
        // With full stars OnSmash goes straight to NextLevel, unlike level 1's zero-star win,
        // which offers a video.
        Assert.True(Scenes.WaitFor(() => flow.State == "NextLevel", 3));
        AtWave();
        Assert.Equal("Level 4", InGame.name);
        Assert.True(InGame.IsUnlocked);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void GameModes_APublishedMappingOrTheDebugChoiceSetsTheRules_AnUnregisteredSceneKeepsTheDefault()
    {
        // The mapping sends basicGameScene to BasicGame_OneLife and uiScene to InGameUI_v9, scenes
        // named by file name; the asserts show the first is used (one_life, one heart) while the
        // UI keeps its default buttons.
        File.WriteAllText(Path.Combine(dataDir, "remote.json"), "{\"sceneLoadingHandler\":{\"data\":[{\"version\":1,\"data\":{\"scenes\":[" +
            "{\"sceneConfig\":\"basicGameScene\",\"address\":\"Assets/Scenes/BasicGame_OneLife.unity\"},{\"sceneConfig\":\"uiScene\",\"address\":\"Assets/Scenes/InGameUI_v9.unity\"}]}}]}}");
        Boot(2, 3, 4);
        flow = PlayLevel(4);
        Assert.True(Scenes.WaitFor(() => Lowest() != null, 2));
        Assert.Equal("one_life", Find<ReplayUploadManager>().gameMode);
        Assert.NotNull(Find<UI_BlockButtons>());
        Assert.Equal(1, InGame.GetComponent<Hearts>().Remaining);
        Miss();
        Assert.True(Scenes.WaitFor(() => flow.State == "Failure", 1));

        // The debug menu's choice wins over the mapping: no fail, a wrong colour is only a soft miss.
        Scenes.Click(Find<UI_Home>());
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu", 2));
        Scenes.Click(Find<UI_DebugMenu>());
        Scenes.Click(GameObject.Find("Modes Tab").transform);
        Scenes.Click(GameObject.Find("no_fail").transform);
        flow = PlayLevel(4);
        Assert.True(Scenes.WaitFor(() => Lowest() != null, 2));
        // no_fail removes the wrong-colour rule, so four misses leave the state in Wave and only
        // raise MissedBlocks.
        Assert.Equal(("no_fail", null), (Find<ReplayUploadManager>().gameMode, Find<Rule_WrongColour>()));
        for (int i = 0; i < 4; i++) { Miss(); Scenes.Wait(0.6f); }
        Assert.Equal(("Wave", 4), (flow.State, Find<Streaks>().MissedBlocks));
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void Tutorial_FirstTryOfLevel1_OnlyTheLowestBlocksButtonWorks_TheTimerWaits_UntilItsBreaksAreDone()
    {
        Play(1, firstTry: true);
        var tutorial = Find<BlockTutorial>();
        var timer = Find<BlockWaveSpawner>().Current.GetComponent<BlockWaveTimer>();
        float time = timer.Timer;
        Scenes.Wait(1f);
        Miss();
        // In the tutorial a wrong colour neither costs a heart nor counts as missed, and the timer
        // has not moved after a second.
        Assert.Equal((time, 3, 0), (timer.Timer, InGame.GetComponent<Hearts>().Remaining, Find<Streaks>().MissedBlocks));
        for (int i = 0; i < 3; i++) Hit();
        // Three breaks use up breaksNeeded; the next wave then plays normally, so a miss costs a
        // heart (3 to 2).
        Assert.Equal(0, tutorial.breaksNeeded);
        Assert.True(Scenes.WaitFor(() => flow.State == "Wave" && Lowest() != null, 5));
        Miss();
        Assert.Equal(2, InGame.GetComponent<Hearts>().Remaining);

        // The retry button ends the first try: the level comes back without the tutorial.
        Fail();
        Scenes.Click(Find<UI_Retry>());
        AtWave();
        Assert.Null(Find<BlockTutorial>());
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void Failure_AVideoNotWatchedToTheEnd_EndsTheFailAsBackDoes()
    {
        // Play gives no coins here and a rewarded video is available; a video ended early (false)
        // sends the flow BackToMain and records the attempt and a time-out, as the countdown
        // running out does.
        Play(1, "");
        Fail();
        IronSource.Agent.SetRewardedVideoAvailable(true);
        Scenes.Run(Find<UI_OnTimeUp>().waveRestart.OnWaveRestart);
        Scenes.Run(() => IronSource.Agent.FinishRewardedVideo(false));
        Assert.True(Scenes.WaitFor(() => flow.State == "BackToMain", 1));
        Assert.Equal((1, 1), (Prefs("attempts"), Prefs("failTimeout")));
    }

    // ---- the rules

    [Fact]
    public void Detector_WithoutAStreakBar_BreaksStillCount_AMissThatClearsTheOnlyBlockStillCounts()
    {
        PlayerPrefs.SetInt("Level 1_firstTime", 0);
        // Starts level 2 without Play, so flow is assigned in the wait below; the streak bar is
        // hidden before the wave to show breaks still count without it.
        Boot(2);
        Assert.True(Scenes.WaitFor(() => Scenes.Play(2), 1));
        Assert.True(Scenes.WaitFor(() => Find<UI_Streak>() != null, 3));
        Find<UI_Streak>().gameObject.SetActive(false);
        Assert.True(Scenes.WaitFor(() => (flow = Find<LevelFlow>())?.State == "Wave" && Lowest() != null, 5));
        var meter = Find<Rule_BlockMeter>();
        Hit();
        // The meter goes 10 + 2 = 12 after the hit; the later miss takes 5, giving 7.
        Assert.Equal((1, 12f), (Find<Streaks>().CurrentStreak, meter.currentValue));
        // With missesClearBlock set and a single detected block, the miss removes that block and
        // is still counted once.
        Find<BlockDetector>().missesClearBlock = true;
        Assert.Single(Find<BlockDetector>().detectedBlocks);
        Miss();
        Assert.Equal((1, 7f), (Find<Streaks>().MissedBlocks, meter.currentValue));
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void Hearts_OneLostPerWrongColour_NoneForARightOne_NeverBelowZero()
    {
        Play(1);
        var hearts = InGame.GetComponent<Hearts>();
        Hit();
        Assert.Equal(3, hearts.Remaining);
        Miss();
        Miss();
        Assert.Equal(("Wave", 1), (flow.State, hearts.Remaining));
        Miss();
        Assert.Equal(("Failure", 0), (flow.State, hearts.Remaining));
        // Calling the rule's handler directly after the fail shows hearts stop at zero.
        Find<Rule_WrongColour>().OnWrongColour(null);
        Assert.Equal(0, hearts.Remaining);
    }

    [Fact]
    public void Meter_BreaksItsRuleOnlyBelowZero()
    {
        Play(2);
        var meter = Find<Rule_BlockMeter>();
        Miss();
        Scenes.Wait(0.6f);
        Miss();
        Scenes.Wait(0.6f);
        // Two misses take the meter 10 → 5 → 0 without breaking the rule; the third would go below
        // zero, so the value stays 0 while IsBroken turns true and the level fails.
        Assert.Equal((0f, false, "Wave"), (meter.currentValue, meter.IsBroken, flow.State));
        Miss();
        Assert.Equal((0f, true, "Failure"), (meter.currentValue, meter.IsBroken, flow.State));
    }

    [Fact]
    public void RetryLevel_TwoFree_ThenAnInterstitialWhenLoaded_ElseStartsAnyway_FourFreeAfterTheAd()
    {
        Play(1);
        // The retries count is stored as a float pref and read back as an int.
        int Retries() => (int)PlayerPrefs.GetFloat("retries");
        for (int i = 1; i <= 3; i++)
        {
            Fail();
            Retry();
            // With no interstitial loaded the free-retry count stops at 2 while attempts keep
            // rising, and one interstitial load is requested.
            Assert.Equal((Math.Min(i, 2), i), (Retries(), Prefs("attempts")));
        }
        Assert.Equal(1, IronSource.Agent.InterstitialLoads);
        IronSource.Agent.SetInterstitialLoaded(true);
        Fail();
        Scenes.Run(Find<Game>().OnLevelRetry);
        Scenes.Wait(1f);
        // With an interstitial loaded, retrying waits in RetryLevel until the ad finishes; then
        // the counter resets to 0 and seenRetryAd is set.
        Assert.Equal("RetryLevel", flow.State);
        Scenes.Run(IronSource.Agent.FinishInterstitial);
        AtWave();
        Assert.Equal((0, 1f), (Retries(), PlayerPrefs.GetFloat("seenRetryAd")));
        for (int i = 1; i <= 5; i++)
        {
            Fail();
            Retry();
            // After the ad the counter climbs to 4 before it stops, and a second interstitial load
            // is requested.
            Assert.Equal(Math.Min(i, 4), Retries());
        }
        Assert.Equal(2, IronSource.Agent.InterstitialLoads);
    }

    [Fact]
    public void Countdown_BackPathRunsOnce_WhileTheStateLingers()
    {
        Play(1);
        Fail();
        // With flow disabled the test calls FailureState.OnStateUpdate itself each frame for 7 s,
        // past the countdown, to show the back path records once though the update keeps running.
        flow.enabled = false;
        var failure = flow.Get<FailureState>();
        for (float t = 0f; t < 7f; t += Frame)
        {
            Engine.Tick(Frame);
            failure.OnStateUpdate(flow.Animator, flow.Animator.GetCurrentAnimatorStateInfo(0), 0);
        }
        Assert.Equal((1, 1), (Prefs("attempts"), Prefs("failTimeout")));
        // The flow is left set to retry, so enabling it again reloads Level 1 rather than moving
        // on.
        Assert.True(flow.Animator.GetBool("FailureState_retry"));
        flow.enabled = true;
        AtWave();
        Assert.Equal("Level 1", InGame.name);
    }

    [Fact]
    public void Streaks_GradeBreaksAtTheirTimeLimits()
    {
        // Built on a bare GameObject, so no scene or Boot is needed.
        var go = new GameObject("Streaks");
        var streaks = go.AddComponent<Streaks>();
        var scorer = go.AddComponent<UI_BlockScorer>();
        scorer.text = go.AddComponent<TMPro.TextMeshProUGUI>();
        string Grade(float time)
        {
            streaks.OnBlockBreak(time, "red", 1f);
            scorer.ScoreShow(time);
            return scorer.text.text + streaks.CurrentStreak;
        }
        // A time equal to each limit gets that grade, so the limits are inclusive; an Ok or Slow
        // break resets the streak to 0, and 0.41 and 1.51 fall into Great and Slow.
        Assert.Equal("Perfect!1", Grade(Streaks.BLOCK_PERFECT_TIME));
        Assert.Equal("Great!2", Grade(Streaks.BLOCK_GREAT_TIME));
        Assert.Equal("Ok0", Grade(Streaks.BLOCK_OK_TIME));
        Assert.Equal("Great!1", Grade(0.41f));
        Assert.Equal("Slow...0", Grade(1.51f));
        // An infinite time counts as a missed block; the highest streak reached was 2.
        streaks.OnBlockBreak(float.PositiveInfinity, "red", 1f);
        Assert.Equal((1, 2, 1, 1, 1, 2), (streaks.PerfectBlocks, streaks.GreatBlocks, streaks.OkBlocks, streaks.SlowBlocks, streaks.MissedBlocks, streaks.HighestStreak));
    }
}
