/*
 * Each scene's builder is registered under the scene name, and SceneManager runs it when that
 * scene loads. A builder creates objects under inactive roots, fills the fields that link the
 * project's components, and then Wake activates those roots in creation order. StartUp fills the
 * shared statics Coin and BlockPrefabs and the Levels object that later builders read, so it has
 * to load first, as Boot makes sure. The Level, GameMode and InGameUI builders also depend on
 * Levels.InGameLevel being set. The public helpers drive frames and input for Program, and
 * CountClip plays the coin counter's animation.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity.Example;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The game's scenes as the host builds them (Unity's part: scene files and prefabs), from the project's own
/// classes. StartUp holds what lives across scenes (levels, economy, services), MainMenu the menu, Level the
/// level in play (Levels.InGameLevel), Replay the replay browser, Facebook the Facebook SDK's example menus. Prefabs are templates under an inactive holder; art is blank
/// placeholders. A scene's objects are all in place before any Awake, as when Unity loads a scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One frame lasts 1/30 s; every tick and wait in the host uses it.
    /// </summary>
    public const float Frame = 1f / 30f;
    /// <summary>
    /// The order counts: it pairs with the trail colours and button indices, and each colour's
    /// first letter is the character used in LevelSpec.waves.
    /// </summary>
    public static readonly string[] Colours = { "red", "blue", "green", "yellow" };

    /// <summary>
    /// A level of the sample game: its pack, its waves (r, b, g, y per block, bottom first, '|' between waves),
    /// the seconds on each wave's clock (none: no timer), whether it is scored by blocks broken, its default
    /// game mode scene and whether it asks for a rating.
    /// </summary>
    public class LevelSpec
    {
        /// <summary>
        /// mode is one of the scene names in Modes; the Level builder adds Tutorial to it for a
        /// first-time tutorial.
        /// </summary>
        public string name, waves, mode = "BasicGame";
        /// <summary>
        /// pack counts from 1 and picks the pack object with GetChild(pack - 1).
        /// </summary>
        public int pack;
        /// <summary>
        /// 0 gives the level's waves no BlockWaveTimer, and so no time-up rule.
        /// </summary>
        public float time;
        public bool byBlocks, rateGame;
    }

    /// <summary>
    /// "rbg|yrbr" makes two waves, red, blue, green and then yellow, red, blue, red. Level names
    /// must match the Offers built in StartUp, since both use the name.
    /// </summary>
    public static readonly LevelSpec[] Specs =
    {
        new LevelSpec { name = "Level 1", pack = 1, waves = "rbg|yrbr", time = 30f },
        new LevelSpec { name = "Level 2", pack = 1, waves = "gyb|rgyb", mode = "BasicGame_NoLives", rateGame = true },
        new LevelSpec { name = "Level 3", pack = 1, waves = "rbgyrbgy", time = 20f, byBlocks = true },
        new LevelSpec { name = "Level 4", pack = 2, waves = "byr|grby" },
        new LevelSpec { name = "Level 5", pack = 2, waves = "ygbryg", time = 15f, byBlocks = true },
    };
    /// <summary>The game mode scenes (UI_ReplayLevel's addresses) and the mode each records.</summary>
    public static readonly (string scene, string mode)[] Modes =
        { ("BasicGame", "three_lives"), ("BasicGame_OneLife", "one_life"), ("BasicGame_NoLives", "no_lives"), ("BasicGame_NoLives_NoFail", "no_fail") };
    /// <summary>
    /// Added to a mode scene's name for its tutorial twin, e.g. "BasicGame" + Tutorial.
    /// </summary>
    public const string Tutorial = "_FirstTimeTutorial";
    /// <summary>
    /// The layout and in-game UI scenes that every level loads as parts.
    /// </summary>
    const string LayoutScene = "LevelsSingleWave", UIScene = "InGameUI_v3";
    /// <summary>Whether the scene is a part that the level scene loads (a game mode, the layout, the UI).</summary>
    public static bool IsLevelPart(string scene) => scene.StartsWith("BasicGame") || scene == LayoutScene || scene == UIScene;
    /// <summary>Total stars each pack needs.</summary>
    public static readonly int[] PackStars = { 0, 3 };

    /// <summary>The coin currency asset, made with StartUp.</summary>
    public static Currency Coin;
    /// <summary>
    /// Keyed by colour name; filled by StartUp, and read when waves and the colour buttons are
    /// built.
    /// </summary>
    public static readonly Dictionary<string, Block> BlockPrefabs = new Dictionary<string, Block>();
    /// <summary>
    /// The main menu's scene path, used by home buttons, the reload of packs and the data reset.
    /// </summary>
    const string Menu = "Assets/Scenes/MainMenu.unity";
    /// <summary>
    /// Turns a scene name into the path form used by LoadScene parts and the debug menu's mode
    /// options.
    /// </summary>
    static string Address(string scene) => "Assets/Scenes/" + scene + ".unity";

    /// <summary>Registers the scenes and loads StartUp, which starts (progress read back, remote config synced) and moves on to the main menu.</summary>
    public static void Boot()
    {
        // Every builder has to be registered before StartUp loads, since StartUp goes on to the
        // main menu by itself.
        SceneManager.RegisterBuilder("StartUp", StartUp);
        SceneManager.RegisterBuilder("MainMenu", MainMenu);
        SceneManager.RegisterBuilder("Level", Level);
        foreach (var (scene, mode) in Modes)
        {
            // Each mode is registered twice, as the plain scene and as its tutorial twin, which
            // differ only in the tutorial flag.
            SceneManager.RegisterBuilder(scene, () => GameMode(mode, false));
            SceneManager.RegisterBuilder(scene + Tutorial, () => GameMode(mode, true));
        }
        SceneManager.RegisterBuilder(LayoutScene, Layout);
        SceneManager.RegisterBuilder(UIScene, InGameUI);
        SceneManager.RegisterBuilder("Replay", Replay);
        SceneManager.RegisterBuilder("Facebook", Facebook);
        Load("StartUp");
        // A second frame after StartUp's first, before Program reads any command.
        Engine.Tick(Frame);
    }

    /// <summary>Loads the scene at once and runs its first frame.</summary>
    public static void Load(string scene)
    {
        // Goes through Engine.Run directly, so an exception here is not caught as it is in Run.
        Engine.Run(() => SceneManager.LoadSceneNow(scene));
        Engine.Tick(Frame);
    }

    public static void Wait(float seconds)
    {
        // Starting at half a frame makes the count round cleanly against float drift: Wait(0.1)
        // ticks at t = 0.017, 0.05 and 0.083, three frames (0.1 s). Wait(0) runs none.
        for (float t = Frame / 2f; t < seconds; t += Frame) Engine.Tick(Frame);
    }

    /// <summary>Runs frames until done() or the time is up; returns done().</summary>
    public static bool WaitFor(Func<bool> done, float seconds)
    {
        // done() is checked before each tick and once more at the end, so it can return true
        // without any frame running.
        for (float t = 0f; t < seconds; t += Frame)
        {
            if (done()) return true;
            Engine.Tick(Frame);
        }
        return done();
    }

    /// <summary>
    /// Taps level n in the main menu's list: UI_Level.OnPlay, then PlayLevelState as the play animation ends, which
    /// starts the level (the level scene loads after the fade). False when n is not listed or is locked.
    /// </summary>
    public static bool Play(int n)
    {
        // Entries without a level are skipped; the entry's level number has to equal n.
        var entry = Array.Find(Object.FindObjectsOfType<UI_Level>(), e => e.level != null && e.level.number == n);
        // A locked or missing entry returns false before anything is tapped.
        if (entry == null || !entry.GetComponent<Animator>().GetBool("isUnlocked")) return false;
        // The tap comes first; the animation's end follows, which is what starts the level.
        Run(entry.OnPlay);
        Exit<PlayLevelState>(entry);
        return true;
    }

    /// <summary>Ends an animation state of the object's animator as its controller would: the state's OnStateExit.</summary>
    public static void Exit<T>(Component c) where T : StateMachineBehaviour, new()
    {
        var a = c.GetComponent<Animator>();
        // A new instance of the state behaviour each time, given layer 0's current state.
        Run(() => ScriptableObject.CreateInstance<T>().OnStateExit(a, a.GetCurrentAnimatorStateInfo(0), 0));
    }

    /// <summary>Clicks the object's Button.</summary>
    public static void Click(Component c) => Run(c.GetComponent<Button>().onClick.Invoke);

    /// <summary>Touches the colour's button in the level (IPointerDownHandler); null when there is none.</summary>
    public static UI_BlockRemoverPressed Press(string colour)
    {
        var bar = Object.FindObjectOfType<UI_BlockButtons>();
        // Picks the UI_BlockRemoverPressed whose block prefab's id is the colour name.
        var button = bar == null ? null : Array.Find(bar.GetComponentsInChildren<UI_BlockRemoverPressed>(), b => b.blockPrefab.id == colour);
        // A touch is a pointer-down only; no click follows.
        if (button != null) Run(() => button.OnPointerDown(new PointerEventData()));
        return button;
    }

    /// <summary>Runs host code as Unity runs an input or animation event: an exception is logged and play goes on.</summary>
    public static void Run(Action action)
    {
        // Any exception from the action is written to standard error and swallowed, so one bad
        // command does not end the session.
        try { Engine.Run(action); }
        catch (Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    // ---- building blocks

    static readonly List<GameObject> roots = new List<GameObject>();

    static Transform Root(string name)
    {
        // Starts inactive, and is added to the list for the next Wake.
        var root = Holder(name);
        roots.Add(root.gameObject);
        return root;
    }

    /// <summary>Activates the scene's roots in order (Awake, OnEnable); StartUp's are kept across scenes.</summary>
    static void Wake(bool keep)
    {
        // Roots wake in the order they were made. keep marks them to outlive scene loads (StartUp
        // only).
        foreach (var go in roots)
        {
            if (keep) Object.DontDestroyOnLoad(go);
            go.SetActive(true);
        }
        // Cleared so the next scene's builder starts with an empty list.
        roots.Clear();
    }

    /// <summary>An inactive object: the prefabs' holder, or a scene root until the scene wakes.</summary>
    static Transform Holder(string name = "Prefabs")
    {
        var go = new GameObject(name);
        // Inactive so nothing beneath it runs Awake; prefab templates stay dormant until they are
        // copied.
        go.SetActive(false);
        return go.transform;
    }

    static GameObject Go(Transform parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // Keeps local coordinates when parenting.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>A new child holding a T (and an Animator when animated).</summary>
    static T Add<T>(Transform parent, string name, bool animated = false) where T : Component
    {
        var go = Go(parent, name);
        // The Animator is added before T, on the same object.
        if (animated) go.AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    static T With<T>(this Component c) where T : Component => c.gameObject.AddComponent<T>();
    /// <summary>
    /// Disables and returns the same behaviour, so it can be used inline when assigning.
    /// </summary>
    static T Off<T>(T b) where T : Behaviour { b.enabled = false; return b; }
    /// <summary>Gives the object a Button that calls call when tapped.</summary>
    static void Tap(this Component c, UnityAction call) => c.With<Button>().onClick.AddListener(call);
    /// <summary>
    /// Makes a new named child that is a button and nothing else.
    /// </summary>
    static void Tap(Transform parent, string name, UnityAction call) => Go(parent, name).transform.Tap(call);
    static TextMeshProUGUI Label(Transform parent, string name = "Text") => Add<TextMeshProUGUI>(parent, name);
    static Image Img(Transform parent, string name = "Image") => Add<Image>(parent, name);
    static GameObject[] Gos(Transform parent, params string[] names) => Array.ConvertAll(names, n => Go(parent, n));
    /// <summary>
    /// A blank asset that has only its name.
    /// </summary>
    static T Art<T>(string name) where T : Object, new() => new T { name = name };

    /// <summary>A home button to the main menu on the screen named.</summary>
    static void Home(Transform parent, string screen)
    {
        var home = Add<UI_Home>(parent, "Home");
        // screenName names the screen it leaves, sceneName the menu it returns to, and the coin
        // currency goes with it.
        home.screenName = screen; home.sceneName = Menu; home.currencyReference = Coin;
        home.Tap(home.Trigger);
    }

    // ---- StartUp: kept across scenes

    static void StartUp()
    {
        // The template holder is kept across scenes, because later scenes use these prefabs
        // (blocks, smashes, tap effects, daily rewards).
        var prefabs = Holder();
        Object.DontDestroyOnLoad(prefabs.gameObject);
        // Coin comes first; every later builder and many fields in this one refer to it.
        Coin = ScriptableObject.CreateInstance<Currency>();
        Coin.name = "coin";
        Coin.icon = Art<Sprite>("coin");

        // Matches Colours index for index.
        var trails = new[] { Color.red, Color.blue, Color.green, Color.yellow };
        for (int i = 0; i < Colours.Length; i++)
        {
            var b = Add<Block>(prefabs, "Block " + Colours[i], true);
            // Blocks are 2 units tall; the detector's zone built in Layout is 8 tall.
            b.transform.localScale = new Vector3(7f, 2f, 1f);
            b.id = Colours[i]; b.type = "Normal"; b.trailColor = trails[i];
            b.boxCol = b.With<BoxCollider2D>();
            b.visual = Go(b.transform, "Visual", false).transform;
            b.mesh = b.visual.With<MeshRenderer>();
            // Every colour has its own default smash template.
            b.defaultSmash = Add<BlockSmash>(prefabs, "Smash " + Colours[i]);
            BlockPrefabs[b.id] = b;
        }

        var levels = Root("Levels");
        levels.With<Levels>();
        levels.With<TotalStars>();
        // With PackStars { 0, 3 }, Pack 1 is open from the start and Pack 2 needs 3 stars in
        // total.
        for (int i = 0; i < PackStars.Length; i++) Add<LevelPack>(levels, "Pack " + (i + 1)).starsRequired = PackStars[i];
        foreach (var spec in Specs)
        {
            // Packs are the only children of Levels so far, so GetChild(pack - 1) finds a spec's
            // pack; levels start inactive.
            var level = Add<Level>(levels.GetChild(spec.pack - 1), spec.name);
            level.gameObject.SetActive(false);
            level.With<Stars>();
            level.With<Hearts>();
            level.With<FirstTime>().currencyReference = Coin;
            // Every level except the first gets BeginInterstitial.
            if (spec != Specs[0]) level.With<BeginInterstitial>();
            if (spec.byBlocks) level.blocksBrokenScoring = level.With<BlocksBrokenScoring>();
            level.rateGame = spec.rateGame;
            // Each '|' part becomes a wave named "Wave 1", "Wave 2", and so on.
            var waves = spec.waves.Split('|');
            for (int w = 0; w < waves.Length; w++)
            {
                var wave = Add<BlockWave>(level.transform, "Wave " + (w + 1));
                // A character is mapped to the colour that starts with it, e.g. 'y' to "yellow"
                // and its block prefab.
                foreach (char c in waves[w]) wave.blocks.Add(BlockPrefabs[Array.Find(Colours, x => x[0] == c)]);
                // Every wave of a timed level gets the same clock, e.g. 30 s for each wave of
                // Level 1.
                if (spec.time > 0f) wave.With<BlockWaveTimer>().time = spec.time;
            }
        }

        var eco = Root("Economy");
        eco.With<TotalCurrency>().currencyReference = Coin;
        var sounds = eco.With<SoundList>();
        sounds.tapSound = Art<AudioClip>("tap");
        sounds.tapWrongSound = Art<AudioClip>("tap wrong");
        var skins = eco.With<Skins>();
        var shop = Add<Purchaseables>(eco, "Shop").transform;
        // Gives a shop entry or an item its display name and an icon named the same.
        void Describe(Component c, string name) { var info = c.With<Info>(); info.displayName = name; info.icon = Art<Sprite>(name); }
        Purchaseable Sell(string name, int cost, string product = null, string price = null)
        {
            var p = Add<Purchaseable>(shop, name);
            Describe(p, name);
            // Coins buy an entry only when cost > 0. With no cost and no product an entry has no
            // purchase option, and the shop lists it with "-".
            if (cost > 0) { var o = p.With<Currency_PurchaseOption>(); o.currency = Coin; o.cost = cost; }
            // An IAP entry's product is also added to Store with its price text.
            if (product != null) { p.With<IAP_PurchaseOption>().productId = product; Store.AddProduct(product, price); }
            return p;
        }
        T Thing<T>(Purchaseable p, string name, bool owned = false) where T : Item
        {
            var item = Add<T>(p.transform, name);
            Describe(item, name);
            item.ownedByDefault = owned;
            // The items array is copied with the new item appended, so an entry can hold several
            // items (Basics holds three).
            p.items = new List<Item>(p.items) { item }.ToArray();
            if (item is BlockSkin bs) bs.red = bs.blue = bs.green = bs.yellow = Art<Material>(name);
            if (item is SoundSkin ss) ss.redSmashSound = ss.blueSmashSound = ss.greenSmashSound = ss.yellowSmashSound = ss.wrongColourSound = Art<AudioClip>(name);
            if (item is TapButtonSkin ts) ts.tapEffectPrefab = Add<UI_TapEffect>(prefabs, name, true);
            if (item is BGSkin bg) bg.bg = Art<Sprite>(name);
            return item;
        }
        // The default skins are owned from the start and set as the Skins defaults.
        skins.blockSkin = Thing<BlockSkin>(Sell("Classic Blocks", 0), "Classic", true);
        var basics = Sell("Basics", 0);
        skins.bgSkin = Thing<BGSkin>(basics, "Plain", true);
        skins.soundSkin = Thing<SoundSkin>(basics, "Standard Sounds", true);
        skins.tapButtonSkin = Thing<TapButtonSkin>(basics, "Basic Taps", true);
        var neon = Sell("Neon Blocks", 100);
        var neonSkin = Thing<BlockSkin>(neon, "Generic Neon");
        var candy = Sell("Candy Blocks", 300);
        var candySkin = Thing<BlockSkin>(candy, "Candy");
        var sparkle = Sell("Sparkle Taps", 200);
        var sparkleSkin = Thing<TapButtonSkin>(sparkle, "Sparkle");
        var xylo = Sell("Xylo Sounds", 150);
        var xyloSkin = Thing<SoundSkin>(xylo, "Cash Xylo");
        // The bundle's items are replaced by the candy and sparkle skins, so owning it covers
        // both.
        Sell("Starter Bundle", 0, "starter_bundle", "$1.99").items = new Item[] { candySkin, sparkleSkin };
        Thing<NoAds>(Sell("No Ads", 0, "no_ads", "$2.99"), "No Ads");
        var night = Sell("Night Sky", 250);
        Thing<BGSkin>(night, "Night Sky");

        var offers = Add<OffersList>(eco, "Offers").transform;
        // Ties an item to a level by name; free decides between a free claim and a video after
        // that level.
        void Offer(string level, Purchaseable item, bool free, string type)
        {
            var o = Add<Offers>(offers, "Offer " + level);
            o.level = level; o.item = item; o.freeOffer = free; o.offerType = type;
        }
        Offer("Level 1", neon, false, "Free_BlockSkin");
        Offer("Level 2", sparkle, true, "Free_ButtonEffects");
        Offer("Level 3", xylo, false, "Free_SoundEffects");
        Offer("Level 4", candy, false, "Free_BlockSkin");
        Offer("Level 5", night, false, "Free_Background");

        // Daily rewards, loaded from Resources by the remote config's paths.
        void Reward(string name, int coins, Item item)
        {
            var r = Add<RewardItem>(prefabs, name);
            r.displayName = name; r.detailedName = name.ToUpper(); r.icon = Art<Sprite>(name);
            r.isCoin = item == null; r.currency = Coin; r.amount = coins; r.item = item;
            // Registered under "Rewards/" plus the name, e.g. "Rewards/100 Coins".
            Resources.Register("Rewards/" + name, r.gameObject);
        }
        // Five coin rewards, from 100 to 500.
        foreach (int n in new[] { 100, 200, 300, 400, 500 }) Reward(n + " Coins", n, null);
        Reward("Generic Neon", 0, neonSkin);
        Reward("Cash Xylo", 0, xyloSkin);

        var services = Root("Services");
        services.With<FirebaseManager>();
        var config = services.With<RemoteConfigManager>();
        // Each config object gets the parameter name it answers to and is listed on the manager.
        void Config(RemoteConfigObject c, string parameter) { c.parameter = parameter; config.remoteConfigs.Add(c); }
        Config(ScriptableObject.CreateInstance<DailyRewardsRemoteConfigObject>(), "dailyRewardsHandler");
        Config(ScriptableObject.CreateInstance<LoadSceneConfigObject>(), "sceneLoadingHandler");
        Config(ScriptableObject.CreateInstance<ImpactEffectConfigObject>(), "impactEffectHandler");
        Config(ScriptableObject.CreateInstance<SmashEffectConfigObject>(), "smashEffectHandler");
        Config(ScriptableObject.CreateInstance<ReplayUploadConfigObject>(), "replayUploadHandler");
        services.With<SplitTestHandler>();
        // The names match the addresses of the debug menu's resolution options.
        services.With<DebugManager>().deviceResolutions = new[] { new ResolutionValues("iPhone X", 1125, 2436), new ResolutionValues("iPad", 1536, 2048) };
        services.With<AnalyticsWrapper>();
        services.With<DatabaseManager>();
        var ads = services.With<IronSourceHandler>();
        ads.appKey = "blocksmash";
        ads.rewardedVideoAd = Add<Ad>(services, "Rewarded Video");
        ads.rewardedVideoAd.defaultPlacementName = "DefaultRewardedVideo";
        ads.interstitialAd = Add<Interstitial>(services, "Interstitial");
        ads.interstitialAd.defaultPlacementName = "DefaultInterstitial";
        // Every StartUp root made so far is woken and kept across scenes.
        Wake(true);
        // StartUp moves on to the main menu by itself.
        var next = Add<LoadScene>(Root("Load Menu"), "Load Menu");
        // Replaces the current scene and stays loaded when disabled.
        next.scene = Menu; next.additively = false; next.unloadOnDisable = false;
        // Made after the kept roots woke, and not kept, so the move to the menu begins only once
        // everything else is awake.
        Wake(false);
    }

    /// <summary>
    /// Each screen's canvas carries an animated UI_Transition (Program detects menu reloads by it)
    /// and a coin counter with its count animation. The background is a separate root.
    /// </summary>
    static Transform Canvas(string name)
    {
        var ui = Root(name);
        ui.With<Canvas>();
        // The canvas has its own AudioSource.
        ui.With<AudioSource>();
        Add<UI_Transition>(ui, "Transition", true);
        var coins = Add<UI_TotalCurrency>(ui, "Coins");
        coins.currencyReference = Coin; coins.text = Label(coins.transform); coins.icon = Img(coins.transform, "Icon");
        coins.With<Animator>().With<CountClip>();
        Root("Background").With<SpriteRenderer>().With<BG>();
        return ui;
    }

    // ---- MainMenu

    static void MainMenu()
    {
        // A fresh template holder that is not kept, so it goes when the menu unloads.
        var prefabs = Holder();
        var ui = Canvas("Menu");
        // One pack button per LevelPack, inactive ones included and named as the pack, which is
        // how "pack N" finds it.
        foreach (var pack in Object.FindObjectOfType<Levels>().GetComponentsInChildren<LevelPack>(true))
        {
            var p = Add<UI_LevelPack>(ui, pack.name, true);
            p.levelPack = pack; p.sceneName = Menu;
        }

        // The list entry template that UI_Levels copies per level.
        var entry = Add<UI_Level>(prefabs, "Level Entry", true);
        var t = entry.transform;
        entry.levelNameText = Add<Text>(t, "Name");
        entry.levelNumberText = Label(t, "Number");
        entry.playButton = Add<Button>(t, "Play");
        entry.uiStars = Add<UI_Stars>(t, "Stars");
        entry.uiStars.stars = Gos(entry.uiStars.transform, "Star 1", "Star 2", "Star 3");
        entry.firstTimeBadge = Img(t, "First Time Badge");
        entry.offerIcon = Img(Go(t, "Offer", false).transform, "Icon");
        entry.buttonEffectIcon = Go(t, "Button Effect", false);
        Add<UI_Levels>(ui, "Level List").prefab = entry;

        var current = Add<UI_CurrentLevel>(ui, "Current Level");
        current.With<TextMeshProUGUI>();
        // Program.Play finds this button by its name, "Play Current".
        var play = Add<Button>(ui, "Play Current");
        play.onClick.AddListener(current.PlayCurrentLevel);
        play.With<UI_OnNoMoreLevels>();
        // The "All Done" label uses the same component inverted, presumably the opposite of the
        // play button.
        Label(ui, "All Done").With<UI_OnNoMoreLevels>().invert = true;
        Add<UI_FirstPlayBonus>(ui, "First Play Bonus", true);

        var all = Object.FindObjectOfType<Purchaseables>().AllPurchaseables;
        var skins = Add<UI_Skins>(ui, "Skins");
        // Only non-IAP entries whose first item is a block skin: Classic, Neon and Candy Blocks.
        // The bundle is IAP, so it stays out even though its first item is the candy skin.
        skins.purchaseables = Array.FindAll(all, p => p.items[0] is BlockSkin && !p.GetComponent<IAP_PurchaseOption>());
        skins.content = Go(skins.transform, "Content").transform;
        var skin = skins.entryPrefab = Add<UI_Skin>(prefabs, "Skin Entry");
        skin.With<Button>();
        skin.icon = Img(skin.transform, "Icon"); skin.text = Label(skin.transform);

        var bundle = Add<UI_BundlePurchaseable>(ui, "Bundle", true);
        // Found by name, so it depends on the name given in StartUp.
        bundle.purchaseable = Array.Find(all, p => p.name == "Starter Bundle");
        bundle.bundleName = "starterBundle"; bundle.iapUpsellSceneName = Menu; bundle.priceText = Label(bundle.transform, "Price");

        var offer = Add<UI_OffersMainMenu>(ui, "Offer");
        offer.levelText = Label(offer.transform, "Level"); offer.icon = Img(offer.transform, "Icon");
        offer.tapButtonEffect = Go(offer.transform, "Button Effect", false); offer.godRays = Gos(offer.transform, "God Rays");

        var daily = Add<UI_DailyRewards>(ui, "Daily Rewards", true);
        daily.rewardsContainer = Go(daily.transform, "Days");
        var day = Add<UI_DailyRewardItem>(prefabs, "Day", true);
        // The animator reference is stored as well; the daily command reads its Available and
        // Claimed triggers.
        day.animator = day.GetComponent<Animator>();
        day.With<Button>();
        day.With<AudioSource>();
        day.coinClip = Art<AudioClip>("coins"); day.text = Label(day.transform); day.icon = Img(day.transform, "Icon");
        Add<ParticleSystem>(day.transform, "Coins");
        daily.rewardsPrefab = day.gameObject;

        // Settings, a home button and the debug menu.
        var sound = Add<UI_SoundOption>(ui, "Sound");
        sound.toggle = sound.With<Toggle>(); sound.checkImage = Img(sound.transform, "Check");
        sound.on = Art<Sprite>("sound on"); sound.off = Art<Sprite>("sound off");
        // The toggle's value is ignored; OnToggled is called on every change.
        sound.toggle.onValueChanged.AddListener(on => sound.OnToggled());
        var delete = Add<UI_DeleteAllData>(ui, "Delete All Data");
        delete.sceneName = Menu;
        delete.Tap(delete.Trigger);
        Home(Go(ui, "Footer").transform, "MainMenu");
        var debug = Add<UI_DebugMenu>(ui, "Debug");
        debug.Tap(debug.DebugMenu);
        // The panel starts hidden. Its tabs: 0 Resolutions, 1 Options, 2 Modes; the options below
        // are placed by these indices.
        var panel = (debug.debugPanel = Go(debug.transform, "Panel", false)).transform;
        debug.panels = Gos(panel, "Resolutions", "Options", "Modes");
        // One tab button per panel, each opening its panel by name.
        foreach (var p in debug.panels) Tap(panel, p.name + " Tab", () => debug.EnablePanel(p.name));
        debug.debugName = Add<Text>(debug.transform, "Name"); debug.debugChoice = Add<Text>(debug.transform, "Choice");
        foreach (var device in new[] { "iPhone X", "iPad" })
        {
            var option = Add<UI_DebugMenuOnSelect>(debug.panels[0].transform, device);
            // Writes the device name under the debug resolution key.
            option.key = DebugManager.debugResolution; option.address = device;
            option.Tap(option.UpdateDebugManager);
        }
        foreach (var (scene, mode) in Modes)
        {
            var option = Add<UI_DebugMenuOnSelect>(debug.panels[2].transform, mode);
            // Writes a mode scene's path under the game scene key, which the Level builder's part
            // uses as overrideConfig.
            option.key = DebugManager.basicGameScene; option.address = Address(scene);
            option.Tap(option.UpdateDebugManager);
        }
        var noAds = Add<UI_DebugMenuOnSelect>(debug.panels[1].transform, "No Ads");
        noAds.noAdsItem = Object.FindObjectOfType<NoAds>();
        noAds.Tap(noAds.NoAdsDebugOption);
        Tap(panel, "Clear", debug.ClearChanges);
        Tap(panel, "Clear All Data", debug.ClearAllData);
        Tap(panel, "Reload", debug.ReloadFromStartUp);
        var replays = Add<UI_LoadScene>(panel, "Replays");
        replays.sceneName = "Replay";
        // Opens the Replay scene from the debug panel.
        replays.Tap(replays.Load);
        var banner = Add<BannerAd>(ui, "Banner");
        banner.placementKey = "bottomBannerAdPlacement"; banner.position = IronSourceBannerPosition.BOTTOM;
        Wake(false);
    }

    // ---- Level: the level in play

    static GoodStatDetails Good(GoodStatistic s, int condition, string text, int rank, int bonus) =>
        new GoodStatDetails { Statistic = s, Condition = condition, FlavourText = text, Rank = rank, Bonus = bonus };

    /// <summary>
    /// The scene Levels loads: the level's animator and the states it plays, and LoadScene parts (additive, loading on
    /// enable) that bring in the game mode (the mode's tutorial on the first try of the first level), the layout and the
    /// in-game UI; a split-test mapping or a debug choice of a registered scene replaces a part's default.
    /// </summary>
    static void Level()
    {
        // Levels has to have set InGameLevel before this scene loads; the spec is found by the
        // level's name.
        var levels = Object.FindObjectOfType<Levels>();
        var level = levels.InGameLevel;
        var spec = Array.Find(Specs, s => s.name == level.name);
        // The tutorial is used only on the first level, and only while it has never been played.
        bool tutorial = level == levels.AllLevels[0] && level.GetFirstTime().IsPlayerFirstTime;
        var game = Root("Game");
        game.With<Game>();
        game.With<Animator>();
        game.With<LevelFlow>();
        var parts = Root("Scene Parts");
        // Each part is a LoadScene keyed by a DebugManager key as its overrideConfig, with the
        // default scene's path.
        void Part(string key, string scene) { var part = Add<LoadScene>(parts, key); part.overrideConfig = key; part.scene = Address(scene); }
        // Level 1 on a first try loads "BasicGame_FirstTimeTutorial"; Level 2 loads
        // "BasicGame_NoLives" at all times.
        Part(tutorial ? DebugManager.tutorialScene : DebugManager.basicGameScene, spec.mode + (tutorial ? Tutorial : ""));
        Part(DebugManager.levelScene, LayoutScene);
        Part(DebugManager.uiScene, UIScene);
        Wake(false);
    }

    /// <summary>A game mode: its rules (and the level's timer rule), the play records, its replay mode; the tutorial variant adds the BlockTutorial.</summary>
    static void GameMode(string mode, bool tutorial)
    {
        // The scene being built belongs to the level in play.
        var level = Object.FindObjectOfType<Levels>().InGameLevel;
        var play = Root("Play");
        play.With<Streaks>();
        play.With<MissControl>().With<Animator>();
        // Score is added only when the level is not scored by blocks broken.
        if (!level.blocksBrokenScoring) play.With<Score>();
        play.With<ReplayUploadManager>().gameMode = mode;
        var rules = Add<Rules>(play, "Rules").transform;
        // Each rule is a child named after its type, with its fail id and message.
        T Rule<T>(string id, string text) where T : Rule { var r = Add<T>(rules, typeof(T).Name); r.failConditionId = id; r.failMessageText = text; return r; }
        // three_lives allows 3 misses and one_life 1; no_lives instead starts a meter at 10, and
        // no_fail has a rule with no message.
        if (mode == "three_lives" || mode == "one_life") Rule<Rule_WrongColour>("WRONG_COLOUR", "Out of lives").maxMisses = mode == "one_life" ? 1 : 3;
        if (mode == "no_lives") Rule<Rule_BlockMeter>("BLOCK_METER", "The meter ran dry").startValue = 10f;
        if (mode == "no_fail") Rule<Rule_NoFail>("NO_FAIL", "");
        // The search includes inactive waves. Level 1 in three_lives gets WRONG_COLOUR and
        // TIME_UP, Level 2 in no_lives only BLOCK_METER.
        if (level.GetComponentInChildren<BlockWaveTimer>(true) != null) Rule<Rule_WaveTimerUp>("TIME_UP", "Time is up");
        Add<Objectives>(play, "Objectives").With<Objective_ClearAllBlockWaves>();
        // The tutorial twin adds BlockTutorial and its focus highlight.
        if (tutorial)
        {
            play.With<BlockTutorial>();
            Add<UI_TutorialFocus>(play, "Tutorial Focus", true);
        }
        Wake(false);
    }

    /// <summary>The level's layout: the track, on which blocks stack up from the waypoint; the detector's zone takes the lowest four.</summary>
    static void Layout()
    {
        Root("Spawner").With<BlockWaveSpawner>();
        var track = Root("Track").With<Track>();
        track.start = Go(track.transform, "Start").transform;
        // Blocks start from 4 units up the track.
        track.start.localPosition = new Vector3(0f, 4f, 0f);
        track.waypoint = Add<Waypoint>(track.transform, "Waypoint");
        var detector = Add<BlockDetector>(track.waypoint.transform, "Detector", true);
        detector.animator = detector.GetComponent<Animator>();
        // The detector sits 3 units above the waypoint.
        detector.transform.localPosition = new Vector3(0f, 3f, 0f);
        var zone = detector.With<BoxCollider2D>();
        // A trigger 1 wide and 8 tall, which against blocks 2 units tall is what lets it span
        // four.
        zone.isTrigger = true; zone.size = new Vector2(1f, 8f);
        // The floor is found by its tag.
        Root("Floor").tag = "Floor";
        Root("Camera").With<Camera>();
        Wake(false);
    }

    /// <summary>The in-game UI.</summary>
    static void InGameUI()
    {
        var level = Object.FindObjectOfType<Levels>().InGameLevel;
        // The Block Numbers effect below uses this camera.
        var cam = Object.FindObjectOfType<Camera>();
        var prefabs = Holder();
        var ui = Canvas("Canvas");
        var canvas = ui.GetComponent<Canvas>();
        var buttons = Add<BlockButtons>(ui, "Block Buttons").transform;
        // Each button carries its colour's block prefab and the index shared with Colours.
        for (int i = 0; i < Colours.Length; i++)
        {
            var b = Add<UI_BlockRemoverPressed>(buttons, Colours[i], true);
            b.blockPrefab = BlockPrefabs[Colours[i]]; b.index = i; b.tapEffectCanvas = canvas;
            b.With<Button>();
        }
        Add<UI_BlockButtons>(ui, "Button Bar");
        var timer = Add<UI_Timer>(ui, "Timer", true);
        timer.text = Label(timer.transform);
        var scorer = Add<UI_BlockScorer>(ui, "Block Scorer", true);
        scorer.text = Label(scorer.transform);
        var streak = Add<UI_Streak>(ui, "Streak");
        streak.fill = Img(streak.transform, "Fill");
        Add<UI_BlockCounter>(ui, "Block Counter").With<TextMeshProUGUI>();
        var score = Add<UI_Score>(ui, "Score");
        score.text = Label(score.transform);
        var popUp = Add<UI_ScorePopUp>(ui, "Score Pop Up");
        popUp.number = Label(popUp.transform); popUp.score = score;
        // Pre-game starts disabled.
        Off(Add<UI_PreGame>(ui, "Pre Game", true));
        Home(ui, "Level");
        var retry = Add<UI_Retry>(ui, "Retry");
        retry.Tap(retry.RetryLevel);
        Add<UI_Platform>(ui, "Platform").With<RectTransform>();
        var title = Add<UI_LevelWaveTitle>(ui, "Title");
        title.With<Text>();
        // The wave title uses the level's name and its wave count, e.g. "2 waves".
        title.levelName = level.name; title.waveName = level.GetComponentsInChildren<BlockWave>(true).Length + " waves";
        var started = Add<UI_AnalyticEvent_CurrentLevelAndWave>(ui, "Level Start Event");
        // Fires ON_LEVEL_START when the level's UI starts.
        started.fireOnStart = true; started.eventName = "ON_LEVEL_START";
        var smashed = Add<UI_StarBar_BlocksSmashed>(ui, "Star Bar");
        smashed.fill = Img(smashed.transform, "Fill");
        UI_StarBarStar Star(string name) => Add<UI_StarBarStar>(smashed.transform, name, true);
        // Three star markers and a perfect marker on the blocks-smashed bar.
        smashed.star1 = Star("Star 1"); smashed.star2 = Star("Star 2"); smashed.star3 = Star("Star 3"); smashed.perfect = Star("Perfect");
        var timeBar = Add<UI_StarBar_TimeRemaining>(ui, "Time Bar");
        timeBar.fill = Img(timeBar.transform, "Fill");

        // The fail panel: revive countdown and button.
        var fail = Add<UI_OnGameOver>(ui, "Fail", true).transform;
        fail.With<UI_GameOver>();
        fail.With<FailScreen>();
        // Its animation shows the panel's texts on a fail and hides them again on a revive (see LevelFlow).
        var failTexts = Go(fail, "Panel", false).transform;
        Add<UI_FailCondition>(failTexts, "Condition").With<Text>();
        Label(Add<UI_FirstTimeFail>(failTexts, "First Time").transform, "Coins");
        // Status reads this countdown's text during a failure.
        var countdown = Add<UI_ReviveCountdown>(fail, "Countdown", true);
        countdown.With<Text>();
        var revive = Add<UI_OnWaveRestart>(fail, "Revive", true);
        revive.currencyReference = Coin; revive.adPlacementName = "rewardedAdPlacement"; revive.loseAnimator = revive.GetComponent<Animator>();
        revive.image = Img(revive.transform, "Video Icon"); revive.coinSprite = Go(revive.transform, "Coin Icon");
        revive.Tap(revive.OnWaveRestart);
        // UI_OnTimeUp starts disabled and is linked to the revive button; "revive" works only once
        // it is enabled.
        Off(fail.With<UI_OnTimeUp>()).waveRestart = revive;
        // Starts disabled; Watch reports "no video available" when it becomes enabled.
        var unavailable = Off(Add<UI_VideoUnavailable>(ui, "Video Unavailable"));
        unavailable.message = Go(unavailable.transform, "Message", false);
        var fullStars = Add<UI_FullStarsOffer>(ui, "Full Stars Offer");
        // Watch shows the full-stars offer when this panel becomes active.
        fullStars.panel = Go(fullStars.transform, "Panel", false);

        var offer = Add<UI_RewardOffer>(ui, "Reward Offer");
        offer.adPlacementKey = "rewardedOfferPlacement";
        offer.rewardedButton = Go(offer.transform, "Video Button", false).AddComponent<Button>();
        offer.rewardedIcon = Img(offer.rewardedButton.transform, "Icon");
        // The video and free buttons are both hidden at first, and each calls its claim method.
        offer.rewardedButton.onClick.AddListener(offer.ClaimVideoReward);
        offer.freeOffer = Go(offer.transform, "Free Button", false).AddComponent<Button>();
        offer.freeIcon = Img(offer.freeOffer.transform, "Icon");
        offer.freeOffer.onClick.AddListener(offer.TappedFreeReward);
        offer.tapFXDemo_Fireworks = Go(offer.transform, "Fireworks", false);
        // The prompt starts disabled.
        offer.prompt = Off(Add<UI_RewardPrompt>(ui, "Reward Prompt", true));
        offer.prompt.promptText = Label(offer.prompt.transform);

        // The level-cleared panel; its animation brings in the results (see LevelFlow).
        var cleared = Off(Add<UI_OnLevelCleared>(ui, "Level Cleared", true));
        var results = Go(cleared.transform, "Results", false).transform;
        var passed = Add<UI_LevelPassed>(results, "Level Passed", true);
        passed.With<AudioSource>();
        passed.scoreText = Label(passed.transform, "Score"); passed.timerText = Label(passed.transform, "Time");
        passed.timeToTickUp = 2f; passed.scoreFinishClip = Art<AudioClip>("score done");
        // All three result stars start disabled.
        passed.star1 = Off(Add<UI_StarScore>(passed.transform, "Star 1", true));
        passed.star2 = Off(Add<UI_StarScore>(passed.transform, "Star 2", true));
        passed.star3 = Off(Add<UI_StarScore>(passed.transform, "Star 3", true));
        var firstTime = Add<UI_FirstTimePassed>(results, "First Time Bonus", true);
        firstTime.coinAmount = Label(firstTime.transform);

        var flavour = Add<UI_Flavour>(results, "Bonuses");
        flavour.currencyReference = Coin; flavour.totalText = Label(flavour.transform, "Total");
        flavour.container = Go(flavour.transform, "Good").transform;
        flavour.badFlavourContainer = Go(flavour.transform, "Bad").transform;
        flavour.badFlavour = Add<UI_BadFlavour>(flavour.transform, "Bad Flavour", true);
        var bonus = Add<UI_Bonus>(prefabs, "Bonus", true);
        bonus.With<Image>();
        bonus.bonusText = Label(bonus.transform, "Bonus"); bonus.icon = Img(bonus.transform, "Icon");
        bonus.flavourText = Label(bonus.transform, "Flavour"); bonus.statText = Label(bonus.transform, "Stat");
        var bad = Add<UI_BadBonus>(prefabs, "Bad Bonus", true);
        bad.flavourText = Label(bad.transform, "Flavour"); bad.statText = Label(bad.transform, "Stat");
        flavour.bonusPrefab = bonus.gameObject; flavour.badBonusPrefab = bad.gameObject;
        // Tiers run from the highest condition down: 3 stars is "Star player" (rank 6, bonus 30),
        // 2 is "Shining" (4, 20), 1 is "A star" (2, 10).
        flavour.starsRanking = new[] { Good(GoodStatistic.StarsAchieved, 3, "Star player", 6, 30), Good(GoodStatistic.StarsAchieved, 2, "Shining", 4, 20), Good(GoodStatistic.StarsAchieved, 1, "A star", 2, 10) };
        flavour.superRanking = Good(GoodStatistic.SuperAchieved, 0, "Super", 7, 0);
        flavour.highScoreRanking = Good(GoodStatistic.Score, 0, "High score", 5, 25);
        flavour.timeRanking = Good(GoodStatistic.TimeToClear, 0, "Quicker", 3, 15);
        // Perfect blocks have two tiers, condition 5 ("Perfectionist") and condition 1 ("Sharp").
        flavour.perfectRanking = new[] { Good(GoodStatistic.PerfectBlocks, 5, "Perfectionist", 5, 20), Good(GoodStatistic.PerfectBlocks, 1, "Sharp", 2, 5) };
        flavour.greatRanking = new[] { Good(GoodStatistic.GreatBlocks, 3, "Great work", 2, 10) };
        flavour.highComboRanking = new[] { Good(GoodStatistic.HighestCombo, 5, "Combo", 3, 15) };
        flavour.bpmRanking = new[] { Good(GoodStatistic.BPM, 60, "Speedy", 1, 10) };
        flavour.noStarsRanking = new BadStatDetails(BadStatistic.NoStars, 0, "No stars", 10, 0);
        // Misses have tiers at 3 ("Butterfingers") and 1 ("Oops").
        flavour.missesRanking = new[] { new BadStatDetails(BadStatistic.Misses, 3, "Butterfingers", 3, 0), new BadStatDetails(BadStatistic.Misses, 1, "Oops", 1, 0) };
        flavour.okRanking = new[] { new BadStatDetails(BadStatistic.OkBlocks, 3, "A bit slow", 2, 0) };
        flavour.slowRanking = new[] { new BadStatDetails(BadStatistic.SlowBlocks, 1, "Wake up", 2, 0) };

        var stats = Add<UI_Statistics>(results, "Statistics");
        var st = stats.transform;
        stats.scoreText = Label(st, "Score"); stats.perfectText = Label(st, "Perfect"); stats.greatText = Label(st, "Great");
        stats.okText = Label(st, "Ok"); stats.slowText = Label(st, "Slow"); stats.missedText = Label(st, "Missed");
        stats.highestComboText = Label(st, "Combo"); stats.timetoClearText = Label(st, "Time");
        stats.coinsEarnedText = Label(st, "Coins"); stats.bpmText = Label(st, "BPM");
        // The "... Best" markers start hidden; Program lists the active ones by these names.
        var best = Array.ConvertAll(new[] { "Score", "Combo", "Time", "Coins", "BPM" }, n => Go(st, n + " Best", false));
        stats.scoreBest = best[0]; stats.highestComboBest = best[1]; stats.timeToClearBest = best[2]; stats.coinsEarnedBest = best[3]; stats.bpmBest = best[4];

        var next = Add<UI_NextLevel>(results, "Next Level");
        next.With<Image>();
        Label(next.transform);
        var nextSmash = Add<UI_BlockSmash>(results, "Next Level Smash", true);
        // Tapping Next plays the smash, and the smash's completion event then asks for the next
        // level; the "next" command calls OnSmash directly.
        nextSmash.OnSmashComplete.AddListener(next.RequestNextLevel);
        next.Tap(nextSmash.OnSmash);

        // In-game effects.
        var fx = Go(ui, "Effects").transform;
        var hammer = Add<UI_HammerAnim>(fx, "Hammers");
        var h = hammer.transform;
        hammer.redAnimator = Add<Animator>(h, "Red"); hammer.blueAnimator = Add<Animator>(h, "Blue");
        hammer.greenAnimator = Add<Animator>(h, "Green"); hammer.yellowAnimator = Add<Animator>(h, "Yellow");
        var drill = Add<UI_Drill>(fx, "Drill", true);
        drill.drillImage = Img(drill.transform);
        drill.redDrill = Color.red; drill.blueDrill = Color.blue; drill.greenDrill = Color.green; drill.yellowDrill = Color.yellow;
        Add<UI_TNT>(fx, "TNT", true);
        var projectile = Add<UI_ProjectileEffect>(fx, "Projectile", true);
        projectile.projectile = Img(projectile.transform);
        var impact = Add<UI_ImpactEffect>(fx, "Impact");
        impact.stretchPlatform = Go(impact.transform, "Stretch Platform").transform;
        impact.splitPlatform = Go(impact.transform, "Split Platform", false).transform;
        // The impact effect's choice can be overridden through the debug key.
        impact.overrideConfig = DebugManager.impactPrefab;
        impact.impactEffects.AddRange(Gos(impact.transform, "Projectile", "Sparks"));
        // The second effect, "Sparks", is the one listed as using the split platform.
        impact.useSplitPlatform.Add(impact.impactEffects[1]);
        var smashes = Go(fx, "Smash Effects").AddComponent<SmashEffectManager>();
        smashes.smashEffects.Add(Add<BlockSmash>(prefabs, "Explosion"));
        smashes.smashEffects.Add(Add<BlockSmash>(prefabs, "Shatter"));
        var meter = Add<UI_BlockMeter>(fx, "Block Meter", true);
        meter.heightTransform = meter.With<RectTransform>();
        // The meter column is 40 by 200.
        meter.heightTransform.sizeDelta = new Vector2(40f, 200f);
        meter.blockMeter = Img(meter.transform, "Fill");
        meter.fillUI = meter.blockMeter.With<RectTransform>();
        meter.fillSpeed = 5f;
        meter.lights = Gos(meter.transform, "Red Light", "Amber Light", "Green Light");
        meter.hotStreakParticles = Add<ParticleSystem>(meter.transform, "Hot Streak");
        var needle = Add<UI_BlockMeterNeedle>(fx, "Block Meter Needle", true);
        needle.needle = Add<RectTransform>(needle.transform, "Needle");
        needle.lights = Gos(needle.transform, "Red Light", "Amber Light", "Green Light");
        needle.hotStreakParticles = Add<ParticleSystem>(needle.transform, "Hot Streak");
        var numbers = Add<UI_BlockNumbers>(fx, "Block Numbers");
        numbers.cam = cam; numbers.canvas = canvas; numbers.prefab = Add<UI_BlockNumber>(prefabs, "Block Number");
        numbers.prefab.With<Text>();
        var attractor = Add<UI_ParticleAttractor>(fx, "Coin Attractor");
        // Its one particle system is a child named "Coins".
        attractor.speed = 1f; attractor._particleSystem = new[] { Add<ParticleSystem>(attractor.transform, "Coins") };
        // Follows the block scorer's scale.
        Add<FollowScale>(fx, "Follow Scale").targetTransform = scorer.transform;
        Add<UI_LayoutDisabler>(fx, "Layout").With<LayoutGroup>();
        Add<UI_CanvasRefresh>(fx, "Canvas Refresh").With<RectTransform>();
        var popup = Add<UI_Popup>(fx, "Popup", true);
        popup.backingTransform = Go(popup.transform, "Backing").transform;
        // The announcement is a template the announcer holds.
        Add<Announcer>(fx, "Announcer", true).announcement = Add<UI_Announcement>(prefabs, "Announcement", true);

        // The rate window (levels marked rateGame), quit, back and debug buttons.
        var rate = Add<UI_RateGame>(ui, "Rate Game", true);
        rate.starContainer = Go(rate.transform, "Stars");
        for (int i = 1; i <= 5; i++)
        {
            var star = Add<UI_StarRating>(rate.starContainer.transform, "Star " + i);
            star.fill = Go(star.transform, "Fill", false);
            // A copy is taken for each star; the lambdas would otherwise share the loop variable
            // and all see 6 when tapped.
            int count = i;
            star.Tap(() => rate.UpdateStars(count));
        }
        Tap(rate.transform, "Rate", rate.RateGame);
        Tap(rate.transform, "Close", rate.CloseWindow);
        var quit = Add<UI_GameQuit>(ui, "Quit");
        quit.Tap(quit.OnQuit);
        var back = Add<UI_GameBack>(ui, "Back");
        back.Tap(back.OnBack);
        var complete = Add<UI_DebugComplete>(ui, "Debug Complete");
        complete.Tap(complete.Trigger);
        Wake(false);
    }

    // ---- Replay: the replay browser (an editor tool); the replay player and its controls are kept for the level

    static void Replay()
    {
        var prefabs = Holder();
        var ui = Canvas("Replays");
        // The replay scene carries its own DebugManager.
        Add<DebugManager>(ui, "Debug");
        var browser = Add<UI_DebugReplay>(ui, "Browser");
        var t = browser.transform;
        browser.filterTab = Go(t, "Filter Tab");
        // The results tab starts hidden; Program lists results only while it is active.
        browser.resultsTab = Go(t, "Results Tab", false);
        browser.filterContent = Go(browser.filterTab.transform, "Filters");
        browser.searchContent = Go(browser.resultsTab.transform, "Results");
        browser.limit = Add<TMP_InputField>(t, "Limit");
        browser.consoleText = Label(t, "Console");
        Tap(t, "Show Filters", () => browser.OpenTab("filter"));
        Tap(t, "Show Results", () => browser.OpenTab("results"));
        var filters = browser.filterTab.transform;
        Tap(filters, "Add Filter", browser.AddFilter);
        Tap(filters, "Clear Filters", browser.ClearFilters);
        Tap(filters, "Search", browser.Search);
        Tap(filters, "Search CSV", browser.SearchCSV);
        Home(ui, "Replay");
        var filter = Add<UI_ReplayFilter>(prefabs, "Filter");
        // The filter fields a search offers, each with its value type in brackets.
        filter.filterList = new List<string> { "replay_id(string)", "user_id(string)", "gameMode(string)", "level(int)", "date(string)", "level_achieved(bool)", "level_failed(bool)" };
        filter.dropdown = Add<Dropdown>(filter.transform, "Type");
        filter.input = Add<TMP_InputField>(filter.transform, "Value");
        filter.toggle = Add<Toggle>(filter.transform, "Or");
        browser.filter = filter.gameObject;
        var header = Add<UI_DebugReplayHeader>(prefabs, "Header");
        header.headerText = Label(header.transform);
        browser.replayHeader = header.gameObject;
        var option = Add<UI_DebugReplayOption>(prefabs, "Option");
        option.selectButton = option.With<Button>();
        option.levelNumber = Label(option.transform, "Level"); option.replayState = Label(option.transform, "State"); option.timestamp = Label(option.transform, "Date");
        browser.replayUI = option.gameObject;
        var level = Add<UI_ReplayLevel>(ui, "Replay Level");
        var start = Add<Button>(level.transform, "Start");
        // Start begins non-interactable, so it stays out of Program's tap list until it is
        // enabled.
        start.interactable = false;
        start.onClick.AddListener(level.LoadReplayLevel);
        level.startButton = start.gameObject;

        var player = Root("Replay Player");
        // The replay player is kept across scenes, so it goes on into the level it replays.
        Object.DontDestroyOnLoad(player.gameObject);
        var loader = player.With<ReplayLoader>();
        // 500 replay coins go with the loader.
        loader.currencyReference = Coin; loader.replayCoins = 500;
        player.With<ReplayPlayer>();
        // The controls start inactive, with a canvas of their own; t is reused for their transform
        // from here on.
        var controls = Go(player, "Replay Controls", false).AddComponent<UI_Replay>();
        controls.With<Canvas>();
        loader.replayUI = t = controls.transform;
        controls.mainMenuScene = Menu;
        (controls.startButton = Add<Button>(t, "Start")).onClick.AddListener(controls.StartReplay);
        (controls.pauseButton = Add<Button>(t, "Pause")).onClick.AddListener(controls.PauseReplay);
        (controls.restartButton = Add<Button>(t, "Restart")).onClick.AddListener(controls.RestartReplay);
        Add<Button>(t, "Quit").onClick.AddListener(controls.ReplayQuitButton);
        // The speed slider starts at 1; sliders are left out of Program's tap list.
        controls.speedSlider = Add<Slider>(t, "Speed");
        controls.speedSlider.value = 1f;
        controls.messagePanel = Label(t, "Message").transform;
        controls.replayEndPanel = Go(t, "End").transform;
        Wake(false);
    }

    // ---- Facebook: the Facebook SDK's example menus, drawn each frame through OnGUI

    static void Facebook()
    {
        // These menus draw through OnGUI, so their buttons and fields appear in Program's screen
        // listing through GUILayout.
        var menus = Root("Facebook");
        Add<AccessTokenMenu>(menus, "Access Token");
        Add<AppEvents>(menus, "App Events");
        Add<AppLinks>(menus, "App Links");
        Add<Pay>(menus, "Pay");
        Wake(false);
    }
}

/// <summary>
/// The coin counter's count animation (Unity's part): when UI_TotalCurrency raises OnGained or OnLoss, its
/// counterUpdateRatio runs from 0 to 1 over countTime seconds, then the state exits (OnCounterChangedState).
/// </summary>
public class CountClip : MonoBehaviour
{
    /// <summary>
    /// Length of one count in seconds.
    /// </summary>
    public float countTime = 0.5f;
    /// <summary>
    /// -1 means no count is running.
    /// </summary>
    float t = -1f;

    void Update()
    {
        var animator = GetComponent<Animator>();
        foreach (var trigger in new[] { "OnGained", "OnLoss" })
            if (animator.IsTriggerSet(trigger)) { animator.ResetTrigger(trigger); t = 0f; }
        if (t < 0f) return;
        t += Time.deltaTime;
        // The ratio is capped at 1. With countTime 0.5 s at 30 frames a second, it rises by about
        // 0.067 a frame and reaches 1 after about 15 frames.
        GetComponent<UI_TotalCurrency>().counterUpdateRatio = Mathf.Min(t / countTime, 1f);
        if (t < countTime) return;
        // The counter is marked idle before the state's exit runs.
        t = -1f;
        ScriptableObject.CreateInstance<OnCounterChangedState>().OnStateExit(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
    }
}
