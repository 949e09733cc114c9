/*
 * Polls each frame until a Skins object exists and reports Loaded, then runs Demo once. Demo
 * restarts the scene's BlockWaveSpawner so blocks show the current skin, and OnUse repeats it.
 */
using UnityEngine;

public class UI_Skins : UI_Purchaseables
{
    private Skins skins;
    private bool refreshed = false;

    private void Update()
    {
        if (refreshed)
        {
            return;
        }

        skins = FindObjectOfType<Skins>();

        if (skins == null || !skins.Loaded)
        {
            return;
        }

        Refresh();
    }

    private void Refresh()
    {
        refreshed = true;

        Demo();
    }

    private void Demo()
    {
        BlockWaveSpawner wave = FindObjectOfType<BlockWaveSpawner>();

        if (wave !=  null)
        {
            // Turning the spawner off and on runs any OnDisable and OnEnable it defines before a
            // new wave is prepared.
            wave.enabled = false;
            wave.enabled = true;
            wave.PrepareNewWave();
        }

    }

    

    public override void OnUse(Purchaseable purchaseable)
    {
        Demo();
    }
}
