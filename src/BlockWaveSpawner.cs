using UnityEngine;

/// <summary>
/// Plays waves in order: the BlockWave children of this object, or else those of the in-game level.
/// Preparing a wave spawns its blocks (as the wave's children) onto the track, waiting above the
/// track's start; dropping it lets them fall, keeping at most MAX_DROPPED_BLOCKS of them down at
/// once. The wave is cleared when the track is empty; clearing the last one completes
/// Objective_ClearAllBlockWaves.
/// </summary>
public class BlockWaveSpawner : MonoBehaviour
{
    public static int MAX_DROPPED_BLOCKS = 8;

    /// <summary>
    /// Set before disabling the spawner to resume at the same wave when it is enabled again;
    /// otherwise enabling starts over at the first wave.
    /// </summary>
    public bool rememberLastIndex = false;

    private BlockWave[] waves;
    private bool waveCleared = false;
    private bool dropped = false;

    public BlockWave Current { get; private set; }

    /// <summary>
    /// Zero-based index of the current wave.
    /// </summary>
    public int Index { get; private set; }

    /// <summary>
    /// True until a wave is prepared and again once all its blocks are off the track.
    /// </summary>
    public bool TrackIsEmpty { get; private set; } = true;

    private void OnEnable()
    {
        if (!rememberLastIndex)
        {
            Index = 0;
            waveCleared = false;
        }
    }

    /// <summary>
    /// The current wave's blocks go with the spawner, so a wave prepared later starts afresh.
    /// </summary>
    private void OnDisable()
    {
        TrackIsEmpty = true;
        dropped = false;

        if (Current == null)
        {
            return;
        }

        foreach (Block block in Current.GetComponentsInChildren<Block>(true))
        {
            Destroy(block.gameObject);
        }
    }

    private void Update()
    {
        // Tops the dropped blocks up as broken ones leave.
        if (dropped)
        {
            DropBlocks();
        }
    }

    /// <summary>
    /// Spawns the current wave (the next one once the last was cleared) onto the track and fills
    /// its timer.
    /// </summary>
    public void PrepareNewWave()
    {
        waves = GetComponentsInChildren<BlockWave>();
        if (waves.Length == 0)
        {
            waves = FindObjectOfType<Levels>().InGameLevel.GetComponentsInChildren<BlockWave>();
        }
        if (waveCleared)
        {
            Index++;
            waveCleared = false;
        }

        Current = waves[Index];
        Track track = FindObjectOfType<Track>();

        for (int i = 0; i < Current.blocks.Count; i++)
        {
            Block block = Instantiate(Current.blocks[i], Current.transform);
            block.gameObject.SetActive(true);
            block.OnSpawn(track, i + 1);
        }
        Current.RefreshBlockPositions();

        TrackIsEmpty = false;
        dropped = false;

        BlockWaveTimer timer = Current.GetComponent<BlockWaveTimer>();
        if (timer != null)
        {
            timer.enabled = true;
            timer.GetTime();

            UI_Timer uiTimer = FindObjectOfType<UI_Timer>();
            if (uiTimer != null)
            {
                uiTimer.OnNewTimer(timer, false);
            }
        }

        UI_BlockCounter blockCounter = FindObjectOfType<UI_BlockCounter>();
        if (blockCounter != null)
        {
            blockCounter.OnNewBlocks(Current);
        }

        UI_BlockButtons blockButtons = FindObjectOfType<UI_BlockButtons>();
        if (blockButtons != null)
        {
            blockButtons.OnNewBlockWave(Current);
        }

        BlockDetector detector = FindObjectOfType<BlockDetector>();
        if (detector != null)
        {
            detector.OnNewWave();
        }
    }

    public void DropNewWave()
    {
        dropped = true;
        DropBlocks();
    }

    /// <summary>
    /// The wave's blocks have reached the detector: its timer runs and the buttons are live.
    /// </summary>
    public void StartNewWave()
    {
        BlockWaveTimer timer = Current.GetComponent<BlockWaveTimer>();
        if (timer != null)
        {
            timer.TimerStarted = true;
        }

        UI_BlockButtons blockButtons = FindObjectOfType<UI_BlockButtons>();
        if (blockButtons != null)
        {
            blockButtons.OnWaveStart();
            // Then the buttons follow the lowest block, as its detection set them: a tutorial keeps
            // only its button live.
            BlockDetector detector = FindObjectOfType<BlockDetector>();
            if (detector != null && detector.detectedBlocks.Count > 0)
            {
                blockButtons.OnDetected(detector.detectedBlocks[0]);
            }
        }
    }

    /// <summary>
    /// Called by the Track when its last block leaves: the prepared wave is cleared.
    /// </summary>
    public void OnTrackEmpty()
    {
        if (TrackIsEmpty)
        {
            return;
        }

        TrackIsEmpty = true;
        dropped = false;
        waveCleared = true;

        BlockWaveTimer timer = Current.GetComponent<BlockWaveTimer>();
        if (timer != null)
        {
            timer.StopTimer();
        }

        if (Index == waves.Length - 1)
        {
            Objective_ClearAllBlockWaves objective = FindObjectOfType<Objective_ClearAllBlockWaves>();
            if (objective != null)
            {
                objective.OnAllCleared();
            }
        }
    }

    /// <summary>
    /// Lines the waiting blocks up, then drops the lowest of them until MAX_DROPPED_BLOCKS blocks
    /// that are not breaking are down.
    /// </summary>
    private void DropBlocks()
    {
        Current.RefreshBlockPositions();

        int down = 0;
        foreach (Block block in Current.GetComponentsInChildren<Block>())
        {
            if (block.IsDisappearing)
            {
                continue;
            }

            if (down < MAX_DROPPED_BLOCKS && !block.Dropped)
            {
                block.Dropped = true;
            }
            down++;
        }
    }
}
