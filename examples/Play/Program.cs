/*
 * Drives the game from text commands. Main boots the scenes, then for each line of standard input
 * it echoes the line and hands it to Command. Command acts on the first matching object in the
 * loaded scenes and usually advances one frame. Every frame passes through Frames, which ticks the
 * engine and then calls Watch. Watch compares the scene, LevelFlow state, coins, wave, lowest
 * detected block, lives, meter, clock and panels with what the static fields remember from the
 * previous frame, and prints only what changed. Actions go through Scenes.Run, so an exception in
 * game code is logged to standard error and the session goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Facebook.Unity.Example;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: Unity's part as the game's host. Builds the scenes (Scenes), runs frames of 1/30 s and reads
/// commands from standard input; prints what the game does, read from its objects. The game's own log
/// (Debug.Log, exceptions) goes to standard error, as Unity's player log would.
/// </summary>
static class Program
{
    /// <summary>
    /// The real standard output, captured before Console is redirected; every transcript line goes
    /// here, apart from the game's own log.
    /// </summary>
    static TextWriter Out;

    static void Say(string text) => Out.WriteLine(text);

    static void Main()
    {
        // The order matters: Out has to be taken before Console.SetOut below, or transcript lines
        // would land on standard error with the game's log.
        Out = Console.Out;
        // LevelFlow prints to the same transcript writer.
        LevelFlow.Out = Out;
        Console.SetOut(Console.Error);
        // Played as in the editor, where the replay browser (an editor tool) works.
        Application.isEditor = true;
        // Boot loads StartUp and runs its first frames; the Watch after it prints the opening
        // scene header before any command is read.
        Scenes.Boot();
        Watch();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces collapse, and a blank line is skipped without an echo.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Say("> " + string.Join(" ", words));
            // Both quit and the end of input leave the loop, so the PlayerPrefs save below runs
            // either way.
            if (words[0] == "quit") break;
            Command(words[0], string.Join(" ", words.Skip(1)));
        }
        PlayerPrefs.Save();
    }

    static void Command(string c, string arg)
    {
        // Both parses read the whole argument; a failed parse leaves 0. So "play" alone means the
        // current level, and "wait" with bad text runs no frames and only prints the status.
        int.TryParse(arg, out int n);
        float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds);
        switch (c)
        {
            case "levels": Levels(); return;
            case "pack": Pack(n); return;
            case "play": Play(n); return;
            // Cases that break fall through to the single frame at the end, so the game reacts
            // before the next line is read; cases that return have already run frames or only
            // print.
            case "red": case "blue": case "green": case "yellow": Press(c); break;
            // The seconds round to whole frames, e.g. "wait 2" gives 2 / (1/30) = 60 frames and
            // "wait 0.5" gives 15.
            case "wait": Frames(Mathf.RoundToInt(seconds / Scenes.Frame)); Status(); return;
            // Reviving is possible only while the fail panel's UI_OnTimeUp is enabled.
            case "revive": Act<UI_OnTimeUp>(t => { if (t.enabled) t.waveRestart.OnWaveRestart(); else Say("  no revive now"); }); break;
            case "video": Act<Game>(g => g.OnWatchVideo("rewardedAdPlacement")); break;
            case "retry": Act<UI_Retry>(r => Scenes.Click(r)); break;
            case "back": Act<UI_GameBack>(b => b.OnBack()); break;
            case "next": Act<UI_BlockSmash>(s => s.OnSmash()); break;
            case "menu": Act<UI_Home>(h => h.Trigger()); break;
            case "coins": Say("  coins " + Coins()); return;
            case "shop": Shop(); return;
            case "skin": Skin(n); break;
            case "buy": Buy(n); break;
            // The bundle's own OnBuy is routed through Buy, so its purchase events are printed as
            // well.
            case "bundle": Act<UI_BundlePurchaseable>(b => Buy(b.purchaseable, b.OnBuy)); break;
            case "offer": Offer(); break;
            case "daily": Daily(); break;
            case "tap": Tap(arg); break;
            case "type": Type(arg); break;
            case "screen": Screen(); return;
            case "scene": Scene(arg); break;
            case "read": Read(arg); return;
            default:
                Say("  commands: levels, pack N, play [N], red, blue, green, yellow, wait S, revive, video, retry, back, next, menu, coins, shop, skin N, buy N, bundle, offer, daily, " +
                    "tap NAME, type NAME TEXT, screen, scene NAME, read URL, quit");
                return;
        }
        Frames(1);
    }

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>
    /// When no object of the type is loaded, only "not here" is printed; the caller still advances
    /// its frame.
    /// </summary>
    static void Act<T>(Action<T> action) where T : Object
    {
        var target = Find<T>();
        if (target == null) Say("  not here");
        else Scenes.Run(() => action(target));
    }

    /// <summary>
    /// Watch runs after every tick, so changes print in frame order instead of being merged over a
    /// long wait.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Tick(Scenes.Frame);
            Watch();
        }
    }

    /// <summary>
    /// First throws when no TotalCurrency holds the coin; the Economy root built by StartUp is kept
    /// across scenes, so after Boot there is always one.
    /// </summary>
    static int Coins() => All<TotalCurrency>().First(t => t.currencyReference == Scenes.Coin).Total;
    static Level InGame() => Find<Levels>().InGameLevel;
    /// <summary>
    /// Counts broken blocks of every grade, misses excluded; it is 0 outside a level, where no
    /// Streaks exists.
    /// </summary>
    static int Breaks(Streaks s) => s == null ? 0 : s.PerfectBlocks + s.GreatBlocks + s.OkBlocks + s.SlowBlocks;
    /// <summary>
    /// Levels scored by blocks broken report their own score; otherwise the break count stands in
    /// as the score.
    /// </summary>
    static int Score() => InGame()?.blocksBrokenScoring?.CurrentScore ?? Breaks(Find<Streaks>());

    // ---- what the game does, watched frame by frame

    static string scene, state;
    /// <summary>
    /// The LevelFlow seen at the last header; a different one means a level has been loaded or
    /// reloaded.
    /// </summary>
    static LevelFlow seen;
    /// <summary>
    /// The menu's UI_Transition in the previous frame, used to spot a menu scene that has been
    /// loaded again.
    /// </summary>
    static UI_Transition canvas;
    /// <summary>
    /// prepared and composed make the wave and mode lines print once; videoOff and starOffer
    /// remember the previous frame so that only an off-to-on change prints.
    /// </summary>
    static bool prepared, videoOff, starOffer, composed;
    static Block target;
    /// <summary>
    /// -1 forces the first lives, meter and clock values to print; coins at -1 stops the first
    /// frame from printing a change; bonuses counts the result rows already printed.
    /// </summary>
    static int hearts, meter, coins = -1, clock, bonuses;

    static void Watch()
    {
        var flow = Find<LevelFlow>();
        // A menu scene loaded again (its canvas is new) counts as a change too; a level's canvas comes with its UI part.
        var now = Find<UI_Transition>();
        // A change of scene name or LevelFlow starts a new section; with no level, a fresh menu
        // canvas does too.
        if (SceneManager.CurrentScene != scene || flow != seen || (flow == null && now != canvas))
        {
            scene = SceneManager.CurrentScene;
            seen = flow;
            Say("== " + (flow != null ? InGame().name : scene) + " ==");
            if (flow == null) Say("  coins " + Coins() + ", stars " + Find<TotalStars>().Collected + ", next up: " + (Find<Levels>().CurrentLevel?.name ?? "none, all done"));
            // Resets the per-scene memory, so the new scene's wave, lives, meter, clock and bonus
            // rows all print again.
            state = null; target = null; prepared = composed = false; hearts = meter = clock = -1; bonuses = 0;
        }
        // Updated every frame, after the comparison, so a reload shows up exactly once.
        canvas = now;
        // OnState runs once per state change, not once per frame.
        if (flow != null && flow.State != state)
        {
            state = flow.State;
            OnState();
        }
        int total = Coins();
        // The first reading only primes coins, since coins is -1 then.
        if (coins >= 0 && total != coins) Say("  coins " + coins + " -> " + total);
        coins = total;
        Panels();
        var spawner = Find<BlockWaveSpawner>();
        // The level's parts (mode, layout, UI) load the frame after the level scene.
        if (flow == null || InGame() == null || spawner == null || Find<UI_VideoUnavailable>() == null) return;
        var tutorial = Find<BlockTutorial>();
        // Printed once per level, when all of its parts have loaded.
        if (!composed) Say("  mode " + Find<ReplayUploadManager>().gameMode + ", rules " + string.Join(" ", Find<Rules>().GetComponentsInChildren<Rule>().Select(r => r.failConditionId)) +
            (tutorial != null ? "; tutorial: only the lowest block's button works for " + tutorial.breaksNeeded + " breaks, the wave timer waits" : ""));
        composed = true;
        // The wave line prints when the track goes from empty to filled; Index is zero-based, so
        // the first wave prints as 1.
        if (!spawner.TrackIsEmpty && !prepared)
            Say("  wave " + (spawner.Index + 1) + "/" + InGame().GetComponentsInChildren<BlockWave>().Length + ": " + string.Join(" ", spawner.Current.blocks.Select(b => b.id)));
        prepared = !spawner.TrackIsEmpty;
        // The first live block the detector holds; a new one prints as the block to hit.
        var first = Find<BlockDetector>().detectedBlocks.FirstOrDefault(b => b != null);
        if (first != null && first != target) Say("  hit: " + first.id);
        target = first;
        int left = InGame().GetComponent<Hearts>().Remaining;
        // Lives are printed only in modes that have the wrong-colour rule.
        if (Find<Rule_WrongColour>() != null && left != hearts) Say("  lives " + (hearts = left));
        var rule = Find<Rule_BlockMeter>();
        // Rounding keeps small drifts of the meter from printing every frame.
        if (rule != null && Mathf.RoundToInt(rule.currentValue) != meter) Say("  meter " + (meter = Mathf.RoundToInt(rule.currentValue)));
        var timer = spawner.Current?.GetComponent<BlockWaveTimer>();
        // The assignment inside the condition tracks every change of the whole-second ceiling, but
        // only multiples of 5 print: from a 30 s clock, 30 prints, 29 to 26 are tracked silently,
        // then 25 prints.
        if (timer != null && timer.TimerStarted && (int)Math.Ceiling(timer.Timer) != clock && (clock = (int)Math.Ceiling(timer.Timer)) % 5 == 0) Say("  time " + clock);
        bool off = Find<UI_VideoUnavailable>().enabled, shown = Find<UI_FullStarsOffer>().panel.activeSelf;
        if (off && !videoOff) Say("  no video available");
        if (shown && !starOffer) Say("  full stars for a video: video, or back to skip");
        videoOff = off;
        starOffer = shown;
        // UI_Bonus rows are found as UI_BadBonus too; Skip(bonuses) prints only the rows that
        // appeared since the last frame.
        var rows = All<UI_BadBonus>();
        foreach (var row in rows.Skip(bonuses))
            Say("  " + (row is UI_Bonus good ? "bonus +" + good.bonusText.text + ": " : "note: ") + row.flavourText.text + " (" + row.statText.text + ")");
        bonuses = rows.Length;
    }

    /// <summary>
    /// The last text seen for each panel key, null or empty included.
    /// </summary>
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
    /// <summary>
    /// How many of Application.OpenedURLs have already been printed.
    /// </summary>
    static int urls;

    /// <summary>Prints a text when it appears or changes; an absent or empty one prints nothing.</summary>
    static void Show(string what, string text)
    {
        // A text prints when it differs from the remembered one. Because the null or empty value
        // is stored as well, a text that vanishes and comes back unchanged prints again.
        if (!string.IsNullOrEmpty(text) && (!shown.TryGetValue(what, out var old) || old != text)) Say("  " + what + ": " + text);
        shown[what] = text;
    }

    // The panels of whichever scene holds them: statistics, fail texts, rating, debug menu, replay browser, Facebook menus.
    static void Panels()
    {
        var s = Find<UI_Statistics>();
        // The panel stays silent until its score text is filled. After the figures it names each
        // active "... Best" marker, e.g. ", Score Best".
        Show("statistics", s == null || s.scoreText.text == "" ? null : "score " + s.scoreText.text + ", perfect " + s.perfectText.text + ", great " + s.greatText.text +
            ", ok " + s.okText.text + ", slow " + s.slowText.text + ", missed " + s.missedText.text + ", combo " + s.highestComboText.text + ", time " + s.timetoClearText.text +
            ", coins " + s.coinsEarnedText.text + ", bpm " + s.bpmText.text +
            string.Concat(new[] { s.scoreBest, s.highestComboBest, s.timeToClearBest, s.coinsEarnedBest, s.bpmBest }.Where(b => b.activeSelf).Select(b => ", " + b.name)));
        Show("fail condition", Find<UI_FailCondition>()?.GetComponent<Text>()?.text);
        Show("first-time fail", Find<UI_FirstTimeFail>()?.coinText?.text);
        var stars = Find<UI_RateGame>()?.starContainer.GetComponentsInChildren<UI_StarRating>();
        // Counts the stars whose fill is active, e.g. "3 of 5 stars"; with none filled, nothing
        // prints.
        Show("rating", stars == null || !stars.Any(r => r.fill.activeSelf) ? null : stars.Count(r => r.fill.activeSelf) + " of " + stars.Length + " stars");
        foreach (var url in Application.OpenedURLs.Skip(urls)) Say("  opened " + url);
        // Every URL the game opens is printed once.
        urls = Application.OpenedURLs.Count;
        var debug = Find<UI_DebugMenu>();
        Show("debug", debug == null ? null : (debug.debugName.text + " " + debug.debugChoice.text).Trim());
        var browser = Find<UI_DebugReplay>();
        // Only the first line of the replay console is shown.
        Show("console", browser?.consoleText.text.Split('\n')[0].TrimEnd());
        // Each header becomes a line, and each replay option is listed under the control name that
        // "tap" accepts; the listing is null while the results tab is hidden.
        var results = browser == null || !browser.resultsTab.activeInHierarchy ? null : string.Concat(browser.searchContent.GetComponentsInChildren<MonoBehaviour>().Select(c =>
            c is UI_DebugReplayHeader h ? "\n    " + h.headerText.text : c is UI_DebugReplayOption o ?
            "\n     " + Controls().Find(x => x.control == o.selectButton).name + ": " + o.levelNumber.text + ", " + o.replayState.text + ", " + o.timestamp.text : ""));
        // An empty but visible results tab prints "none"; a hidden one (null) prints nothing.
        Show("results", results == "" ? "none" : results);
        // Each Facebook example menu reports its Status under its GameObject name.
        foreach (var menu in All<MenuBase>()) Show(menu.name, menu.Status);
    }

    /// <summary>
    /// Called by Watch when the LevelFlow state changes, after state has been updated.
    /// </summary>
    static void OnState()
    {
        var level = InGame();
        if (state == "Failure")
        {
            var rule = Find<Rules>().LastBrokenRule;
            // Shows the rule that ended the level, the revive price against the coins held, and
            // the commands that apply.
            Say("  FAILED " + level.name + ": " + rule?.failMessageText + " (" + rule?.failConditionId + "). revive (" +
                Find<UI_OnWaveRestart>().revivePrice + " coins, have " + Coins() + "), video, retry, back");
        }
        else if (state == "Success")
        {
            var stars = level.GetComponent<Stars>();
            var reward = Find<UI_RewardOffer>();
            // Stars earned this game beside the best so far. The first-time bonus and the reward
            // offer are added only when they apply.
            Say("  LEVEL COMPLETE " + level.name + ": score " + Score() + ", stars " + stars.AchievedThisGame + " (best " + stars.HighestAwarded + ")" +
                (level.GetFirstTime().firstTimeBonusEarned ? ", first-time bonus " + level.GetFirstTime().currencyAmount : "") +
                (reward != null && !reward.NoReward ? ", reward offer " + (reward.VideoRequired ? "for a video" : "free") : "") + ". next, retry, back, offer");
        }
    }

    static void Status()
    {
        var flow = Find<LevelFlow>();
        // Prints nothing outside a level.
        if (flow?.State == null || InGame() == null) return;
        var text = "  (" + flow.State;
        var spawner = Find<BlockWaveSpawner>();
        // The state has to appear in this text, so PreGame, Wave, WaveComplete and Failure show
        // wave details and other states do not.
        if (spawner.Current != null && "PreGame Wave WaveComplete Failure".Contains(flow.State))
        {
            // Counts the blocks of the current wave that are not already on their way out.
            text += ", wave " + (spawner.Index + 1) + ", " + spawner.Current.GetComponentsInChildren<Block>().Count(b => !b.IsDisappearing) + " blocks left";
            var timer = spawner.Current.GetComponent<BlockWaveTimer>();
            if (timer != null) text += ", time " + timer.Timer.ToString("0.0", CultureInfo.InvariantCulture);
            text += ", score " + Score() + ", streak " + Find<Streaks>().CurrentStreak;
        }
        // During a failure the revive countdown's text is added.
        if (flow.State == "Failure") text += ", countdown " + Find<UI_ReviveCountdown>().GetComponent<Text>().text;
        Say(text + ")");
    }

    // ---- commands

    static void Press(string colour)
    {
        var streaks = Find<Streaks>();
        // Break and miss counts taken before the press; the change afterwards tells a smash from a
        // miss.
        int breaks = Breaks(streaks), missed = streaks != null ? streaks.MissedBlocks : 0;
        // The block to hit is taken before the press, because a smashed block can leave the
        // detector during it.
        var block = target;
        var pressed = Scenes.Press(colour);
        // Checked in order: no button, a break (SMASH), a new miss, a disabled button, and
        // otherwise no block yet in reach.
        if (pressed == null) Say("  no " + colour + " button here");
        else if (Breaks(streaks) > breaks) Say("  SMASH " + colour + ": " + Find<UI_BlockScorer>().text.text + " streak " + streaks.CurrentStreak + ", score " + Score() +
            ", effect " + block?.GetComponentInChildren<BlockSmash>(true)?.name);
        else if (streaks.MissedBlocks > missed) Say("  MISS: " + colour + " on " + target?.id);
        else if (!pressed.GetComponent<Button>().interactable) Say("  " + colour + " is switched off");
        else Say("  nothing to hit yet");
    }

    static void Levels()
    {
        // The pack buttons exist only in the main menu.
        var packs = All<UI_LevelPack>();
        if (packs.Length == 0) { Say("  (the level list is in the main menu)"); return; }
        Say("  stars " + Find<TotalStars>().Collected + ", coins " + Coins());
        foreach (var p in packs)
            Say("  " + p.levelPack.name + ": " + (p.GetComponent<Animator>().GetBool("isUnlocked") ? "open" : "locked, needs " + p.levelPack.starsRequired + " stars") +
                (Find<Levels>().OpenedLevelPack == p.levelPack ? " (listed)" : ""));
        foreach (var e in All<UI_Level>())
            Say("   " + e.levelNumberText.text + " " + e.levelNameText.text + ": " + (e.GetComponent<Animator>().GetBool("isUnlocked") ? "open" : "locked") +
                ", stars " + e.uiStars.stars.Count(s => s.activeSelf) + (e.firstTimeBadge.gameObject.activeSelf ? ", first-time badge" : "") +
                (e.offerIcon.transform.parent.gameObject.activeSelf ? ", free offer" : "") + (e.isCurrent ? "  <- current" : ""));
    }

    // A pack's button: its animation ends in OpenPackState when the pack is open, else in UnlockPackState.
    static void Pack(int n)
    {
        // Packs are named "Pack 1", "Pack 2" and so on, so "pack 2" finds "Pack 2".
        var pack = Array.Find(All<UI_LevelPack>(), p => p.levelPack.name == "Pack " + n);
        if (pack == null) { Say("  no pack " + n + " here"); return; }
        var a = pack.GetComponent<Animator>();
        bool open = a.GetBool("isUnlocked");
        if (open) Scenes.Exit<OpenPackState>(pack);
        else Scenes.Exit<UnlockPackState>(pack);
        // A locked pack's exit state sets NotEnoughStars when the stars fall short.
        if (a.IsTriggerSet("NotEnoughStars")) Say("  not enough stars: " + pack.levelPack.starsRequired + " needed, " + Find<TotalStars>().Collected + " collected");
        if (!open) return;
        // 0.6 s is 18 frames, letting the pack's level list fill before it is printed.
        Frames(Mathf.RoundToInt(0.6f / Scenes.Frame));
        Levels();
    }

    static void Play(int n)
    {
        var button = GameObject.Find("Play Current")?.GetComponent<Button>();
        // With no number, the "Play Current" button is used while it is enabled; a missing or
        // disabled button falls to the refusal below.
        if (n == 0 && button != null && button.enabled) Scenes.Click(button);
        else if (n == 0 || !Scenes.Play(n))
        {
            Say("  level " + n + " is not open in the list here");
            return;
        }
        // Runs up to 60 frames (2 s) until Watch has seen the Level scene.
        for (int i = 0; i < 60 && scene != "Level"; i++) Frames(1);
    }

    static void Shop()
    {
        var all = Find<Purchaseables>().AllPurchaseables;
        for (int i = 0; i < all.Length; i++)
        {
            var cost = all[i].GetComponent<Currency_PurchaseOption>();
            var iap = all[i].GetComponent<IAP_PurchaseOption>();
            // Numbered from 1, as "buy N" expects; the price is in coins, else the store's price,
            // else "-".
            Say("  " + (i + 1) + " " + all[i].name + ": " + (cost != null ? cost.cost + " coins" : iap != null ? iap.LocalisedPriceString : "-") + (all[i].IsOwned(false) ? ", owned" : ""));
        }
        var entries = Find<UI_Skins>()?.content.GetComponentsInChildren<UI_Skin>() ?? new UI_Skin[0];
        // Numbered from 1, as "skin N" expects.
        for (int i = 0; i < entries.Length; i++)
            Say("  skin " + (i + 1) + " " + entries[i].text.text + (entries[i].IsOwned() ? "" : ", not owned") + (entries[i].IsUsing() ? ", in use" : ""));
        var bundle = Find<UI_BundlePurchaseable>();
        if (bundle != null) Say("  bundle: " + bundle.purchaseable.name + " " + bundle.priceText.text);
        Using();
    }

    static void Using()
    {
        var s = Find<Skins>();
        Say("  using: " + s.CurrentBlockSkin.Id + ", " + s.CurrentBGSkin.Id + ", " + s.CurrentSoundSkin.Id + ", " + s.CurrentTapButtonSkin.Id);
    }

    static void Skin(int n)
    {
        var entries = Find<UI_Skins>()?.content.GetComponentsInChildren<UI_Skin>();
        // Accepts 1 to the number of entries; outside the skin screen there are none.
        if (entries == null || n < 1 || n > entries.Length) { Say("  no skin " + n + " here"); return; }
        Scenes.Click(entries[n - 1]);
        Using();
    }

    static void Buy(int n)
    {
        var all = Find<Purchaseables>().AllPurchaseables;
        // An out-of-range number, or an item with no purchase option, is refused as nothing to
        // buy.
        var option = n >= 1 && n <= all.Length ? all[n - 1].GetComponent<PurchaseOption>() : null;
        if (option == null) Say("  nothing to buy as " + n);
        else if (all[n - 1].IsOwned(false)) Say("  " + all[n - 1].name + " is owned already");
        else Buy(all[n - 1], option.Purchase);
    }

    // Buys through the given button action, printing the outcome its purchase option reports.
    static void Buy(Purchaseable item, Action buy)
    {
        var option = item.GetComponent<PurchaseOption>();
        // One closure per outcome; each prints in terms of the item named in the command.
        Action<Purchaseable, PurchaseOption> bought = (p, o) => Say("  bought " + item.name), failed = (p, o) => Say("  purchase of " + item.name + " failed");
        Action<Purchaseable, PurchaseOption, int> poor = (p, o, had) => Say("  not enough coins for " + item.name + " (have " + had + ")");
        option.OnPurchaseSuccessful += bought;
        option.OnPurchaseFailed += failed;
        option.OnNotEnoughFunds += poor;
        // The handlers are attached only while the action runs and are removed right after, so an
        // outcome raised later prints nothing.
        Scenes.Run(buy);
        option.OnPurchaseSuccessful -= bought;
        option.OnPurchaseFailed -= failed;
        option.OnNotEnoughFunds -= poor;
    }

    // After a level: the reward offer's button (free: claim and equip; else a video). In the menu: the offer shown.
    static void Offer()
    {
        var reward = Find<UI_RewardOffer>();
        var menu = Find<UI_OffersMainMenu>();
        // state is the LevelFlow state Watch last saw, so the after-level offer applies only on
        // success.
        if (reward != null && state == "Success")
        {
            // The cast gives the two method groups of the conditional a common delegate type.
            Scenes.Run(reward.VideoRequired ? (Action)reward.ClaimVideoReward : reward.TappedFreeReward);
            Using();
        }
        else Say(menu != null ? "  offer: " + menu.icon.sprite?.name + " at " + menu.levelText.text : "  no offer here");
    }

    static void Daily()
    {
        var days = All<UI_DailyRewardItem>();
        // A claimable day has Available set and Claimed not set.
        var day = Array.Find(days, d => d.animator.IsTriggerSet("Available") && !d.animator.IsTriggerSet("Claimed"));
        // No days at all means no reward today; days with none claimable means it has been taken.
        if (day == null) { Say(days.Length == 0 ? "  no daily reward today" : "  daily reward already claimed"); return; }
        Say("  day " + day.Day + " of " + days.Length + ": " + day.text.text);
        Scenes.Click(day);
    }

    // ---- the screen: what can be tapped and typed into, by GameObject name ("NAME #2" for the second of a name)

    static List<(string name, Selectable control)> Controls()
    {
        var list = new List<(string name, Selectable control)>();
        // Only enabled, interactable controls are listed; sliders are left out.
        foreach (var c in All<Selectable>().Where(c => c.enabled && c.interactable && !(c is Slider)))
        {
            // Repeated names get numbers in the order they are found: the first "Start" stays
            // "Start", the second becomes "Start #2".
            int same = list.Count(x => x.control.name == c.name);
            list.Add((same == 0 ? c.name : c.name + " #" + (same + 1), c));
        }
        return list;
    }

    static void Screen()
    {
        var controls = Controls();
        // Buttons and toggles (with their on/off state), then the buttons the GUI drew in the last
        // frame.
        Say("  tap: " + string.Join(", ", controls.Where(c => c.control is Button || c.control is Toggle)
            .Select(c => c.name + (c.control is Toggle t ? (t.isOn ? " [on]" : " [off]") : "")).Concat(GUILayout.Buttons)));
        // Input fields with their text, dropdowns with the chosen option and all options, then the
        // GUI's labelled fields.
        Say("  type: " + string.Join(", ", controls.Select(c => c.control is TMP_InputField f ? c.name + " \"" + f.text + "\"" :
            c.control is Dropdown d ? c.name + " " + d.options.ElementAtOrDefault(d.value)?.text + " (of " + string.Join(" ", d.options.Select(o => o.text)) + ")" : null)
            .Where(t => t != null).Concat(GUILayout.Fields.Select(f => f.Key.Trim() + " \"" + f.Value + "\""))));
    }

    // Loads a registered scene and lets it start (Start comes the frame after the load).
    static void Scene(string name)
    {
        // Only registered scenes load. Level needs a level in play, because its builder reads
        // Levels.InGameLevel, and the level's parts load only through the level scene.
        if (!Application.CanStreamedLevelBeLoaded(name)) Say("  no scene " + name);
        else if (name == "Level" && InGame() == null) Say("  no level in play: play N opens the level");
        else if (Scenes.IsLevelPart(name)) Say("  " + name + " is a part of the level scene, which loads it: play N");
        else Scenes.Run(() => SceneLoading.Load(name));
        // With the frame Command adds after "scene", a loaded scene gets two frames, so its Start
        // runs before the next command.
        Frames(1);
    }

    // A touch: pointer down, then the click (a Toggle flips); else a button the GUI drew in the last frame.
    static void Tap(string name)
    {
        // Find yields the default pair when no name matches, so control is null and the GUI
        // buttons are tried next.
        var control = Controls().Find(c => c.name == name).control;
        // The toggle's value flips first, and its listeners receive the new value.
        if (control is Toggle t) Scenes.Run(() => t.onValueChanged.Invoke(t.isOn = !t.isOn));
        else if (control is Button b) Scenes.Run(() => { b.GetComponent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData()); b.onClick.Invoke(); });
        else if (GUILayout.Buttons.Contains(name)) GUILayout.Click(name);
        else Say("  nothing to tap called " + name + " here");
    }

    // "type NAME TEXT": the input field's text, the dropdown's option starting with TEXT, or the GUI field after label NAME.
    static void Type(string arg)
    {
        // Candidates are input fields, dropdowns and GUI field labels (with no control). A
        // candidate matches when the argument equals its name or starts with the name and a space;
        // the longest name wins, so with names "A" and "A B", "A B x" goes to "A B".
        var (name, control) = Controls().Where(c => c.control is TMP_InputField || c.control is Dropdown)
            .Concat(GUILayout.Fields.Keys.Select(l => (name: l.Trim(), control: (Selectable)null)))
            .Where(f => arg == f.name || arg.StartsWith(f.name + " ")).OrderByDescending(f => f.name.Length).FirstOrDefault();
        // The text follows the name and one space; for "Value 7" and the name "Value",
        // Substring(6) gives "7". When the argument is only the name, Math.Min makes the text
        // empty.
        string text = name == null ? "" : arg.Substring(Math.Min(arg.Length, name.Length + 1));
        // Fields that are not dropdowns get 0 here. A dropdown without a matching option gets -1
        // and is refused; empty text matches its first option.
        int option = (control as Dropdown)?.options.FindIndex(o => o.text.StartsWith(text)) ?? 0;
        if (name == null || option < 0) Say("  nothing to type " + arg + " into here");
        else if (control is TMP_InputField input) input.text = text;
        else if (control is Dropdown list) list.value = option;
        else GUILayout.Type(GUILayout.Fields.Keys.First(l => l.Trim() == name), text);
    }

    // Places a ReadingFile with the url in the open scene, runs it and shows what it logs.
    static void Read(string url)
    {
        var log = new StringWriter();
        // The game's log normally goes to standard error; here it is caught so it can be printed
        // as the result.
        Console.SetOut(log);
        Scenes.Run(() => new GameObject("Reading File").AddComponent<ReadingFile>().url = url);
        // Stops at the first logged output, or after 150 frames (5 s).
        for (int i = 0; i < 150 && log.ToString() == ""; i++) Frames(1);
        // Standard error gets the log back again before printing.
        Console.SetOut(Console.Error);
        var text = log.ToString().TrimEnd();
        // Each further line of the log is indented under "read:".
        Say("  read: " + (text == "" ? "(nothing)" : text.Replace(Environment.NewLine, Environment.NewLine + "  ")));
    }
}
