/*
 * Builds the level list for the opened level pack once. Update polls each frame until Levels
 * exists, has loaded and has an opened pack. Refresh then creates one UI_Level per level under
 * this transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Levels : MonoBehaviour {

    public UI_Level prefab;

    private Levels levels;
    private List <UI_Level> uiLevels = new List <UI_Level>();
    private bool refreshed = false;

    private void Update () {
        
        if (refreshed) {
            return;
        }

        levels = FindObjectOfType<Levels>();

        if (levels == null || !levels.Loaded || levels.OpenedLevelPack == null) {
            return;
        }
        
        Refresh();
    }

    private void Refresh () {
        
        // Set first, so Update never builds the list twice.
        refreshed = true;
        
        foreach (Level l in levels.OpenedLevelPack.Levels) {
            
            UI_Level uiLevel = Instantiate(prefab);
            uiLevel.Attach(l);
            // isCurrent is assigned after Attach, so the entry's own Refresh does not see it.
            uiLevel.isCurrent = (l == levels.CurrentLevel);
            
            uiLevel.transform.SetParent(transform);
            uiLevels.Add(uiLevel);
        }
    }
}
