/*
 * Tracks blocks inside a trigger zone and judges colour presses against them. Blocks entering the
 * trigger are kept sorted by target height so index 0 is the lowest, and Update picks the current
 * block and times how long blocks have waited. AttemptClear compares the pressed block's id with
 * the detected blocks, breaking matches and handling misses. It then updates score, streaks,
 * tutorial, replay data and the wave spawner, and raises the static block-broken event.
 * lastBlockBreak and nextBlockPerfect carry break timing from one press to the next.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BlockDetector : MonoBehaviour
{
    /// <summary>
    /// Sorted ascending by TargetPos.y; AttemptClear replaces the list with the blocks it keeps.
    /// </summary>
    [HideInInspector]
    public List<Block> detectedBlocks = new List<Block>();

    public Animator animator;
    /// <summary>
    /// Raised with the block now at the front: from Update when none was current, and from
    /// AttemptClear when a press leaves blocks. Static, so every detector shares its subscribers.
    /// </summary>
    public delegate void OnNextBlockDelegate(Block block);
    public static event OnNextBlockDelegate OnNextBlock;
    /// <summary>
    /// Custom accessors make subscribing idempotent: a handler already in the invocation list isn't
    /// added again, and removing one that is absent does nothing.
    /// </summary>
    public static event System.Action OnBlockBrokenEvent
    {
        add
        {
            if (_onBlockBrokenEvent == null || !_onBlockBrokenEvent.GetInvocationList().Contains(value))
                _onBlockBrokenEvent += value;
        }
        remove
        {
            if (_onBlockBrokenEvent != null && _onBlockBrokenEvent.GetInvocationList().Contains(value))
                _onBlockBrokenEvent -= value;
        }
    }
    private static event System.Action _onBlockBrokenEvent;
    


    private Score score;
    public Streaks streaks;

    public bool missesClearBlock = false;
    private UI_Streak uiStreak;
    private MissControl missControl;
    private BlockWaveSpawner spawner;
    private BlockTutorial blockTutorial;
    private UI_BlockButtons uiBlockButtons;
    private UI_TutorialFocus uiTutorialFocus;
    private UI_BlockScorer scorer;
    private Rule_BlockMeter blockRule;
    private ReplayUploadManager uploadManager;

    /// <summary>
    /// Multiplier passed to streaks by block type; types not listed use 1.
    /// </summary>
    private Dictionary<string, float> blockTypeMultiplier = new Dictionary<string, float>
    {
        {"Normal", 1f },
    };

    /// <summary>
    /// In-game fixed time of the last scored break; 0 means none yet.
    /// </summary>
    private float lastBlockBreak = 0f;
    /// <summary>
    /// Time.fixedTime of the last press logged for replays; 0 means none yet.
    /// </summary>
    private float lastButtonPress = 0;

    public bool removeMultiple = false;
    private bool newWave = false;
    private bool perfectWave = true;
    /// <summary>
    /// Set by NextBlockPerfect. It makes the next break score as a 0 s gap, and any press clears
    /// it.
    /// </summary>
    private bool nextBlockPerfect = false;

    public Block CurrentBlock { get { return currentBlock; } }
    public Block PreviousBlock { get { return previousBlock; } }
    public float LastReaction { get { return lastReaction; } }
    public int ReactionCount { get { return reactionCounter; } }
    /// <summary>
    /// True only after OnNewWave and with no mismatch since.
    /// </summary>
    public bool PerfectWave { get { return perfectWave && newWave; } }
    public bool LastWasMismatch { get { return lastWasMismatch; } }

    /// <summary>
    /// Seconds since the first block arrived in an empty zone or since the last break; it becomes
    /// LastReaction on a break.
    /// </summary>
    private float timer = 0;
    private float lastReaction = 0;
    private Block currentBlock = null;
    private Block previousBlock = null;
    private int reactionCounter = 0;
    private bool lastWasMismatch = false;

    private void Start()
    {
        score = FindObjectOfType<Score>();
        streaks = FindObjectOfType<Streaks>();
        missControl = FindObjectOfType<MissControl>();
        spawner = FindObjectOfType<BlockWaveSpawner>();
        blockTutorial = FindObjectOfType<BlockTutorial>();
        uiBlockButtons = FindObjectOfType<UI_BlockButtons>();
        uiTutorialFocus = FindObjectOfType<UI_TutorialFocus>();
        scorer = FindObjectOfType<UI_BlockScorer>();
        uiStreak = FindObjectOfType<UI_Streak>();
        blockRule = FindObjectOfType<Rule_BlockMeter>();
        uploadManager = FindObjectOfType<ReplayUploadManager>();
    }

    /// <summary>
    /// Forgets detected blocks, so re-enabling starts empty.
    /// </summary>
    private void OnDisable()
    {
        detectedBlocks.Clear();
    }

    /// <summary>
    /// Ignores non-blocks and blocks already leaving play. The wait timer restarts from 0 when a
    /// block enters an empty zone.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Block block = collision.GetComponent<Block>();

        if(block == null || block.IsDisappearing)
        {
            return;
        }

        if (detectedBlocks.Count == 0) // If previously there were no blocks, reset the timer
        {
            timer = 0;
        }



        detectedBlocks.Add(block);
        // Sorted ascending by target y so index 0 is the lowest block. The button UI is then
        // pointed at that block on the first arrival, or on every arrival when several blocks can
        // clear at once.
        detectedBlocks.Sort((Block a, Block b) => a.TargetPos.y.CompareTo(b.TargetPos.y));

        // Tutorial update
        if (removeMultiple || detectedBlocks.Count == 1)
        {
            if (uiBlockButtons != null)
            {
                uiBlockButtons.OnDetected(detectedBlocks[0]);
            }
        }
    }

    private void Update()
    {
        // Ordering of blocks to ensure proper use of button detection
        if (detectedBlocks.Count == 0)
            return;

        // Re-sorted each frame, since targets can change through SetTargetPos.
        detectedBlocks.Sort((Block a, Block b) => a.TargetPos.y.CompareTo(b.TargetPos.y));

        // currentBlock is set here only when unset; after that, AttemptClear advances it.
        if (detectedBlocks.Count > 0 && currentBlock == null)
        {
            previousBlock = detectedBlocks[0];
            currentBlock = detectedBlocks[0];

            if (OnNextBlock != null)
            {
                OnNextBlock(currentBlock);
            }
        }

        // Uses Time.deltaTime, while break gaps use the in-game time layer.
        timer += Time.deltaTime;
    }

    public void OnNewWave()
    {
        newWave = true;
        perfectWave = true;
    }

    /// <summary>
    /// Judges one press of blockPrefab's id against the detected blocks and returns whether any
    /// broke. Example with removeMultiple off and blocks [red, blue]: pressing red breaks red and
    /// keeps blue, which becomes current. Pressing blue makes red a mismatch (cracked if
    /// missesClearBlock, else kept) and leaves blue unjudged, so nothing breaks.
    /// </summary>
    public virtual bool AttemptClear(Block blockPrefab)
    {
        bool anyBroken = false;
        lastWasMismatch = false;
        List<Block> remaining = new List<Block>();

        foreach (Block detectedBlock in detectedBlocks)
        {
            // Null entries, such as destroyed blocks, are dropped from the list.
            if(detectedBlock == null)
            {
                Debug.Log("A block was null!");
                continue;

            }
            // In single mode only the first judged block counts. Later blocks are kept unjudged,
            // except blocks already disappearing, which fall through to the id check and are not
            // kept.
            if (!removeMultiple)
            {
                if (anyBroken || lastWasMismatch)
                {
                    if (!detectedBlock.IsDisappearing)
                    {
                        remaining.Add(detectedBlock);
                        continue;
                    }
                }
            }

            // A mismatch spoils the perfect wave and, in single mode, stops further judging.
            if (detectedBlock.id != blockPrefab.id)
            {
                perfectWave = false;
                lastWasMismatch = true;

                // Block stack layout mistake ?
                if (missesClearBlock)
                {
                    detectedBlock.Crack(float.PositiveInfinity);
                }
                else
                {
                    remaining.Add(detectedBlock);
                }

                continue;
            }

            // Matching blocks are left out of remaining; the previous break time decides their
            // sound volume.
            detectedBlock.Disappear(lastBlockBreak);
            anyBroken = true;
        }

        // currentBlock advances to the new front only when blocks remain; an empty list keeps the
        // old current block.
        detectedBlocks = remaining;
        if (detectedBlocks.Count > 0)
        {
            previousBlock = currentBlock;
            currentBlock = detectedBlocks[0];

            if (OnNextBlock != null)
            {
                OnNextBlock(currentBlock);
            }
        }

        // Every press is logged as a break event, even one that breaks nothing, with the seconds
        // since the previous logged press (0 for the first).
        if(uploadManager != null)
        {
            if (lastButtonPress == 0f)
            {
                uploadManager.AddData(new REPLAY_DATA
                {
                    EVENT = REPLAY_EVENT.BREAK_EVENT,
                    COLOUR_PRESSED = blockPrefab.id,
                    BREAK_TIME = 0
                });
            }
            else
            {
                float breakTime = Time.fixedTime - lastButtonPress;
                uploadManager.AddData(new REPLAY_DATA
                {
                    EVENT = REPLAY_EVENT.BREAK_EVENT,
                    COLOUR_PRESSED = blockPrefab.id,
                    BREAK_TIME = breakTime
                });
            }
            lastButtonPress = Time.fixedTime;
        }

        if (anyBroken)
        {
            if (missControl != null)
            {
                missControl.MissAnimationCancel();
            }

            if (animator != null)
            {
                animator.SetTrigger("hit");
            }

            if (score != null)
            {
                score.OnBlockBreak();
            }

            // Reaction time is the wait since the block arrived or since the previous break; the
            // timer then starts again from 0.
            lastReaction = timer;
            reactionCounter++;

            timer = 0;

            // Missing references are searched for again on each break rather than only in Start.
            if (blockTutorial == null)
            {
                blockTutorial = FindObjectOfType<BlockTutorial>();
            }
            if (blockTutorial != null)
            {
                blockTutorial.OnBlockBreak();
            }

            // In single mode with blocks left, the buttons point at the next block; otherwise the
            // tutorial focus is cleared.
            if (!removeMultiple && detectedBlocks.Count > 0)
            {
                if (uiBlockButtons == null)
                {
                    uiBlockButtons = FindObjectOfType<UI_BlockButtons>();
                }
                if (uiBlockButtons != null)
                {
                    uiBlockButtons.OnDetected(detectedBlocks[0]);
                }
            }
            else
            {
                if (uiTutorialFocus == null)
                {
                    uiTutorialFocus = FindObjectOfType<UI_TutorialFocus>();
                }
                if (uiTutorialFocus != null)
                {
                    uiTutorialFocus.Focus = null;
                }
            }

            if (scorer == null)
            {
                scorer = FindObjectOfType<UI_BlockScorer>();
            }
            if (scorer != null)
            {
                // Break gaps use the in-game fixed time. Example: a previous break at 10.0 and
                // this one at 10.4 give ScoreShow(0.4) and a 0.4 gap to streaks. The first break,
                // or one after NextBlockPerfect, shows 0 and passes a 0 gap.
                float currentTime = TimeLayers.InGame.fixedTime;
                float timeDifference = 0f;
                if (lastBlockBreak == 0f || nextBlockPerfect) // Is this the first one? or did the previous block break miss?
                {
                    scorer.ScoreShow(0f);
                    lastBlockBreak = currentTime;
                    nextBlockPerfect = false;
                }
                else
                {
                    timeDifference = currentTime - lastBlockBreak;
                    scorer.ScoreShow(timeDifference);
                    lastBlockBreak = currentTime;
                }

                // Streak and meter updates sit inside the scorer check, so they run only when a
                // UI_BlockScorer exists.
                if (streaks != null)
                {
                    if (blockTypeMultiplier.ContainsKey(blockPrefab.type))
                    {
                        streaks.OnBlockBreak(timeDifference, blockPrefab.id, blockTypeMultiplier[blockPrefab.type]);
                    }
                    else
                    {
                        streaks.OnBlockBreak(timeDifference, blockPrefab.id, 1f);
                    }

                    // Reached only when streaks exists. uiStreak comes from Start only, and a scene
                    // may have none.
                    if (uiStreak != null)
                    {
                        uiStreak.SetTimer(lastBlockBreak);
                    }
                }
                if (blockRule != null)
                {
                    blockRule.OnBlockBreak_StreakMultiplier(timeDifference);
                }
            }

            if (spawner == null)
            {
                spawner = FindObjectOfType<BlockWaveSpawner>();
            }
            // Marks the first MAX_DROPPED_BLOCKS blocks of the current wave as dropped, which
            // shows them, then has the wave reposition its blocks.
            if (spawner != null)
            {
                Block[] blocks = spawner.Current.GetComponentsInChildren<Block>();
                for (int i = 0; i < blocks.Length; i++)
                {
                    if (i < BlockWaveSpawner.MAX_DROPPED_BLOCKS && !blocks[i].Dropped)
                    {
                        blocks[i].Dropped = true;
                    }
                }
                spawner.Current.RefreshBlockPositions();
            }

            // Raised once per press that broke anything, however many blocks broke.
            OnBlockBroken();
        }
        else
        {
            // A press that breaks nothing but has a mismatch reports an infinite gap to streaks
            // and the meter, the same value Crack is given.
            if (streaks != null && lastWasMismatch)
            {
                streaks.OnBlockBreak(float.PositiveInfinity, blockPrefab.id, 1f);
            }

            if (blockRule != null && lastWasMismatch)
            {
                blockRule.OnBlockBreak_StreakMultiplier(float.PositiveInfinity);
            }

            // A failed press uses up the pending perfect break.
            if (nextBlockPerfect)
            {
                nextBlockPerfect = false;
            }

            // When misses crack blocks the queue shrinks, so the buttons and dropped blocks are
            // refreshed as they are after a break.
            if (missesClearBlock)
            {
                if (!removeMultiple && detectedBlocks.Count > 0)
                {
                    if (uiBlockButtons == null)
                    {
                        uiBlockButtons = FindObjectOfType<UI_BlockButtons>();
                    }
                    if (uiBlockButtons != null)
                    {
                        uiBlockButtons.OnDetected(detectedBlocks[0]);
                    }
                }

                if (spawner == null)
                {
                    spawner = FindObjectOfType<BlockWaveSpawner>();
                }
                if (spawner != null)
                {
                    Block[] blocks = spawner.Current.GetComponentsInChildren<Block>();
                    for (int i = 0; i < blocks.Length; i++)
                    {
                        if (i < BlockWaveSpawner.MAX_DROPPED_BLOCKS && !blocks[i].Dropped)
                        {
                            blocks[i].Dropped = true;
                        }
                    }
                    spawner.Current.RefreshBlockPositions();
                }
            }
        }

        return anyBroken;
    }

    public void NextBlockPerfect()
    {
        nextBlockPerfect = true;
    }

    public bool BlocksAvailable()
    {
        return detectedBlocks.Count > 0;
    }

    /// <summary>
    /// Public, so callers outside AttemptClear can raise the shared static event too.
    /// </summary>
    public void OnBlockBroken()
    {
        if (_onBlockBrokenEvent != null)
        {
            _onBlockBrokenEvent();
        }
    }
}
