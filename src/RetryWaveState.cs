using UnityEngine;


using TMPro;

/// <summary>
/// Restarts the current wave in place and resets the free-retry count; it expects Levels, an
/// in-game level and a spawner to exist.
/// </summary>
public class RetryWaveState : BaseGameState
{
    private static string retries = "retries";
    protected override void OnEnter()
    {
        PlayerPrefs.SetFloat(retries, 0);

        Rules rules = FindObjectOfType<Rules>();
        Levels levels = FindObjectOfType<Levels>();

        Level sillyLev  = levels.InGameLevel;
        Hearts hearts  = levels.InGameLevel.GetComponent<Hearts>();

        BlockWaveSpawner wave = FindObjectOfType<BlockWaveSpawner>();
        BlockDetector detector = FindObjectOfType<BlockDetector>();
        BlockWaveTimer timer = wave.Current != null ? wave.Current.GetComponent<BlockWaveTimer>() : null;
        UI_GameOver gameOver = FindObjectOfType<UI_GameOver>();

        Track newTrack = FindObjectOfType<Track>();
        if(newTrack != null)
        {
            newTrack.ResetBlocks();
        }

        //Timer based game

        if (sillyLev.blocksBrokenScoring)
        {
            //Timer based restart timer
            if(wave != null && timer != null && timer.Timer == 0f)
            {
                timer.enabled = true;
                timer.GetTime();
            }

            //make sure the level has hearts
            if(levels != null && levels.InGameLevel && hearts != null)
            {   
                //Force revive to go through the correct call function reset lives
                hearts.OnRevive();
            }

            //clear the count
            if(rules != null)
            {
                rules.OnRetry();
            }
        }
        //Wave based game
        else
        {
            if(wave != null)
            {
                // The spawner is disabled but keeps its index, so when it is enabled again it
                // resumes at the same wave.
                wave.rememberLastIndex = true;
                wave.enabled = false;
            }
            if(detector != null)
            {
                // Toggled off and on so that its enable and disable handling runs again.
                detector.enabled = false;
                detector.enabled = true;
            }
            if(levels != null && levels.InGameLevel && hearts != null)
            {   
                //Force revive to go through the correct call function reset lives
                hearts.OnRevive();
            }

            //clear the count
            if(rules != null)
            {
                rules.OnRetry();
            }
        }
    }
}
