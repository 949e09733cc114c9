/*
 * Inspector context-menu action that finds the scene's Objectives component and calls
 * TriggerEarlyFinish on it, doing nothing if none exists.
 */
using UnityEngine;

// For Debugging only
public class UI_DebugComplete : MonoBehaviour
{
    [ContextMenu("Debug Complete")]
    public void Trigger()
    {
        Objectives objectives = FindObjectOfType<Objectives>();
        if (objectives == null)
        {
            return;
        }

        objectives.TriggerEarlyFinish();
    }
}
