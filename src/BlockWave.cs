using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One wave of a level, a child of the BlockWaveSpawner. Its block prefabs, bottom first, are
/// spawned as its children; a BlockWaveTimer beside it gives the wave a time limit.
/// </summary>
public class BlockWave : MonoBehaviour
{
    public List<Block> blocks = new List<Block>();

    /// <summary>
    /// Lines the blocks that have not dropped yet up above the track's start in spawn order, so each
    /// drops in from there, the next one lowest.
    /// </summary>
    public void RefreshBlockPositions()
    {
        Track track = FindObjectOfType<Track>();
        Vector3 position = track.start.position;

        foreach (Block block in GetComponentsInChildren<Block>())
        {
            if (block.Dropped)
            {
                continue;
            }

            block.transform.position = position;
            position.y += block.Height;
        }
    }
}
