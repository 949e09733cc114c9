using UnityEngine;

/// <summary>
/// Counts the blocks broken in this game.
/// </summary>
public class Score : MonoBehaviour
{
    protected int blocksBroken = 0;

    /// <summary>
    /// A game starts with the component: Levels switches the in-game level on for each start.
    /// </summary>
    void OnEnable()
    {
        blocksBroken = 0;
    }

    public void OnBlockBreak()
    {
        blocksBroken++;
    }
}
