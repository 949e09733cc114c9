/*
 * Stacks blocks vertically above a waypoint and restacks them when blocks are removed, dropped or
 * reset. OnEnable fits the layout to the screen aspect ratio and must run before blocks are added,
 * because it sets the starting stack height through OnTrackEmpty. AddBlock places each block on
 * top of the last one. RemoveBlock repacks the remaining blocks from the waypoint and updates the
 * block counter. When the track empties, it calls the spawner and resets the stack height.
 */
using System.Collections.Generic;
using UnityEngine;

public class Track : MonoBehaviour
{
    private static string resolutionDebugKey = "debugResolution";
    /// <summary>
    /// Upper bound on how many blocks DropBlocks moves in one call.
    /// </summary>
    private static int MAX_BLOCK_DROP = 15;
    public Transform start;
    public Waypoint waypoint;

    private bool resolutionSet = false;
    /// <summary>
    /// targetPos is the y at which the next added block is placed. ratio is screen height divided
    /// by width.
    /// </summary>
    private float ratio, targetPos;
    private Vector3 originalPosition;
    private UI_BlockCounter blockCounter;
    private BlockWaveSpawner spawner;
    private DebugManager debugManager;
    private List<Block> blocks = new List<Block>();

    private void OnEnable()
    {
        debugManager = FindObjectOfType<DebugManager>();
        originalPosition = waypoint.transform.position;

        // Debug only.
        if (debugManager != null && debugManager.SceneConfigs[resolutionDebugKey].Length > 0)
        {
            string resolutionKey = debugManager.SceneConfigs[resolutionDebugKey].ToLower();
            foreach (var resolution in debugManager.deviceResolutions)
            {
                string debugDevice = resolution.deviceName.ToLower();
                if (resolutionKey == debugDevice)
                {
                    // A debug device whose name matches the configured key replaces the real
                    // screen ratio.
                    ratio = resolution.y / resolution.x;
                    resolutionSet = true;
                }
            }
        }

        if (!resolutionSet)
        {
            Resolution screen = Screen.currentResolution;
            ratio = (float)screen.height / screen.width;
        }
        // Example: a 1080×2340 screen gives a ratio of 2.167 and a yChange of 1.39. That moves the
        // track down about 0.31 and sets the waypoint y to about -4.02. A ratio of 1.33 clamps to
        // 2 and leaves both positions unchanged.
        var yChange = ((ratio * -1.57f) + 4.79f);
        // clamp to 1..2
        if(yChange < 1)
        {
            yChange = 1;
        }
        else if(yChange > 2)
        {
            yChange = 2;
        }
        if(yChange < 2)
        {
            transform.position += Vector3.down * ((2f - yChange) / 2);
            var waypointPosition = waypoint.transform.position;
            waypointPosition.y = ((0.3571f * yChange) - 4.5142f);
            waypoint.transform.localPosition = waypointPosition;
            // Stored so that ResetBlocks returns the waypoint to this adjusted spot.
            originalPosition = waypointPosition;
        }

        // Sets targetPos to the waypoint height. spawner is still unset on the first enable, so
        // OnTrackEmpty makes no spawner call then.
        OnTrackEmpty();
        blockCounter = FindObjectOfType<UI_BlockCounter>();
        spawner = FindObjectOfType<BlockWaveSpawner>();
    }

    public void AddBlock(Block block)
    {
        // Example: with the waypoint at y -4 and blocks 0.5 high, three added blocks land at -4,
        // -3.5 and -3.
        block.SetTargetPos(new Vector3(waypoint.transform.position.x, targetPos, waypoint.transform.position.z));
        blocks.Add(block);

        var collider = block.GetComponent<Collider2D>();
        if (collider != null)
        {
            targetPos += collider.bounds.size.y;
        }
    }

    public void RemoveBlock(Block block)
    {
        // Blocks not on this track are ignored, so removing the same block twice changes nothing.
        if (!blocks.Remove(block))
        {
            return;
        }

        if (blockCounter == null)
        {
            blockCounter = FindObjectOfType<UI_BlockCounter>();
        }

        if (blockCounter != null)
        {
            blockCounter.OnBlocksChanged(blocks.Count);
        }

        if (blocks.Count == 0)
        {
            OnTrackEmpty();
            return;
        }

        float newY = waypoint.transform.position.y;
        // Every remaining block is spaced by the first block's height, which repacks the stack
        // downward from the waypoint.
        float blockHeight = blocks[0].GetComponent<Collider2D>().bounds.size.y;

        foreach (Block b in blocks)
        {
            b.SetTargetPos(new Vector3(waypoint.transform.position.x, newY, waypoint.transform.position.z));
            newY += blockHeight;
        }
    }

    public void DropBlocks()
    {
        Vector3 center = waypoint.transform.position;
        // Lowers the waypoint by three units per tracked block, so four blocks move it down 12.
        center.y -= blocks.Count * 3;
        waypoint.transform.position = center;
        if (blocks.Count > 0 && spawner != null)
        {
            // Blocks are taken from the spawner's current wave, not from this track's list, and
            // are stacked upward from the lowered point.
            var blocksLeft = spawner.Current.GetComponentsInChildren<Block>();
            for (int i = 0; i < MAX_BLOCK_DROP; i++)
            {
                blocksLeft[i].Drop(center);
                var collider = blocksLeft[i].GetComponent<Collider2D>();
                if (collider != null)
                {
                    center.y += collider.bounds.size.y;
                }
                // Stops after the last block, so a wave of fewer than 15 blocks has each block
                // dropped once.
                if (blocksLeft.Length - 1 <= i)
                {
                    break;
                }
            }
        }
    }

    public void ResetBlocks()
    {
        waypoint.transform.position = originalPosition;
        Vector3 center = originalPosition;
        if (blocks.Count > 0 && spawner != null)
        {
            var blocksLeft = spawner.Current.GetComponentsInChildren<Block>();
            for(int i = 0; i < blocksLeft.Length; i++)
            {
                // Each block is moved back to the start point and then sent toward its slot in a
                // fresh stack built from the original waypoint.
                blocksLeft[i].gameObject.transform.position = start.position;
                blocksLeft[i].SetTargetPos(center);
                var collider = blocksLeft[i].GetComponent<Collider2D>();
                if (collider != null)
                {
                    center.y += collider.bounds.size.y;
                }
                if(blocksLeft.Length - 1 <= i)
                {
                    break;
                }
            }
        }
    }


    private void Update()
    {
        
    }

    private void OnTrackEmpty()
    {
        if (spawner != null)
        {
            spawner.OnTrackEmpty();
        }

        // The next added block goes back to the waypoint height.
        targetPos = waypoint.transform.position.y;
    }
}
