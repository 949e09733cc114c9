/*
 * Handlers for debug menu choices: each finds DebugManager or UI_DebugMenu at call time and passes
 * it this object's key and address, the bar toggle or the no-ads option.
 */
using UnityEngine;

public class UI_DebugMenuOnSelect : MonoBehaviour
{
    public string key;
    public string address;
    public NoAds noAdsItem;

    private DebugManager debugManager;
    private UI_DebugMenu debugMenu;

    public void UpdateDebugManager()
    {
        debugManager = FindObjectOfType<DebugManager>();
        debugMenu = FindObjectOfType<UI_DebugMenu>();

        if(debugManager != null)
        {
            debugManager.AssignConfigAddress(key, address);
        }

        if(debugMenu != null)
        {
            debugMenu.UpdateChoiceText(key, address);
        }
    }

    public void BlockGauge()
    {
        // Requires a DebugManager in the scene; BlockGauge sets the flag false and BlockBar sets
        // it true.
        debugManager = FindObjectOfType<DebugManager>();
        debugManager.BlockBar = false;
    }

    public void BlockBar()
    {
        debugManager = FindObjectOfType<DebugManager>();
        debugManager.BlockBar = true;
    }
    public void NoAdsDebugOption()
    {
        if(noAdsItem != null)
        {
            noAdsItem.OnGet();
        }

        debugMenu = FindObjectOfType<UI_DebugMenu>();
        if(debugMenu != null)
        {
            debugMenu.UpdateChoiceText("No Ads");
        }
    }
}
