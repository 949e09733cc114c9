/*
 * Sets up the pause before play. On entry it disables the block wave spawner, enables the
 * UI_PreGame components and refreshes the replay player, then sets PreGameState_done on every
 * update. Because OnEnter clears the flag, it stays false until the first update after entry;
 * OnExit disables the pre-game UI again.
 */
using UnityEngine;

public class PreGameState : BaseGameState
{
    protected override void OnEnter()
    {
        SetStateFlag("PreGameState_done", false);

        //Disable the blockWaveSpawner
        BlockWaveSpawner wave = FindObjectOfType<BlockWaveSpawner>();
        if(wave != null)
            wave.enabled = false;

        //Enable the PreGame UI stuff
        UI_PreGame[] infos = FindObjectsOfType<UI_PreGame>();
        foreach(UI_PreGame info in infos)
                info.enabled = true;        

        ReplayPlayer replay = FindObjectOfType<ReplayPlayer>();
        if(replay != null)
        {
            replay.Refresh();
        }
    }

    protected override void OnUpdate()
    {
        SetStateFlag("PreGameState_done", true);
    }

    protected override void OnExit()
    {
        UI_PreGame[] infos = FindObjectsOfType<UI_PreGame>();
        foreach(UI_PreGame info in infos)
                info.enabled = false;

    }
}
