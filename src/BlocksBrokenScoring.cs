using UnityEngine;

/// <summary>
/// The score of a level played for blocks broken: points for each broken block, out of the points
/// for every block of the level's waves.
/// </summary>
public class BlocksBrokenScoring : Score
{
    public int pointsPerBlock = 100;

    public int CurrentScore
    {
        get { return blocksBroken * pointsPerBlock; }
    }

    public int MaximumScore
    {
        get
        {
            int blocks = 0;
            foreach (BlockWave wave in FindObjectsOfType<BlockWave>())
            {
                blocks += wave.blocks.Count;
            }
            return blocks * pointsPerBlock;
        }
    }
}
