/*
 * Hooks for the fail sequence that reach other scene objects. They drop the track's blocks, start
 * and end slow motion through the in-game time layer's animator, and disable the block buttons
 * while flashing the game-over UI and turning off TNT. The last step cancels the game-over UI.
 * Each method looks up its target on every call and does nothing when the target is missing.
 */
using UnityEngine;

public class FailScreen : MonoBehaviour
{    
    public void FailAnimation()
    {
        var track = FindObjectOfType<Track>();
        if(track != null)
        {
            track.DropBlocks();
        }
    }

    public void StartSlowMotion()
    {
        TimeLayers.InGame.TriggerAnimator("Slomo");
    }

    public void FinishSlowMotion()
    {
        TimeLayers.InGame.ResetAnimator();
    }

    public void FailComplete()
    {
        var gameOver = GameObject.FindObjectOfType<UI_GameOver>();
        if (gameOver != null)
        {
            gameOver.Cancel();
        }
    }

    public void DisableButtons()
    {
        // block buttons
        var buttons = GameObject.FindObjectOfType<UI_BlockButtons>();
        if (buttons != null)
        {
            buttons.OnFail();
        }

        var gameOver = GameObject.FindObjectOfType<UI_GameOver>();
        if (gameOver != null)
        {
            gameOver.Flash();
        }
        
        // TNT
        var tnt = GameObject.FindObjectOfType<UI_TNT>();
        if (tnt != null)
        {
            tnt.TurnOff();
        }
    }
}
