/*
 * Drives the main menu end to end through the game's scenes. Each fact boots the game, acts on
 * menu components found in the live scene, and checks what they show, what PlayerPrefs holds and
 * what a Restart reads back. The small static lookups find menu objects by type and name so the
 * facts read as steps, and Buy, Win and Home wrap flows that several facts share. State passes
 * from step to step through PlayerPrefs and the loaded scene, so the order of calls in a fact
 * matters. A Restart sees only what was saved before it, and Home must finish before the next
 * level is played.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The main menu's jobs: level select and progress, coins and purchases, skins, offers and
/// rewards, run through the start's scenes.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Reads the running total from TotalCurrency rather than the on-screen counter, which counts
    /// toward the total over several frames (see the shop fact).
    /// </summary>
    static int Coins => Find<TotalCurrency>().Total;
    /// <summary>
    /// First throws when no purchaseable has that name, so a misspelt name fails the fact at the
    /// lookup instead of later.
    /// </summary>
    static Purchaseable Sold(string name) => Find<Purchaseables>().AllPurchaseables.First(p => p.name == name);
    /// <summary>
    /// Takes only the first item of the purchaseable; an item of another type throws
    /// InvalidCastException here.
    /// </summary>
    static T Item<T>(string sold) where T : Item => (T)Sold(sold).items[0];
    /// <summary>
    /// Sorted by level number so positional asserts do not depend on the order FindObjectsOfType
    /// returns.
    /// </summary>
    static UI_Level[] List() => Object.FindObjectsOfType<UI_Level>().OrderBy(e => e.level.number).ToArray();
    static UI_Level Entry(int n) => List().First(e => e.level.number == n);
    /// <summary>
    /// A level counts as open when its Animator's isUnlocked bool is set, which is what the player
    /// sees rather than the saved level state.
    /// </summary>
    static bool Open(UI_Level e) => e.GetComponent<Animator>().GetBool("isUnlocked");
    /// <summary>
    /// Packs are matched by the name "Pack " plus the number, so Pack(2) finds "Pack 2"; First
    /// throws if that pack is not in the scene.
    /// </summary>
    static UI_LevelPack Pack(int n) => Object.FindObjectsOfType<UI_LevelPack>().First(p => p.levelPack.name == "Pack " + n);
    static string CurrentLevelText => Find<UI_CurrentLevel>().GetComponent<TextMeshProUGUI>().text;
    static UI_Skin[] SkinEntries => Find<UI_Skins>().content.GetComponentsInChildren<UI_Skin>();
    /// <summary>
    /// Counts every such event raised so far, so the value only grows across a fact and each check
    /// compares it with the count before a win.
    /// </summary>
    static int FullStarsOffers => Events("ON_FULL_STARS_OFFER").Length;
    /// <summary>
    /// Sorted by Day so Days[0] is day 1; the array is empty when the daily reward panel lists no
    /// items.
    /// </summary>
    static UI_DailyRewardItem[] Days => Object.FindObjectsOfType<UI_DailyRewardItem>().OrderBy(d => d.Day).ToArray();

    /// <summary>
    /// Buys through the option's own Purchase path and fails unless its success event fired. The
    /// name goes to Assert.True so that a failure reports which item did not sell.
    /// </summary>
    static void Buy(string name)
    {
        bool bought = false;
        var option = Sold(name).GetComponent<PurchaseOption>();
        // The handler is attached before Purchase runs because the success event fires inside that
        // call, before the assert reads the flag.
        option.OnPurchaseSuccessful += (p, o) => bought = true;
        Scenes.Run(option.Purchase);
        Assert.True(bought, name);
    }

    /// <summary>Plays level n from the level list and smashes each block soon after it lands, to the win.</summary>
    static LevelFlow Win(int n)
    {
        var flow = PlayLevel(n);
        // Each block is smashed 0.1 seconds after it lands, which the timing facts treat as a
        // quick run.
        Smash(flow, 0.1f);
        // The extra 0.2 seconds let the win's follow-on steps settle before callers read coins,
        // offers or stars.
        Scenes.Wait(0.2f);
        return flow;
    }

    static void Home()
    {
        // Presses the home button, then waits up to 3 seconds until the menu is the current scene
        // and no LevelFlow is left, so the next step never finds the old level.
        Scenes.Run(() => Find<UI_Home>().Trigger());
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "MainMenu" && Find<LevelFlow>() == null, 3));
        // One more short wait lets the menu components finish their start-up before a fact reads
        // them.
        Scenes.Wait(0.1f);
    }

    // ---- job 5: level select and progress

    [Fact]
    public void LevelListPlaysAnOpenLevelAndItsWinOpensTheNext()
    {
        Boot();
        // A plain Boot lists the first pack's three levels, each shown as its number followed by
        // its name.
        Assert.Equal(new[] { "1 Level 1", "2 Level 2", "3 Level 3" }, List().Select(e => e.levelNumberText.text + " " + e.levelNameText.text));
        // At the start only level 1 is open.
        Assert.Equal(new[] { true, false, false }, List().Select(Open));
        Assert.True(Entry(1).isCurrent);
        Assert.Equal("Level 1", CurrentLevelText);
        // Level 2's free offer is a tap effect: its mark shows the button effect, not an icon.
        Assert.True(Entry(2).offerIcon.transform.parent.gameObject.activeSelf);
        Assert.True(Entry(2).buttonEffectIcon.activeSelf);
        Assert.False(Entry(3).offerIcon.transform.parent.gameObject.activeSelf);
        // Pack 2 needs stars that no level has yet, so leaving its unlock state sets
        // NotEnoughStars instead of opening the pack.
        Scenes.Exit<UnlockPackState>(Pack(2));
        Assert.True(Pack(2).GetComponent<Animator>().IsTriggerSet("NotEnoughStars"));

        Win(1);
        // Right after the win, InGameLevel still names level 1; only Home clears it.
        Assert.Equal("Level 1", Find<Levels>().InGameLevel.name);
        Home();
        // Winning level 1 opens level 2 and makes it the current one, both in the list and in the
        // current-level label.
        Assert.Equal(new[] { true, true, false }, List().Select(Open));
        Assert.True(Entry(2).isCurrent);
        Assert.Equal("Level 2", CurrentLevelText);
        // The first-time badge appears on the level already played, not on the newly current one.
        Assert.True(Entry(1).firstTimeBadge.gameObject.activeSelf);
        Assert.False(Entry(2).firstTimeBadge.gameObject.activeSelf);
        // Play Current starts whatever level is current, which is level 2 by now.
        Scenes.Click(GameObject.Find("Play Current").transform);
        Assert.True(Scenes.WaitFor(() => SceneManager.CurrentScene == "Level", 2));
        Assert.Equal("Level 2", Find<Levels>().InGameLevel.name);
        // The errors log must stay empty: nothing in the run logged an error.
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void ProgressAndCoinsAreReadBackOnTheNextRun()
    {
        Boot();
        Win(1);
        Home();
        // Level 2 is only started, then left, so it counts one attempt without being completed.
        PlayLevel(2);
        Home();

        // Restart starts a new run, so every value below is read back from saved data.
        Restart();
        var levels = Find<Levels>();
        Assert.True(levels.AllLevels[0].IsComplete);
        Assert.False(levels.AllLevels[0].GetFirstTime().IsPlayerFirstTime);
        Assert.Equal("Level 2", levels.CurrentLevel.name);
        // Current and last level both point at level 2, the level that was started but never won.
        Assert.Equal("Level 2", levels.LastLevel.name);
        Assert.Equal(1, PlayerPrefs.GetInt("Level 2_attempts"));
        Assert.Equal(new[] { true, true, false }, List().Select(Open));
        Assert.True(Entry(1).firstTimeBadge.gameObject.activeSelf);
        Assert.Equal("Level 2", CurrentLevelText);
        // The 50 coins are level 1's first-win bonus, and the counter shows the same value as the
        // total.
        Assert.Equal(50, Coins);
        Assert.Equal("50", Find<UI_TotalCurrency>().text.text);
    }

    [Fact]
    public void PackOpensWithTheStarsItNeedsAndTheMenuSaysWhenAllLevelsAreDone()
    {
        // Boot(3) makes level 3 playable from the start, so the three stars of this single win are
        // all the stars collected.
        Boot(3);
        Win(3);
        Assert.Equal(3, Find<Levels>().InGameLevel.GetComponent<Stars>().HighestAwarded);

        // The next run lists the pack of the highest open level; the stars open pack 2.
        Restart();
        // The list now shows pack 2's levels, 4 and 5, because the highest open level belongs to
        // that pack.
        Assert.Equal(new[] { "Level 4", "Level 5" }, List().Select(e => e.level.name));
        Assert.True(Pack(2).GetComponent<Animator>().GetBool("isUnlocked"));
        Scenes.Exit<UnlockPackState>(Pack(2));
        // With enough stars, leaving the unlock state no longer raises NotEnoughStars.
        Assert.False(Pack(2).GetComponent<Animator>().IsTriggerSet("NotEnoughStars"));
        Scenes.Exit<OpenPackState>(Pack(1));
        // The list is rebuilt after the pack opens, so the fact waits up to 2 seconds for pack 1's
        // three entries.
        Assert.True(Scenes.WaitFor(() => List().Length == 3, 2));
        // Level 3's entry shows the three stars won earlier.
        Assert.Equal(3, Entry(3).uiStars.stars.Count(s => s.activeSelf));
        Scenes.Exit<OpenPackState>(Pack(2));
        Assert.True(Scenes.WaitFor(() => List().Length == 2, 2));
        // In pack 2 only level 4 is open.
        Assert.Equal(new[] { true, false }, List().Select(Open));

        var play = GameObject.Find("Play Current").GetComponent<Button>();
        var allDone = GameObject.Find("All Done").GetComponent<TextMeshProUGUI>();
        Assert.True(play.enabled);
        Assert.False(allDone.enabled);
        // Every level spec is marked complete in PlayerPrefs and saved before Restart, so the next
        // run starts with nothing left to play.
        foreach (var spec in Scenes.Specs) PlayerPrefs.SetInt(spec.name + "_complete", 1);
        PlayerPrefs.Save();
        Restart();
        // With every level complete, Play Current is disabled and the All Done text is shown
        // instead.
        Assert.False(GameObject.Find("Play Current").GetComponent<Button>().enabled);
        Assert.True(GameObject.Find("All Done").GetComponent<TextMeshProUGUI>().enabled);
        Assert.Equal("", errors.ToString());
    }

    // ---- job 6: coins and purchases

    [Fact]
    public void CoinsBuyFromTheShopAndTheStoreBundleWaitsForPayment()
    {
        // The balance is seeded before Boot so the first read of the total already sees 150.
        PlayerPrefs.SetInt("total_coin", 150);
        Boot();
        var counter = Find<UI_TotalCurrency>();
        Assert.Equal("150", counter.text.text);
        Buy("Neon Blocks");
        Assert.True(Sold("Neon Blocks").IsOwned(false));
        // Neon Blocks costs 100 coins: 150 - 100 leaves 50.
        Assert.Equal(50, Coins);
        var shown = new List<int>();
        // The counter text is sampled on every poll until it reads 50. The first sample of 150 and
        // at least one value in between show that it counts down rather than jumping.
        Assert.True(Scenes.WaitFor(() => { shown.Add(int.Parse(counter.text.text)); return shown.Last() == 50; }, 2));
        Assert.Equal(150, shown[0]);
        Assert.Contains(shown, n => n < 150 && n > 50);

        var bundle = Find<UI_BundlePurchaseable>();
        Assert.Equal("$1.99", bundle.priceText.text);
        // No store result has been queued, so this first buy does not complete: the bundle stays
        // visible and unowned.
        Scenes.Run(bundle.OnBuy);
        Scenes.Wait(0.1f);
        Assert.True(bundle.gameObject.activeSelf);
        Assert.False(bundle.purchaseable.IsOwned(true));
        // Queues a successful store result for the bundle's product, so the next OnBuy completes.
        Store.SetNextPurchaseSucceeds("starter_bundle");
        Scenes.Run(bundle.OnBuy);
        Assert.True(bundle.purchaseable.IsOwned(false));
        // A completed bundle purchase sets the onPurchase trigger.
        Assert.True(bundle.GetComponent<Animator>().IsTriggerSet("onPurchase"));
        bundle.ScaledDown();
        bundle.gameObject.SetActive(true);
        // Once the purchase has scaled the bundle down, switching it back on still leaves it
        // inactive.
        Assert.False(bundle.gameObject.activeSelf);
        // The bundle is priced in money, so buying it leaves the coin total at 50.
        Assert.Equal(50, Coins);

        var banner = Find<BannerAd>();
        // Without a queued store result, No Ads is not bought and the banner keeps showing.
        Scenes.Run(Sold("No Ads").GetComponent<PurchaseOption>().Purchase);
        Assert.False(Sold("No Ads").IsOwned(false));
        Assert.True(banner.show);
        Store.SetNextPurchaseSucceeds("no_ads");
        Buy("No Ads");
        // Owning No Ads turns the banner off.
        Assert.False(banner.show);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void TooFewCoinsBuyNothingAndExactlyEnoughBuys()
    {
        // 250 coins is short of Candy Blocks' price and exactly Night Sky's price.
        PlayerPrefs.SetInt("total_coin", 250);
        Boot();
        var candy = Sold("Candy Blocks").GetComponent<PurchaseOption>();
        int had = -1;
        bool bought = false;
        // The not-enough-funds event passes the balance held, which the assert below expects to be
        // 250.
        candy.OnNotEnoughFunds += (p, o, amount) => had = amount;
        candy.OnPurchaseSuccessful += (p, o) => bought = true;
        Scenes.Run(candy.Purchase);
        Assert.Equal(250, had);
        Assert.False(bought);
        Assert.False(Sold("Candy Blocks").IsOwned(true));
        // A failed purchase takes no coins and grants nothing.
        Assert.Equal(250, Coins);

        Buy("Night Sky");
        // Night Sky costs the whole balance: 250 - 250 leaves 0, and the purchase still succeeds.
        Assert.Equal(0, Coins);
        Assert.True(Sold("Night Sky").IsOwned(false));
    }

    // ---- job 7: skins

    static Material Wears(BlockSkin s, string id) => id == "red" ? s.red : id == "blue" ? s.blue : id == "green" ? s.green : s.yellow;

    [Fact]
    public void OwnedBlockSkinIsSelectedAndALevelWearsTheCurrentSkins()
    {
        // 1000 coins is enough for the four purchases below.
        PlayerPrefs.SetInt("total_coin", 1000);
        Boot();
        // The skin list has three entries, and Classic is the one in use at the start.
        Assert.Equal(new[] { "Classic", "Generic Neon", "Candy" }, SkinEntries.Select(e => e.text.text));
        Assert.True(SkinEntries[0].IsUsing());
        foreach (var name in new[] { "Neon Blocks", "Xylo Sounds", "Sparkle Taps", "Night Sky" }) Buy(name);
        // Clicking the entry of an owned skin selects it in place of Classic.
        Scenes.Click(SkinEntries[1]);
        var skins = Find<Skins>();
        var neon = Item<BlockSkin>("Neon Blocks");
        Assert.Same(neon, skins.CurrentBlockSkin);
        Assert.True(SkinEntries[1].IsUsing());
        Assert.False(SkinEntries[0].IsUsing());
        // The other kinds are put on as an offer puts on its item.
        foreach (var name in new[] { "Xylo Sounds", "Sparkle Taps", "Night Sky" }) Scenes.Run(() => Sold(name).Use(false));

        PlayLevel(1);
        // Waits up to 3 seconds for a lowest block, so the level's blocks exist before their
        // materials are checked.
        Assert.True(Scenes.WaitFor(() => Lowest() != null, 3));
        // Every block wears the neon material that matches its colour id.
        Assert.All(Object.FindObjectsOfType<Block>(), b => Assert.Same(Wears(neon, b.id), b.mesh.material));
        Assert.Same(Item<BGSkin>("Night Sky").bg, Find<BG>().GetComponent<SpriteRenderer>().sprite);
        var sparkle = Item<TapButtonSkin>("Sparkle Taps");
        Assert.All(Object.FindObjectsOfType<UI_BlockRemoverPressed>(), b => Assert.Same(sparkle.tapEffectPrefab, b.tapEffectPrefab));
        Scenes.Wait(0.2f);
        // After a short wait the lowest block's own colour is pressed, so a smash plays both the
        // tap effect and the smash sound.
        Scenes.Press(Lowest().id);
        Assert.Contains(Object.FindObjectsOfType<UI_TapEffect>(), t => t.name.StartsWith("Sparkle") && t.GetComponent<Animator>().IsTriggerSet("Tap"));
        Assert.Contains(Item<SoundSkin>("Xylo Sounds").redSmashSound, Object.FindObjectsOfType<AudioSource>().SelectMany(a => a.played));

        // After a restart the block and background choices are read back from saved data.
        Restart();
        Assert.Same(Item<BlockSkin>("Neon Blocks"), Find<Skins>().CurrentBlockSkin);
        Assert.Same(Item<BGSkin>("Night Sky"), Find<Skins>().CurrentBGSkin);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void UnownedSkinIsNeitherSelectedNorPutOn()
    {
        Boot();
        // Nothing has been bought, so selecting the neon entry and using Night Sky must both be
        // refused.
        Scenes.Click(SkinEntries[1]);
        Scenes.Run(() => Sold("Night Sky").Use(false));
        var skins = Find<Skins>();
        Assert.Equal("Classic", skins.CurrentBlockSkin.Id);
        Assert.Equal("Plain", skins.CurrentBGSkin.Id);
        Assert.False(SkinEntries[1].IsUsing());
        // No block skin choice has been saved.
        Assert.Equal("", PlayerPrefs.GetString("blockSkin"));
    }

    // ---- job 8: offers and rewards

    [Fact]
    public void LevelOffersPayFreeOrForAVideoAndTheFirstWinPaysItsBonusOnce()
    {
        Boot();
        var menuOffer = Find<UI_OffersMainMenu>();
        // The main menu advertises level 2's free offer with the tap effect rather than the icon.
        Assert.Equal("LEVEL 2", menuOffer.levelText.text);
        Assert.True(menuOffer.tapButtonEffect.activeSelf);
        Assert.False(menuOffer.icon.gameObject.activeSelf);
        // The first-play bonus shows its text when the menu opens.
        Assert.True(Find<UI_FirstPlayBonus>().GetComponent<Animator>().IsTriggerSet("ShowText"));

        // Level 1 offers the neon blocks for a video.
        Win(1);
        // The first win of level 1 pays its 50-coin bonus, and no full-stars offer appears while
        // the reward offer is shown.
        Assert.Equal(50, Coins);
        Assert.Equal(0, FullStarsOffers);
        var offer = Find<UI_RewardOffer>();
        Assert.True(offer.VideoRequired);
        Assert.True(offer.rewardedButton.gameObject.activeSelf);
        // The offer shows the Neon Blocks item's icon on its video button.
        Assert.Same(Sold("Neon Blocks").items[0].GetComponent<Info>().icon, offer.rewardedIcon.sprite);
        Scenes.Run(offer.ClaimVideoReward);
        // With no rewarded video available, claiming shows the unavailable notice and grants
        // nothing; this claim is also the source of the one logged error checked at the end.
        Assert.True(Find<UI_VideoUnavailable>().enabled);
        Assert.False(Sold("Neon Blocks").IsOwned(false));
        // Once a video is available, the claim starts it, and finishing it grants the item and
        // puts it on.
        IronSource.Agent.SetRewardedVideoAvailable(true);
        Scenes.Run(offer.ClaimVideoReward);
        IronSource.Agent.FinishRewardedVideo(true);
        // A 0.2-second wait lets the reward apply before ownership is checked.
        Scenes.Wait(0.2f);
        Assert.True(Sold("Neon Blocks").IsOwned(false));
        Assert.Same(Item<BlockSkin>("Neon Blocks"), Find<Skins>().CurrentBlockSkin);
        Home();

        // A second win pays no first-time bonus; with the offer owned, the cleared panel offers full stars.
        Win(1);
        Assert.Equal(50, Coins);
        // No reward offer panel appears after a second win.
        Assert.Null(Find<UI_RewardOffer>());
        Assert.Equal(1, FullStarsOffers);
        Home();

        // Level 2's offer is free: the cleared panel grants it, the tap puts it on.
        Win(2);
        // Level 2's first win adds another 50: 50 + 50 gives 100.
        Assert.Equal(100, Coins);
        Assert.True(Sold("Sparkle Taps").IsOwned(false));
        // The item is already owned at this point; the tap makes it the current tap-button skin
        // and shows the unlocked prompt.
        Scenes.Run(Find<UI_RewardOffer>().TappedFreeReward);
        Assert.Same(Item<TapButtonSkin>("Sparkle Taps"), Find<Skins>().CurrentTapButtonSkin);
        Assert.Equal("BUTTON EFFECTS UNLOCKED!", Find<UI_RewardPrompt>().promptText.text);
        Home();
        // With both offers taken, the main menu no longer shows an offer panel.
        Assert.Null(Find<UI_OffersMainMenu>());
        Assert.Equal("Error: No Rewarded Video Available!", errors.ToString().Trim());
    }

    /// <summary>The daily rewards' progress saved as given, then the next run.</summary>
    void Rerun(JSONNode dailies)
    {
        // The progress is saved before Restart, so the next run's panel reads exactly this JSON.
        PlayerPrefs.SetString("dailies", dailies.ToString());
        PlayerPrefs.Save();
        Restart();
    }

    [Fact]
    public void DailyRewardPaysTheNextDayOnlyOnceIn24HoursUntilTheLastDay()
    {
        // remote.json in the data folder turns daily rewards on for this run.
        File.WriteAllText(Path.Combine(dataDir, "remote.json"), "{\"dailyRewards\":\"true\"}");
        Boot();
        Assert.True(Find<UI_DailyRewards>().GetComponent<Animator>().IsTriggerSet("OpenDisplay"));
        Assert.Equal(Enumerable.Range(1, 7), Days.Select(d => d.Day));
        Assert.Equal("100 Coins", Days[0].text.text);
        // Of the first two days only day 1 is available.
        Assert.Equal(new[] { true, false }, Days.Take(2).Select(d => d.animator.IsTriggerSet("Available")));
        // A later day's item pays nothing; the day's item pays once, however often it is clicked.
        Scenes.Click(Days[1]);
        Assert.Equal(0, Coins);
        Scenes.Click(Days[0]);
        Scenes.Click(Days[0]);
        Assert.Equal(100, Coins);
        // 2.1 seconds after the claim, the panel closes itself.
        Scenes.Wait(2.1f);
        Assert.True(Find<UI_DailyRewards>().GetComponent<Animator>().IsTriggerSet("CloseDisplay"));

        // The same day again: nothing on offer.
        Restart();
        Assert.Empty(Days);

        // A day later the second day is next.
        var saved = JSON.Parse(PlayerPrefs.GetString("dailies"));
        Assert.Equal(1, saved["progress"].AsInt);
        // Moving lastDaily 25 hours back puts the last claim more than 24 hours ago.
        saved["lastDaily"] = DateTime.Now.AddHours(-25).ToString();
        Rerun(saved);
        // Day 1 now shows as claimed and day 2 as available.
        Assert.True(Days[0].animator.IsTriggerSet("Claimed"));
        Assert.True(Days[1].animator.IsTriggerSet("Available"));
        Scenes.Click(Days[0]);
        Scenes.Click(Days[1]);
        // Clicking day 1 again pays nothing, and day 2 pays 200: 100 + 200 gives 300.
        Assert.Equal(300, Coins);

        // The last day's reward is an item; after it nothing more is offered.
        saved["progress"] = 6;
        Rerun(saved);
        // Days[6] is day 7.
        Scenes.Click(Days[6]);
        Assert.True(Sold("Neon Blocks").IsOwned(false));
        Scenes.Wait(2.1f);
        saved = JSON.Parse(PlayerPrefs.GetString("dailies"));
        // The last claim raises the progress to 7.
        Assert.Equal(7, saved["progress"].AsInt);
        saved["lastDaily"] = DateTime.Now.AddHours(-25).ToString();
        Rerun(saved);
        // Even more than 24 hours after the seventh day, nothing is offered.
        Assert.Empty(Days);
        Assert.Equal("", errors.ToString());
    }
}
