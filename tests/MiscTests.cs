/*
 * Tests the game's other features from the outside: end-of-level statistics and best marks, the
 * sound toggle, the rating window, data deletion, leaving a level, the debug menu and debug
 * resolution, the in-game effects, the Facebook example menus and the text reader. Start, Wrong
 * and Fail put a level into a known state: the lowest block named to the effects, or the level
 * failed after three wrong presses. Many facts step the engine one frame at a time with
 * Engine.Tick to check what changes between one update and the next. Facts that change global
 * state (audio volume, screen resolution, Console output, Constants.IsMobile) restore it in a
 * finally block so later facts start from the default.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Statistics, settings, the debug menu, the Facebook example menus, the text reader and the
/// in-game effects, through the start's scenes.
/// </summary>
public class MiscTests : GameTest
{
    /// <summary>Level n under way, its lowest block named to the effects (the detector does that in its next update).</summary>
    static LevelFlow Start(int n)
    {
        var flow = PlayLevel(n);
        // PlayLevel returns before any block has landed, so this waits up to 3 seconds for one.
        Assert.True(Scenes.WaitFor(() => Lowest() != null, 3));
        // This extra frame is the detector's update that names the lowest block to the effects.
        Engine.Tick(Frame);
        return flow;
    }

    /// <summary>
    /// Returns the first colour in Scenes.Colours that differs from the block's colour; First
    /// throws if the list holds only that colour.
    /// </summary>
    static string Wrong(Block block) => Scenes.Colours.First(c => c != block.id);

    /// <summary>Three wrong colours, the last of the hearts: the level fails.</summary>
    static void Fail(LevelFlow flow)
    {
        for (int i = 0; i < 3; i++)
        {
            // Each press targets the block that is lowest at that moment, so it is always a wrong
            // colour for the current block.
            Scenes.Press(Wrong(Lowest()));
            // The 0.6-second waits space the misses out so that each costs one heart.
            Scenes.Wait(0.6f);
        }
        // After the third miss the flow must reach Failure within a second.
        Assert.True(Scenes.WaitFor(() => flow.State == "Failure", 1));
    }

    [Fact]
    public void StatisticsShowTheRunAndMarkOnlyWhatBeatsTheBestOfEarlierRuns()
    {
        Boot(5);
        // Boot(5) makes level 5 playable at once; smashing 0.6 seconds after each landing makes a
        // slow first run.
        Smash(Start(5), 0.6f);
        Assert.True(Scenes.WaitFor(() => Find<UI_Statistics>() != null, 5));
        var stats = Find<UI_Statistics>();
        var streaks = Find<Streaks>();
        // The statistics panel shows the run's score of 600, with the counts and time taken
        // straight from Streaks, and 0 missed.
        Assert.Equal("600", stats.scoreText.text);
        Assert.Equal(streaks.OkBlocks.ToString(), stats.okText.text);
        Assert.Equal(streaks.BlocksPerMinute.ToString(), stats.bpmText.text);
        Assert.Equal(streaks.TimeToClear + " sec", stats.timetoClearText.text);
        Assert.Equal("0", stats.missedText.text);
        // The first run has no earlier best to beat.
        var marks = new[] { stats.scoreBest, stats.highestComboBest, stats.timeToClearBest, stats.coinsEarnedBest, stats.bpmBest };
        Assert.All(marks, m => Assert.False(m.activeSelf));
        // The first run's time is kept so the next run's PreviousStats can be compared with it.
        float slowTime = streaks.TimeToClear;

        Restart();
        // The second run smashes after 0.1 seconds, so it clears faster than the first.
        Smash(Start(5), 0.1f);
        Assert.True(Scenes.WaitFor(() => Find<UI_Statistics>() != null, 5));
        stats = Find<UI_Statistics>();
        streaks = Find<Streaks>();
        // The previous stats hold the first run's time to clear.
        Assert.Equal(slowTime, streaks.PreviousStats.TimeToClear);
        // The quick run's highest combo shows as 6.
        Assert.Equal("6", stats.highestComboText.text);
        // Faster with a longer combo; the same score and coins are no new best.
        Assert.Equal(new[] { false, true, true, false, true },
            new[] { stats.scoreBest, stats.highestComboBest, stats.timeToClearBest, stats.coinsEarnedBest, stats.bpmBest }.Select(m => m.activeSelf));
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void SoundChoiceSetsTheVolumeAndIsKeptAcrossRuns()
    {
        Boot();
        var sound = Find<UI_SoundOption>();
        try
        {
            // Sound starts switched on.
            Assert.True(sound.toggle.isOn);
            sound.toggle.isOn = false;
            // OnToggled is called directly after the toggle changes, and turning sound off sets
            // the volume to 0 and shows the off sprite.
            sound.OnToggled();
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(sound.off, sound.checkImage.sprite);

            // The volume is set back to 1 before Restart, so the 0 after the restart can only come
            // from the saved choice.
            AudioListener.volume = 1f;
            Restart();
            sound = Find<UI_SoundOption>();
            Assert.False(sound.toggle.isOn);
            Assert.Equal(0f, AudioListener.volume);
            sound.toggle.isOn = true;
            sound.OnToggled();
            Assert.Equal(1f, AudioListener.volume);
        }
        finally
        {
            // The volume is global, so it is restored even if an assert fails.
            AudioListener.volume = 1f;
        }
    }

    [Fact]
    public void LowRatingAfterALevelOpensTheFeedbackMailAndGoesOn()
    {
        Boot();
        // Setting rateGame on level 1 makes the rating window open when the level's smash button
        // is pressed.
        Find<Levels>().AllLevels[0].rateGame = true;
        Smash(Start(1), 0.1f);
        // The URL list is cleared so that Assert.Single sees only this window's link.
        Application.OpenedURLs.Clear();
        Scenes.Run(() => Find<UI_BlockSmash>().OnSmash());
        var rate = Find<UI_RateGame>();
        var fills = rate.GetComponentsInChildren<UI_StarRating>().Select(s => s.fill).ToArray();
        // The window opens with all five stars filled.
        Assert.Equal(5, fills.Count(f => f.activeSelf));
        Assert.True(rate.GetComponent<Animator>().IsTriggerSet("onDisplay"));
        rate.UpdateStars(2);
        // UpdateStars(2) leaves exactly two fills active.
        Assert.Equal(2, fills.Count(f => f.activeSelf));
        rate.RateGame();
        // A rating of 2 opens a mailto link for feedback instead of the store page.
        Assert.StartsWith("mailto:", Assert.Single(Application.OpenedURLs));
        // The rating events arrive in this order: the default stars are set, the window is
        // presented, the player's stars are set, then the rating is sent.
        Assert.Equal(new[] { "set_stars", "presented", "set_stars", "rated" }, Events("APP_RATING").Select(e => e.parameters["SEQUENCE"]));
        Assert.Equal(2, Events("APP_RATING").Last().parameters["RATING"]);
        // The window closed: the smash completes and asks for the next level.
        Assert.True(Find<UI_NextLevel>().NextLevelRequested);
        // A low rating does not set hasRated.
        Assert.Equal(0, PlayerPrefs.GetInt("hasRated"));
    }

    [Fact]
    public void HighRatingOpensTheStorePageAndTheWindowThenClosesAtOnce()
    {
        Boot();
        // The level is started only so that the rating window exists in the scene.
        Start(1);
        var rate = Find<UI_RateGame>();
        int closed = 0;
        rate.WindowClosed.AddListener(() => closed++);
        rate.Display();
        // Displaying the window does not count as closing it.
        Assert.Equal(0, closed);
        rate.UpdateStars(4);
        rate.RateGame();
        // A rating of 4 opens the store page for the app's identifier, and the window closes once.
        Assert.Equal("market://details?id=" + Application.identifier, Application.OpenedURLs.Last());
        Assert.Equal(1, closed);
        int presented = Events("APP_RATING").Count(e => (string)e.parameters["SEQUENCE"] == "presented");
        // After a high rating, Display closes the window at once and logs no new presented event,
        // so both counts move only as shown.
        rate.Display();
        Assert.Equal(2, closed);
        Assert.Equal(presented, Events("APP_RATING").Count(e => (string)e.parameters["SEQUENCE"] == "presented"));
    }

    [Fact]
    public void DeleteAllDataWipesProgressAndReloadsTheMenu()
    {
        // Three stars for level 1 and 120 coins are seeded before Boot so the menu starts with
        // them.
        PlayerPrefs.SetInt("Level 1_stars", 3);
        PlayerPrefs.SetInt("total_coin", 120);
        Boot(2);
        Assert.Equal(3, Find<TotalStars>().Collected);
        Assert.Equal("120", Find<UI_TotalCurrency>().text.text);
        var menu = Find<UI_Levels>();
        Scenes.Run(() => Find<UI_DeleteAllData>().Trigger());
        // The wipe is immediate: stars drop to 0 and level 2 is locked again before any frame
        // passes.
        Assert.Equal(0, Find<TotalStars>().Collected);
        Assert.False(Find<Levels>().AllLevels[1].IsUnlocked);
        // The menu scene reloads on the next frame, so the old UI_Levels is destroyed and compares
        // equal to null.
        Engine.Tick(Frame);
        Assert.Equal("MainMenu", SceneManager.CurrentScene);
        Assert.True(menu == null);
        // The new counter shows 0 only a frame after the reload.
        Engine.Tick(Frame);
        Assert.Equal("0", Find<UI_TotalCurrency>().text.text);
        // The wipe was saved, so a new run still shows it.
        Restart();
        Assert.False(Find<Levels>().AllLevels[1].IsUnlocked);
        Assert.Equal(0, Find<TotalStars>().Collected);
    }

    [Fact]
    public void HomeQuitAndBackLeaveTheLevelAndDoNothingWithoutAGame()
    {
        PlayerPrefs.SetInt("Level 1_firstTime", 0);
        Boot();
        // On the menu, with no game under way, Home logs a single button click with its button
        // name and status.
        Scenes.Run(() => Find<UI_Home>().Trigger());
        var click = Assert.Single(Events("ON_BUTTON_CLICK"));
        Assert.Equal("Footer.Home", click.parameters["BUTTON"]);
        Assert.Equal("ON_LEVEL", click.parameters["STATUS"]);
        Scenes.Wait(0.6f);

        var flow = Start(1);
        Fail(flow);
        // Back on the fail panel retries: the flow passes RetryLevel, then within 5 seconds a new
        // LevelFlow reaches its Wave state.
        Scenes.Run(() => Find<UI_GameBack>().OnBack());
        Assert.True(Scenes.WaitFor(() => flow.State == "RetryLevel", 1));
        Assert.True(Scenes.WaitFor(() => Find<LevelFlow>() != flow && Find<LevelFlow>()?.State == "Wave", 5));
        // Home during a level returns to the menu, logs one quit event naming the level and clears
        // InGameLevel.
        Scenes.Run(() => Find<UI_Home>().Trigger());
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu", 2));
        var quit = Assert.Single(Events("ON_GAME_QUIT"));
        Assert.Equal("Level 1", quit.parameters["LEVEL_NAME"]);
        Assert.Null(Find<Levels>().InGameLevel);

        Start(1);
        // Quit during a level also returns to the menu and clears InGameLevel.
        Scenes.Run(() => Find<UI_GameQuit>().OnQuit());
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu", 2));
        Assert.Null(Find<Levels>().InGameLevel);
        // Quit and Back on a new object with no game under way leave the menu scene as it is and
        // log no error.
        var loose = new GameObject("Loose");
        loose.AddComponent<UI_GameQuit>().OnQuit();
        loose.AddComponent<UI_GameBack>().OnBack();
        Engine.Tick(Frame);
        Assert.Equal("MainMenu", SceneManager.CurrentScene);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void DebugMenuSetsConfigsGrantsNoAdsClearsDataAndReloadsFromStartUp()
    {
        Boot(2);
        var menu = Find<UI_DebugMenu>();
        var manager = Find<DebugManager>();
        // The first DebugMenu call shows the debug panel, and EnablePanel shows only the second of
        // the three panels.
        menu.DebugMenu();
        Assert.True(menu.debugPanel.activeSelf);
        menu.EnablePanel("Options");
        Assert.Equal(new[] { false, true, false }, menu.panels.Select(p => p.activeSelf));

        // Takes the first panel's last option, including inactive children; the asserts below show
        // it is the iPad option.
        var iPad = menu.panels[0].GetComponentsInChildren<UI_DebugMenuOnSelect>(true).Last();
        iPad.UpdateDebugManager();
        // Choosing it stores iPad under the debug resolution key and shows the key and the choice
        // in the menu.
        Assert.Equal("iPad", manager.SceneConfigs[DebugManager.debugResolution]);
        Assert.Equal(DebugManager.debugResolution + " iPad", menu.debugName.text + " " + menu.debugChoice.text);
        iPad.BlockGauge();
        // BlockGauge clears BlockBar and BlockBar sets it.
        Assert.False(manager.BlockBar);
        iPad.BlockBar();
        Assert.True(manager.BlockBar);
        menu.ClearChanges();
        // ClearChanges leaves the resolution entry empty.
        Assert.Equal("", manager.SceneConfigs[DebugManager.debugResolution]);

        var noAds = menu.panels[1].GetComponentInChildren<UI_DebugMenuOnSelect>(true);
        // An option never chosen sets the gauge or bar too.
        noAds.BlockGauge();
        Assert.False(manager.BlockBar);
        // The No Ads option grants the No Ads item and shows its name.
        noAds.NoAdsDebugOption();
        Assert.True(noAds.noAdsItem.IsOwned());
        Assert.Equal("No Ads", menu.debugName.text);
        // ClearAllData revokes No Ads and locks level 2 again.
        menu.ClearAllData();
        Assert.False(noAds.noAdsItem.IsOwned());
        Assert.False(Find<Levels>().AllLevels[1].IsUnlocked);

        // A second DebugMenu call hides the panel again.
        menu.DebugMenu();
        Assert.False(menu.debugPanel.activeSelf);
        menu.ReloadFromStartUp();
        // ReloadFromStartUp loads StartUp on the next frame, and only one Levels exists there
        // rather than a second copy.
        Engine.Tick(Frame);
        Assert.Equal("StartUp", SceneManager.CurrentScene);
        Assert.Single(Object.FindObjectsOfType<Levels>());
        // From StartUp the game moves on to the menu within a second.
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu" && Find<UI_Levels>() != null, 1));
    }

    [Fact]
    public void DebugResolutionSizesBlocksAndPlacesTheTrack()
    {
        Boot();
        Start(1);
        // At the default 1080 x 1920 the lowest block's height scale is 2 (checked below).
        float normal = Lowest().transform.localScale.y;
        Scenes.Run(() => Find<UI_GameQuit>().OnQuit());
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu", 2));

        // A screen taller than the fit allows (ratio 2.5): the smallest blocks, the track lowered by half.
        Screen.currentResolution = new Resolution { width = 1000, height = 2500 };
        // The resolution is restored in finally even if Start throws, so later facts run at the
        // default.
        try { Start(1); }
        finally { Screen.currentResolution = new Resolution { width = 1080, height = 1920 }; }
        // The formula used below gives 4.79 - 1.57 * 2.5 = 0.865 at ratio 2.5, which is below the
        // expected 1. The blocks are therefore at size 1, and the track drops by (2 - 1) / 2 =
        // 0.5.
        Assert.Equal((1f, -0.5f), (Lowest().transform.localScale.y, Find<Track>().transform.position.y));
        Scenes.Run(() => Find<UI_GameQuit>().OnQuit());
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu", 2));

        // The first option of the first panel sets the debug resolution that the next level uses.
        Find<UI_DebugMenu>().panels[0].GetComponentInChildren<UI_DebugMenuOnSelect>(true).UpdateDebugManager();
        Start(1);
        // iPhone X, 1125 x 2436: height 4.79 - 1.57 * 2436 / 1125, the track lowered by half the loss.
        float height = 4.79f - 1.57f * 2436f / 1125f;
        // The same formula at 1080 x 1920 gives 4.79 - 1.57 * 1.778, about 2.0, which matches the
        // normal height to two places.
        Assert.Equal(2f, normal, 2);
        // 2436 / 1125 is about 2.165, so the height is 4.79 - 3.400, about 1.390.
        Assert.Equal(height, Lowest().transform.localScale.y, 3);
        // The track drops by half of what the height lost: -(2 - 1.390) / 2 is about -0.305.
        Assert.Equal(-(2f - height) / 2f, Find<Track>().transform.position.y, 3);
        // The waypoint follows the height linearly: 0.3571 * 1.390 - 4.5142 is about -4.018.
        Assert.Equal(0.3571f * height - 4.5142f, Find<Track>().waypoint.transform.localPosition.y, 3);
    }

    [Fact]
    public void DebugCompleteFinishesTheLevelEarly()
    {
        Boot();
        var flow = Start(1);
        Scenes.Run(() => Find<UI_DebugComplete>().Trigger());
        // The debug complete button brings the flow to Success within 5 seconds and marks level 1
        // complete.
        Assert.True(Scenes.WaitFor(() => flow.State == "Success", 5));
        Assert.True(Find<Levels>().AllLevels[0].IsComplete);
    }

    [Fact]
    public void LevelEffectsRunFrameByFrameWithoutError()
    {
        PlayerPrefs.SetInt("Level 1_firstTime", 0);
        Boot(2);
        var flow = Start(1);
        Fail(flow);
        // The fail panel's animation: buttons off, game-over flash, TNT off, blocks dropped.
        Engine.Tick(Frame);
        Assert.True(Find<UI_OnTimeUp>().enabled);
        var failPanel = Find<FailScreen>().GetComponent<Animator>();
        Assert.True(failPanel.IsTriggerSet("GameOver") && failPanel.IsTriggerSet("Cancel"));
        Assert.True(Find<UI_TNT>().GetComponent<Animator>().IsTriggerSet("TurnOff"));
        // The fail animation has moved the track's waypoint below -10 on y.
        Assert.True(Find<Track>().waypoint.transform.position.y < -10f);
        Scenes.Run(() => Find<UI_GameQuit>().OnQuit());

        flow = Start(2);
        // The split test's impact effect (projectile) shows, the others not.
        Assert.Equal(new[] { true, false }, Find<UI_ImpactEffect>().impactEffects.Select(e => e.activeSelf));
        var block = Lowest();
        var hammer = Find<UI_HammerAnim>();
        var hammers = new[] { hammer.redAnimator, hammer.blueAnimator, hammer.greenAnimator, hammer.yellowAnimator };
        // The hammer is chosen by the block colour's index in Scenes.Colours, so the red, blue,
        // green, yellow array must follow that order.
        var hammerOf = hammers[Array.IndexOf(Scenes.Colours, block.id)];
        // Only the hammer of the lowest block's colour is activated.
        Assert.Equal(new[] { hammerOf }, hammers.Where(a => a.GetBool("Activated")));
        Scenes.Wait(0.3f);
        var drill = Find<UI_Drill>();
        // After 0.3 seconds the drill shows the block's trail colour, and three block numbers are
        // shown.
        Assert.Equal(block.trailColor, drill.drillImage.color);
        Assert.Equal(3, Find<UI_BlockNumbers>().GetComponentsInChildren<UI_BlockNumber>().Length);
        Scenes.Press(block.id);
        // A right press sets the hit triggers, sets off the TNT and colours the projectile with
        // the block's trail colour.
        Assert.True(hammerOf.IsTriggerSet("Hit"));
        Assert.True(drill.GetComponent<Animator>().IsTriggerSet("Hit"));
        Assert.True(Find<UI_TNT>().GetComponent<Animator>().IsTriggerSet("Explode"));
        var projectile = Find<UI_ProjectileEffect>();
        Assert.True(projectile.GetComponent<Animator>().IsTriggerSet("Hit"));
        Assert.Equal(block.trailColor, projectile.projectile.color);
        var tap = Object.FindObjectsOfType<UI_TapEffect>().Select(t => t.GetComponent<Animator>()).Single(a => a.IsTriggerSet("Tap"));
        // Exactly one tap effect fires, and its Index is the colour's position in Scenes.Colours.
        Assert.Equal(Array.IndexOf(Scenes.Colours, block.id), tap.GetInteger("Index"));
        Assert.Equal("Perfect!", Find<UI_BlockScorer>().text.text);
        Engine.Tick(Frame);
        // The counter updates a frame after the smash, from 3 blocks to 2 / 3.
        Assert.Equal("2 / 3", Find<UI_BlockCounter>().GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(Scenes.WaitFor(() => Lowest() != null, 2));
        Engine.Tick(Frame);
        // Named to the effects, the next block's colour waits for the drill's hit clip, then fades in from the last.
        Assert.True(Scenes.WaitFor(() => hammers[Array.IndexOf(Scenes.Colours, Lowest().id)].GetBool("Activated"), 1));
        Assert.NotEqual(block.id, Lowest().id);
        // Right after the switch, the drill keeps the old block's colour.
        Assert.Equal(block.trailColor, drill.drillImage.color);
        Scenes.Run(drill.UpdateColor);
        Engine.Tick(Frame);
        // UpdateColor and one frame still show the old colour.
        Assert.Equal(block.trailColor, drill.drillImage.color);
        Scenes.Wait(0.3f);
        // After 0.3 seconds the drill has taken the new block's colour.
        Assert.Equal(Lowest().trailColor, drill.drillImage.color);
        // A button without an Animator smashes the block as the others do.
        var plain = new GameObject("Plain").AddComponent<UI_BlockRemoverPressed>();
        plain.gameObject.AddComponent<UnityEngine.UI.Button>();
        // The button sits under the same parent as the real buttons and uses the prefab of the
        // lowest block's colour.
        plain.transform.SetParent(Find<UI_BlockRemoverPressed>().transform.parent);
        plain.blockPrefab = Scenes.BlockPrefabs[Lowest().id];
        // One frame passes before the press so the new component's start-up runs.
        Engine.Tick(Frame);
        Scenes.Run(() => plain.OnPointerDown(new UnityEngine.EventSystems.PointerEventData()));
        Engine.Tick(Frame);
        // The smash from this button counts like the others: 1 / 3.
        Assert.Equal("1 / 3", Find<UI_BlockCounter>().GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("", errors.ToString());
        Assert.True(Scenes.WaitFor(() => Lowest() != null, 2));
        Engine.Tick(Frame);
        Scenes.Press(Wrong(Lowest()));
        // A wrong press sets the projectile's Miss trigger.
        Assert.True(projectile.GetComponent<Animator>().IsTriggerSet("Miss"));
        Scenes.Wait(0.6f);
        Smash(flow, 0.1f);

        // The meter and its needle follow the rule's value; one light shows.
        var meter = Find<UI_BlockMeter>();
        // currentValue is a percentage, so dividing by 100 gives the fill fraction; for example 50
        // becomes 0.5.
        float value = Find<Rule_BlockMeter>().currentValue / 100f;
        Assert.Equal(value, meter.blockMeter.fillAmount);
        Assert.Single(meter.lights, l => l.activeSelf);
        Assert.Single(Find<UI_BlockMeterNeedle>().lights, l => l.activeSelf);
        // eulerAngles.z lies between 0 and 360, so 360 is subtracted. For a value of 0.5 the z
        // angle is 270, and 270 - 360 gives -90, which equals -180 * 0.5.
        Assert.Equal(-180f * value, Find<UI_BlockMeterNeedle>().needle.rotation.eulerAngles.z - 360f, 0);
        // After the last smash no block numbers remain, and FollowScale matches the scorer's
        // scale.
        Assert.Empty(Find<UI_BlockNumbers>().GetComponentsInChildren<UI_BlockNumber>());
        Assert.Equal(Find<UI_BlockScorer>().transform.localScale, Find<FollowScale>().transform.localScale);
        // A rating shown before the scorer's Start finds its own text.
        var scorer = new GameObject("Scorer").AddComponent<UI_BlockScorer>();
        new GameObject("Text").AddComponent<TMPro.TextMeshProUGUI>().transform.SetParent(scorer.transform);
        // ScoreShow(0f) rates the hit as Perfect! in the child text the scorer found for itself.
        Scenes.Run(() => scorer.ScoreShow(0f));
        Assert.Equal("Perfect!", scorer.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        // The layout disabler has switched its LayoutGroup off.
        Assert.False(Find<UI_LayoutDisabler>().GetComponent<UnityEngine.UI.LayoutGroup>().enabled);

        // The results: the bad note (none here: "Best"), the smash of the next-level button.
        Scenes.Wait(4.5f);
        Assert.Contains(Object.FindObjectsOfType<UI_BadBonus>(), row => row.flavourText.text == "Best");
        Assert.True(Find<UI_BadFlavour>().GetComponent<Animator>().IsTriggerSet("Display"));
        Scenes.Run(() => Find<UI_BlockSmash>().OnSmash());
        Assert.True(Find<UI_BlockSmash>().GetComponent<Animator>().IsTriggerSet("Smash"));

        // An announcement state of the canvas animator.
        var canvas = Find<Announcer>().GetComponent<Animator>();
        // The behaviour is driven by hand, entering and leaving with the canvas's current state
        // info.
        var announce = ScriptableObject.CreateInstance<AnnouncementBehaviour>();
        announce.OnStateEnter(canvas, canvas.GetCurrentAnimatorStateInfo(0), 0);
        var shown = Find<Announcer>().GetComponentInChildren<UI_Announcement>();
        Assert.True(shown.GetComponent<Animator>().IsTriggerSet("OnAnnounce"));
        announce.OnStateExit(canvas, canvas.GetCurrentAnimatorStateInfo(0), 0);
        Engine.Tick(Frame);
        // Leaving the state removes the announcement by the next frame.
        Assert.True(shown == null);
        Assert.Equal("", errors.ToString());
    }

    // The Facebook example menus are internal to the game's assembly: drawn as a host would.
    static MenuBase Menu(string name)
    {
        // The type is looked up by its name in the assembly that holds Game, because the example
        // menus are not visible to the tests.
        var type = typeof(Game).Assembly.GetType("Facebook.Unity.Example." + name);
        return (MenuBase)new GameObject(name).AddComponent(type);
    }

    static string Draw(MenuBase menu, string button)
    {
        // The click is queued before the OnGUI pass, so the button with that label reports pressed
        // while the pass draws it; Status then holds the result.
        GUILayout.Click(button);
        menu.OnGUI();
        return menu.Status;
    }

    [Fact]
    public void FacebookMenusCallFbAndShowTheUnavailableResult()
    {
        LogView.Lines.Clear();
        FB.LoggedEvents.Clear();
        // The mobile paths are used here, and the finally block restores the flag so later facts
        // see the default.
        Constants.IsMobile = true;
        try
        {
            Assert.Equal("Error: Mobile.RefreshCurrentAccessToken: the Facebook service is not available here",
                Draw(Menu("AccessTokenMenu"), "Refresh Access Token"));
            Assert.Equal("Logged FB.AppEvent", Draw(Menu("AppEvents"), "Log FB App Event"));
            var logged = Assert.Single(FB.LoggedEvents);
            Assert.Equal("fb_mobile_achievement_unlocked", logged.logEvent);
            Assert.Equal("Clicked 'Log AppEvent' button", logged.parameters["fb_description"]);
            var links = Menu("AppLinks");
            Assert.StartsWith("Error: GetAppLink:", Draw(links, "Get App Link"));
            Assert.StartsWith("Error: Mobile.FetchDeferredAppLinkData:", Draw(links, "Fetch Deferred App Link"));
            var pay = Menu("Pay");
            // The product field gets its text before Pay is drawn, so the call carries coins_100.
            GUILayout.Type("Product: ", "coins_100");
            Assert.Equal("Error: Canvas.Pay(coins_100): the Facebook service is not available here", Draw(pay, "Call Pay"));
            // Each of the five draws adds one log line, and the last line is Pay's status.
            Assert.Equal(5, LogView.Lines.Count);
            Assert.Equal(pay.Status, LogView.Lines.Last());
        }
        finally
        {
            Constants.IsMobile = false;
        }
    }

    [Fact]
    public void ReadingFileLogsTheFileTextAndAMissingFileGivesNone()
    {
        string path = Path.Combine(dataDir, "text.txt");
        File.WriteAllText(path, "hello from a file");
        var output = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            var reader = new GameObject("Reader").AddComponent<ReadingFile>();
            // The file path is turned into an absolute file URI for the reader to load.
            reader.url = new Uri(path).AbsoluteUri;
            var missing = new GameObject("Missing").AddComponent<ReadingFile>();
            missing.url = new Uri(Path.Combine(dataDir, "none.txt")).AbsoluteUri;
            // The 0.1-second wait lets both loads finish while Console output is still captured.
            Scenes.Wait(0.1f);
        }
        finally
        {
            // Console output is restored even if setup throws.
            Console.SetOut(stdout);
        }
        // The found file logs its text, and the missing file logs an empty line.
        Assert.Equal(new[] { "hello from a file", "" }, output.ToString().Split(Environment.NewLine).Take(2));
        Assert.Equal("", errors.ToString());
    }
}
