/*
 * Drives the game through its scenes to check replays end to end: a played level is recorded and
 * uploaded, found in the debug browser by filters or a CSV of ids, loaded with its level and game
 * mode, and played back. A test stores replays in the database first, then opens the browser,
 * searches and reads the listed rows. Only after a row's level has loaded can playback be started,
 * and the result string from recording is compared with the one from playback. Helpers press
 * blocks with the same 0.3 s delay in both directions so the recorded and replayed timings line
 * up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Replays: recorded in a level, uploaded, browsed, loaded and played back.
/// </summary>
public class ReplayTests : GameTest
{
    /// <summary>
    /// Looked up on every access because each level load brings a new LevelFlow; it is null until a
    /// level is in play, which is why LoadAndStart checks it before its State.
    /// </summary>
    static LevelFlow Flow => Find<LevelFlow>();

    /// <summary>Opens the replay scene; its browser is an editor tool.</summary>
    static UI_DebugReplay Browser()
    {
        // True only for the length of the load, so the browser scene builds its editor-only parts
        // while the rest of the run still sees a device.
        Application.isEditor = true;
        Scenes.Load("Replay");
        Application.isEditor = false;
        return Find<UI_DebugReplay>();
    }

    /// <summary>
    /// Writes each replay under "replays" keyed by its replay_id as JSON, one engine run per
    /// replay, so tests can search without playing a level first.
    /// </summary>
    static void Store(params ReplayData[] replays)
    {
        var db = Find<DatabaseManager>();
        foreach (var r in replays) Engine.Run(() => db.AddReplay("replays", r.replay_id, JsonUtility.ToJson(r)));
    }

    /// <summary>
    /// Blocks on the read's Result and counts every stored replay; the first test uses it to check
    /// that a play uploads exactly one and a playback uploads none.
    /// </summary>
    static int Stored() => FirebaseDatabase.DefaultInstance.GetReference("replays").GetValueAsync().Result.Children.Count();

    /// <summary>
    /// Sets one filter row: the dropdown takes the option whose text starts with the type followed
    /// by "(", the input takes the value, and the toggle marks it as an OR filter whose value is a
    /// comma list.
    /// </summary>
    static void Filter(UI_ReplayFilter filter, string type, string value, bool or = false)
    {
        // FindIndex gives -1 when no option matches, so a mistyped type leaves no option chosen.
        filter.dropdown.value = filter.dropdown.options.FindIndex(o => o.text.StartsWith(type + "("));
        filter.input.text = value;
        filter.toggle.isOn = or;
    }

    /// <summary>The result list as shown, after the old rows have gone at the end of the frame.</summary>
    static string Results(UI_DebugReplay browser)
    {
        // One frame lets the rows of the previous search be destroyed before the list is read.
        Engine.Tick(Frame);
        // Header rows give "Player: <id>" and option rows "<replay_id> <level text>", read in
        // hierarchy order and joined with " | ", e.g. "Player: a | r1 Level 1"; every other
        // behaviour maps to null and is dropped.
        return string.Join(" | ", browser.searchContent.GetComponentsInChildren<MonoBehaviour>().Select(c =>
            c is UI_DebugReplayHeader h ? h.headerText.text : c is UI_DebugReplayOption o ? o.replayData.replay_id + " " + o.levelNumber.text : null).Where(s => s != null));
    }

    /// <summary>Chooses the listed replay and starts its level from UI_ReplayLevel once it is loaded.</summary>
    static void LoadAndStart(UI_DebugReplayOption option)
    {
        var start = Find<UI_ReplayLevel>().startButton.GetComponent<Button>();
        // Start stays disabled until a replay has been chosen and loaded.
        Assert.False(start.interactable);
        Engine.Run(option.selectButton.onClick.Invoke);
        // 0.1 s is the time allowed for the chosen replay to load before Start must be enabled.
        Scenes.Wait(0.1f);
        Assert.True(start.interactable);
        Engine.Run(start.onClick.Invoke);
        // Up to 3 s for the level scene to reach the Wave state.
        Assert.True(Scenes.WaitFor(() => Flow != null && Flow.State == "Wave", 3));
    }

    /// <summary>Waits for the level's first block, then 0.3 s as the player does, and starts the replay.</summary>
    static UI_Replay StartReplay()
    {
        // The 0.3 s after the first block appears matches PlayThrough's wait, so the first
        // recorded break and its replay start from the same point.
        Scenes.WaitFor(() => Lowest() != null, 5);
        Scenes.Wait(0.3f);
        var controls = Find<UI_Replay>();
        Engine.Run(controls.startButton.onClick.Invoke);
        return controls;
    }

    /// <summary>
    /// Plays the level in play to the win: each block is pressed 0.3 s after it is the lowest, with the wrong
    /// colour at the listed presses; a fail is revived with coins.
    /// </summary>
    static void PlayThrough(params int[] wrong)
    {
        // n counts passes, revives included, and the cap of 40 ends a level that never reaches
        // Success.
        for (int n = 0; n < 40 && Flow.State != "Success"; n++)
        {
            // Each pass ends on a new lowest block, a fail or the win, or after 5 s.
            Scenes.WaitFor(() => Lowest() != null || Flow.State == "Failure" || Flow.State == "Success", 5);
            if (Flow.State == "Failure")
            {
                // Half a second lets the fail screen come up before the revive is asked for; it is
                // paid for with coins the test granted.
                Scenes.Wait(0.5f);
                Scenes.Run(() => Find<UI_OnWaveRestart>().OnWaveRestart());
                Scenes.WaitFor(() => Flow.State == "Wave", 5);
            }
            else if (Flow.State != "Success")
            {
                Scenes.Wait(0.3f);
                string colour = Lowest().id;
                // A wrong press swaps red for blue and any other colour for red, so it never
                // matches the block.
                Scenes.Press(wrong.Contains(n) ? (colour == "red" ? "blue" : "red") : colour);
                // 0.1 s lets the press be handled before the next pass looks for the lowest block.
                Scenes.Wait(0.1f);
            }
        }
    }

    static string Result()
    {
        var level = Find<Levels>().InGameLevel;
        var s = Find<Streaks>();
        // Packs state, level, stars, hearts, the four block grades, misses and best streak into
        // one string, so a playback matches only if every count is the same.
        return Flow.State + " " + level.name + " stars " + level.GetComponent<Stars>().AchievedThisGame + " hearts " + level.GetComponent<Hearts>().Remaining
            + $" blocks {s.PerfectBlocks}/{s.GreatBlocks}/{s.OkBlocks}/{s.SlowBlocks} missed {s.MissedBlocks} streak {s.HighestStreak}";
    }

    [Fact]
    public void APlayedLevelIsUploadedFoundByAFilterLoadedAndPlayedBackToTheSameResult()
    {
        // Enables replay uploads through the remote config read at boot, so finishing the level
        // uploads its replay.
        File.WriteAllText(Path.Combine(dataDir, "remote.json"),
            "{\"replayUploadHandler\":{\"data\":[{\"version\":1,\"data\":{\"uploadReplays\":true,\"uploadLevelComplete\":true,\"uploadAllLevels\":true}}]}}");
        PlayerPrefs.SetInt("Level 1_firstTime", 0);
        Boot();
        // 50 coins are added so the fail can be revived with coins.
        Engine.Run(() => Find<TotalCurrency>().Change(50, true));
        PlayLevel(1);
        // Wrong presses on passes 1 to 3 fail the level; the revive then leaves one heart, which
        // is why the result shows " hearts 1 ".
        PlayThrough(1, 2, 3);
        string result = Result();
        Assert.StartsWith("Success Level 1 ", result);
        Assert.Contains(" hearts 1 ", result);
        string id = Find<ReplayUploadManager>().LastReplayId;
        Assert.Equal(1, Stored());

        var browser = Browser();
        // Two empty filter rows; the tick lets them appear under filterContent before they are
        // read.
        Engine.Run(() => { browser.AddFilter(); browser.AddFilter(); });
        Engine.Tick(Frame);
        var filters = browser.filterContent.GetComponentsInChildren<UI_ReplayFilter>();
        string user = PlayerPrefs.GetString("replayUserId");
        Filter(filters[0], "user_id", user);
        Filter(filters[1], "level_achieved", "true");
        Engine.Run(browser.Search);
        Assert.Equal("Search Completed", browser.consoleText.text);
        // The user_id and level_achieved filters together leave one header and the single uploaded
        // replay.
        Assert.Equal("Player: " + user + " | " + id + " Level 1", Results(browser));
        var option = browser.searchContent.GetComponentInChildren<UI_DebugReplayOption>();
        Assert.Equal("Achieved", option.replayState.text);
        var lines = option.replayData.replay_data.Split('\n');
        // Twelve recorded lines: the first break at time 0, then later breaks with their times;
        // the fifth line is the revive after the three wrong presses.
        Assert.Equal(12, lines.Length);
        Assert.Equal("BREAK_EVENT,red,0", lines[0]);
        Assert.StartsWith("BREAK_EVENT,red,0.9", lines[1]);
        Assert.Equal("REVIVE_EVENT,,0", lines[4]);

        var debug = Find<DebugManager>();
        LoadAndStart(option);
        // A replay without a game mode runs in the normal game scene; compare the one-life scene
        // chosen later.
        Assert.Equal("Assets/Scenes/BasicGame.unity", debug.SceneConfigs["basicGameScene"]);
        var controls = StartReplay();
        // Paused, nothing is pressed; the slider sets the speed.
        Engine.Run(controls.pauseButton.onClick.Invoke);
        Scenes.Wait(0.1f);
        int reactions = Find<BlockDetector>().ReactionCount;
        Scenes.Wait(2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(reactions, Find<BlockDetector>().ReactionCount);
        Engine.Run(controls.pauseButton.onClick.Invoke);
        // The slider value becomes the time scale, so the rest of the replay runs at double speed.
        controls.speedSlider.value = 2f;
        // Up to 15 s for the end panel and the Success state together.
        Assert.True(Scenes.WaitFor(() => controls.replayEndPanel.gameObject.activeSelf && Flow.State == "Success", 15));
        Assert.Equal(2f, Time.timeScale);
        // The playback reaches the exact result string of the recorded play.
        Assert.Equal(result, Result());
        // Playing a replay back does not upload another one.
        Assert.Equal(1, Stored());
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void AQuitReplayShowsTheQuitMessageAndTheControlsHideRestartAndGoHome()
    {
        Scenes.Boot();
        // A replay that breaks one block and quits; its achieved flag is false, so the browser
        // shows it as Failed.
        Store(new ReplayData("u", "r1", "BREAK_EVENT,red,0\nQUIT_EVENT,,0", 1, false, "01/02/2024"));
        var browser = Browser();
        Engine.Run(browser.Search);
        var option = browser.searchContent.GetComponentInChildren<UI_DebugReplayOption>();
        Assert.Equal("Failed", option.replayState.text);
        LoadAndStart(option);
        var controls = StartReplay();
        // The quit event ends the replay within 2 s and shows the quit message.
        Assert.True(Scenes.WaitFor(() => controls.replayEndPanel.gameObject.activeSelf, 2));
        Assert.True(controls.messagePanel.gameObject.activeSelf);
        Assert.Equal("Player quit the level", controls.MessageText.text);

        // Each Space press toggles the controls: the first hides Start, the second shows it again.
        Input.SetKeyDown(KeyCode.Space);
        Engine.Tick(Frame);
        Assert.False(controls.startButton.gameObject.activeSelf);
        Input.SetKeyDown(KeyCode.Space);
        Engine.Tick(Frame);
        Assert.True(controls.startButton.gameObject.activeSelf);

        // Restart starts the level again with the replay ready, and hides the end and message
        // panels.
        Engine.Run(controls.restartButton.onClick.Invoke);
        Engine.Tick(Frame);
        Assert.True(Scenes.WaitFor(() => Flow.State == "Wave", 3));
        Assert.False(controls.replayEndPanel.gameObject.activeSelf);
        Assert.False(controls.messagePanel.gameObject.activeSelf);
        Assert.True(Find<ReplayPlayer>().Ready);

        // Quit returns to the main menu, hides the controls, puts the time scale back to 1 and
        // leaves no level in play.
        Engine.Run(controls.transform.Find("Quit").GetComponent<Button>().onClick.Invoke);
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu", 2));
        Assert.False(controls.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Find<Levels>().InGameLevel);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void EachFilterKeyChoosesTheQueryInTheDatabaseOrderAndTheRestFilterOnTheClient()
    {
        // A DatabaseManager on its own, without booting the game; the tick lets it start before
        // replays are stored.
        var db = new GameObject("Database").AddComponent<DatabaseManager>();
        Engine.Tick(Frame);
        Store(new ReplayData("a", "r1", "", 1, true, "01/02/2024"), new ReplayData("a", "r2", "", 2, false, "01/02/2024", "one_life"),
            new ReplayData("b", "r3", "", 2, true, "01/02/2024"), new ReplayData("b", "r4", "", 3, false, "01/02/2024"));
        // Runs one query and collects the replay ids handed to the callback, space separated; the
        // callback returns true.
        string Ids(Dictionary<string, object> and, Dictionary<string, string> or = null, int limit = 50)
        {
            string ids = null;
            Engine.Run(() => db.GetReplays(r => { ids = string.Join(" ", r.Select(x => x.replay_id)); return true; }, and, or, limit));
            return ids;
        }
        // Every key at once; each query removes from this dictionary the one key it sends, so the
        // loop sees one key fewer per call.
        var filter = new Dictionary<string, object> { { "level_failed", false }, { "level_achieved", true }, { "date", "01/02/2024" },
            { "level", 2 }, { "gameMode", "three_lives" }, { "user_id", "b" }, { "replay_id", "r3" } };
        // Each query takes the first key in this order out of the caller's dictionary.
        foreach (var (key, ids) in new[] { ("replay_id", "r3"), ("user_id", "r3"), ("gameMode", "r3"), ("level", "r3"),
            ("date", "r1 r3"), ("level_achieved", "r1 r3"), ("level_failed", "r1 r3") })
        {
            // Trace: replay_id r3 matches the rest; user_id b gives r3 and r4 and level 2 keeps
            // r3; from date on, the query keeps all four and the achieved and not-failed filters
            // leave r1 and r3.
            int count = filter.Count;
            Assert.Equal(ids, Ids(filter));
            Assert.False(filter.ContainsKey(key), key);
            Assert.Equal(count - 1, filter.Count);
        }
        // With the dictionary now empty, the limit of 3 returns the first three replays.
        Assert.Equal("r1 r2 r3", Ids(filter, null, 3));
        // The query takes the limit before the client filters: user b's first replay is level 2.
        Assert.Equal("", Ids(new Dictionary<string, object> { { "user_id", "b" }, { "level", 3 } }, null, 1));
        // OR values are comma lists matched as text on the client.
        Assert.Equal("r4", Ids(new Dictionary<string, object>(), new Dictionary<string, string> { { "level", "1,3" }, { "level_achieved", "False" } }));
        // User a's replays are r1 and r2; the level list 2 or 3 keeps r2.
        Assert.Equal("r2", Ids(new Dictionary<string, object> { { "user_id", "a" } }, new Dictionary<string, string> { { "level", "2,3" } }));
    }

    [Fact]
    public void ARepeatedFilterTypeOrABadValueIsReportedAndNoQuerySent()
    {
        Scenes.Boot();
        Store(new ReplayData("a", "r1", "", 1, true, "d"), new ReplayData("b", "r2", "", 1, false, "d"), new ReplayData("c", "r3", "", 2, true, "d"));
        var browser = Browser();
        Engine.Run(() => { browser.AddFilter(); browser.AddFilter(); });
        Engine.Tick(Frame);
        var filters = browser.filterContent.GetComponentsInChildren<UI_ReplayFilter>();
        // level 1 as an AND filter and users a or b as an OR filter leave r1 and r2; r3 is level
        // 2.
        Filter(filters[0], "level", "1");
        Filter(filters[1], "user_id", "a,b", true);
        Engine.Run(browser.Search);
        string found = Results(browser);
        Assert.Equal("Player: a | r1 Level 1 | Player: b | r2 Level 1", found);
        // Kept to show that the failing searches below leave the cache as it was.
        var cached = Find<DatabaseManager>().CachedReplays;

        browser.OpenTab("filter");
        // Two rows of the same type end the search with an ArgumentException in the console.
        Filter(filters[1], "level", "2");
        Engine.Run(browser.Search);
        Assert.StartsWith("System.ArgumentException", browser.consoleText.text);
        // A level that is not a number in the OR list, and an achieved value that is not a bool,
        // end it with a FormatException.
        Filter(filters[1], "level", "two", true);
        Filter(filters[0], "level_achieved", "yes");
        Engine.Run(browser.Search);
        Assert.StartsWith("System.FormatException", browser.consoleText.text);
        // The same cache object means no query replaced it, and the result tab still lists the
        // first search.
        Assert.Same(cached, Find<DatabaseManager>().CachedReplays);
        browser.OpenTab("results");
        Assert.Equal(found, Results(browser));
    }

    [Fact]
    public void TheCsvHeaderDecidesUserOrReplayIdsAndACancelledPickSaysSo()
    {
        Scenes.Boot();
        Store(new ReplayData("b", "r1", "", 1, true, "d"), new ReplayData("a", "r2", "", 1, false, "d"),
            new ReplayData("a", "r3", "", 3, true, "d"), new ReplayData("c", "r4", "", 2, true, "d"));
        var browser = Browser();
        string csv = Path.Combine(dataDir, "ids.csv");
        // Writes the lines as the CSV, clears the console and searches, returning "<console>:
        // <rows>" so an empty console shows as ": ".
        string Search(params string[] lines)
        {
            File.WriteAllText(csv, string.Join(Environment.NewLine, lines));
            browser.consoleText.text = "";
            Engine.Run(browser.SearchCSV);
            return browser.consoleText.text + ": " + Results(browser);
        }
        // The file picker returns the CSV path; it is put back to null in finally so other tests
        // are not affected.
        SFB.StandaloneFileBrowser.OpenPaths = new[] { csv };
        try
        {
            // Grouped by player, highest level first.
            Assert.Equal("Search Completed: Player: a | r3 Level 3 | r2 Level 1 | Player: b | r1 Level 1", Search("user_id", "a", "b", ""));
            // Header and ids on one comma-separated line read as replay ids; r9 matches nothing
            // and is left out.
            Assert.Equal("Search Completed: Player: b | r1 Level 1 | Player: c | r4 Level 2", Search("replay_id,r4,r9,r1"));
            // A header other than user_id or replay_id writes nothing to the console and lists no
            // rows.
            Assert.Equal(": ", Search("level", "1"));
            // No path picked gives the file selection error.
            SFB.StandaloneFileBrowser.OpenPaths = new string[0];
            Engine.Run(browser.SearchCSV);
            Assert.Equal("Error during file selection", browser.consoleText.text);
        }
        finally
        {
            SFB.StandaloneFileBrowser.OpenPaths = null;
        }
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void AReplayLinesFieldsParseToTheirEventAndItsLevelStartsInItsGameMode()
    {
        // A device whose locale writes decimals with a comma.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Scenes.Boot();
        int coins = Find<TotalCurrency>().Total;
        var events = new[]
        {
            new REPLAY_DATA { EVENT = REPLAY_EVENT.BREAK_EVENT, COLOUR_PRESSED = "green", BREAK_TIME = 0f },
            new REPLAY_DATA { EVENT = REPLAY_EVENT.BREAK_EVENT, COLOUR_PRESSED = "yellow", BREAK_TIME = 1.25f },
            new REPLAY_DATA { EVENT = REPLAY_EVENT.REVIVE_EVENT, COLOUR_PRESSED = "" },
            new REPLAY_DATA { EVENT = REPLAY_EVENT.QUIT_EVENT, COLOUR_PRESSED = "" },
        };
        // Each event's string is one line; the trailing newline must not add an event, since
        // AssignedData has to equal the four written.
        Store(new ReplayData("u", "r1", string.Join("\n", events) + "\n", 2, false, "d", "one_life"));
        var browser = Browser();
        var debug = Find<DebugManager>();
        Engine.Run(browser.Search);
        LoadAndStart(browser.searchContent.GetComponentInChildren<UI_DebugReplayOption>());
        var loader = Find<ReplayLoader>();
        Assert.Equal(events, loader.AssignedData);
        // Loading the replay adds the loader's replayCoins to the player's total.
        Assert.Equal(coins + loader.replayCoins, Find<TotalCurrency>().Total);
        Assert.Equal("Level 2", Find<Levels>().InGameLevel.name);
        // The one_life game mode selects the one-life game scene.
        Assert.Equal("Assets/Scenes/BasicGame_OneLife.unity", debug.SceneConfigs["basicGameScene"]);
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
    }

    [Fact]
    public void AReplayLoadsWithNoCoinsToGiveAndARestartDuringItsReviveWaitsForStart()
    {
        Scenes.Boot();
        Store(new ReplayData("u", "r1", "REVIVE_EVENT,,0\nBREAK_EVENT,red,0", 1, false, "d"));
        var browser = Browser();
        // With no currency reference, loading gives no coins and must still finish without an
        // error.
        Find<ReplayLoader>().currencyReference = null;
        int coins = Find<TotalCurrency>().Total;
        Engine.Run(browser.Search);
        LoadAndStart(browser.searchContent.GetComponentInChildren<UI_DebugReplayOption>());
        Assert.Equal(coins, Find<TotalCurrency>().Total);
        var controls = StartReplay();
        Assert.True(Find<ReplayPlayer>().Playing);
        // Restart while the replay waits on its first revive event.
        Engine.Run(controls.restartButton.onClick.Invoke);
        Assert.True(Scenes.WaitFor(() => Flow.State == "Wave", 3));
        // The revive it waited on is dropped: none is tried (no video here, which logs an error).
        Scenes.Wait(2f);
        // After the restart the dropped revive is not tried, so two seconds later the replay is
        // still not playing.
        Assert.False(Find<ReplayPlayer>().Playing);
        Assert.Equal("", errors.ToString());
    }
}
