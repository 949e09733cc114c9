using UnityEngine;

/// <summary>
/// Tutorial settings of a level: until breaksNeeded blocks are broken only the matching button can
/// be pressed and the wave timer waits.
/// </summary>
public class BlockTutorial : MonoBehaviour
{
    public int breaksNeeded = 3;
    /// <summary>
    /// Pauses the wave timer at the start of every wave, even after the needed breaks.
    /// </summary>
    public bool alwaysPauseForNewWave = false;
    /// <summary>
    /// A subtle tutorial only hints at the button and never moves the focus onto it.
    /// </summary>
    public bool isSubtle = false;

    public void OnBlockBreak()
    {
        if (breaksNeeded > 0)
        {
            breaksNeeded--;
        }
    }
}
