using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses the scene's block smash effect by name from the split test, or from the debug config,
/// which wins.
/// </summary>
public class SmashEffectManager : MonoBehaviour
{
    private static string ConfigHandler = "smashEffectHandler";

    public List<BlockSmash> smashEffects = new List<BlockSmash>();

    /// <summary>
    /// The effect whose lowercased name matches the chosen name, or null to keep each block's own.
    /// </summary>
    public BlockSmash SmashOverride
    {
        get
        {
            string effectName = string.Empty;

            SplitTestHandler split = FindObjectOfType<SplitTestHandler>();
            if (split != null)
            {
                SmashEffectConfigObject config = split.GetConfigObject(ConfigHandler) as SmashEffectConfigObject;
                if (config != null && config.SmashEffect != null)
                {
                    effectName = config.SmashEffect;
                }
            }

            DebugManager debugManager = FindObjectOfType<DebugManager>();
            if (debugManager != null && debugManager.SceneConfigs[DebugManager.smashPrefab].Length > 0)
            {
                effectName = debugManager.SceneConfigs[DebugManager.smashPrefab];
            }

            foreach (BlockSmash smash in smashEffects)
            {
                if (smash.name.ToLower() == effectName.ToLower())
                {
                    return smash;
                }
            }
            return null;
        }
    }
}
