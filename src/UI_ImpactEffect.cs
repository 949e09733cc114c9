/*
 * Picks which impact effect object is active and which platform shows. With no overrideConfig, all
 * effects are turned off and the stretch platform is shown. Otherwise the split-test config's
 * effect is applied first, and a non-empty DebugManager scene config for overrideConfig is applied
 * after it, so the scene config wins. GameOver turns every effect off.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ImpactEffect : MonoBehaviour
{
    public string overrideConfig;

    public Transform stretchPlatform;
    public Transform splitPlatform;
    public List<GameObject> impactEffects = new List<GameObject>();
    public List<GameObject> useSplitPlatform = new List<GameObject>();

    private DebugManager debugManager;
    private SplitTestHandler split;

    /// <summary>
    /// The same key as the impact effect entry in DefaultConfig.
    /// </summary>
    private static string ConfigHandler = "impactEffectHandler";

    void Awake()
    {
        debugManager = GameObject.FindObjectOfType<DebugManager>();
        if(overrideConfig != null && overrideConfig.Length > 0)
        {
            // Check split ab test
            split = GameObject.FindObjectOfType<SplitTestHandler>();
            if (split != null)
            {
                var configObject = split.GetConfigObject(ConfigHandler) as ImpactEffectConfigObject;
                if(configObject != null)
                {
                    ActivateEffect(configObject.ImpactEffect);
                }
            }

            if(debugManager.SceneConfigs[overrideConfig].Length > 0)
            {
                ActivateEffect(debugManager.SceneConfigs[overrideConfig]);
            }
        }
        else
        {
            foreach (var effect in impactEffects)
            {
                effect.SetActive(false);
            }
            stretchPlatform.gameObject.SetActive(true);
        }
    }

    private void ActivateEffect(string effectName)
    {
        foreach (var effect in impactEffects)
        {
            var name = effect.name.ToLower();

            // Object names are lowercased but effectName is not, so effectName must be lowercase
            // to match. An object named "Projectile" matches "projectile" but not "Projectile".
            if (name == effectName)
            {
                effect.SetActive(true);
            }
            else
            {
                effect.SetActive(false);
            }
        }

        foreach (var effect in useSplitPlatform)
        {
            var name = effect.name.ToLower();

            // A match switches to the split platform; nothing here switches back.
            if (name == effectName)
            {
                splitPlatform.gameObject.SetActive(true);
                stretchPlatform.gameObject.SetActive(false);
            }
        }
    }

    // call this on game over
    public void GameOver()
    {
        // Platforms are left as they are.
        foreach (var effect in impactEffects)
        {
            effect.SetActive(false);
        }
    }
}
