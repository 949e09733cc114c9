using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene when enabled and unloads it when disabled; the scene name can be replaced by a
/// split-test mapping or a debug config.
/// </summary>
public class LoadScene : MonoBehaviour
{
    private static string ConfigHandler = "sceneLoadingHandler";
    public string overrideConfig;    
    public string scene;

    public bool waitForSync;
    private SplitTestHandler split;
    private DebugManager debugManager;

    public bool additively = true;
    public bool loadOnEnable = true;
    public bool unloadOnDisable = true;
    public List<string> dontLoadIfTagsArePresent = new List<string>();

    private void OnEnable()
    {
        // With waitForSync set, nothing loads on enable and Load must be called from elsewhere.
        if(!loadOnEnable || waitForSync)
        {
            return;
        }

        Load();
    }

    private void OnDisable()
    {
        if (!unloadOnDisable)
        {
            return;
        }

        // Only the default scene is unloaded, so a scene loaded through an override is left in
        // place.
        Unload();
    }

    //loads a specified scene, which is accessible from the public variable 'scene'.

    /// <summary>
    /// Loads a specific scene depending on whether there is a split test for loading scenes. Also accounts for a debug config, which overrides any scene loading.
    /// </summary>
    public void Load()
    {
        string loadScene = scene;
        // Overrides apply only when overrideConfig is non-empty; otherwise the default scene
        // loads.
        if (overrideConfig!= null && overrideConfig.Length > 0)
        {
            split = FindObjectOfType<SplitTestHandler>();
            if (split != null)
            {
                var splitConfiguration = split.GetConfigObject(ConfigHandler) as LoadSceneConfigObject;
                if(splitConfiguration != null)
                {
                    string configScene = string.Empty;
                    // A missing key leaves configScene null, and the default scene is kept.
                    splitConfiguration.sceneMap.TryGetValue(overrideConfig, out configScene);
                    if (configScene != null)
                    {
                        // A mapped scene that is not in the build is ignored rather than loaded.
                        if(Application.CanStreamedLevelBeLoaded(configScene))
                        {
                            loadScene = configScene;
                        }
                    }
                }
            }

            // The debug config runs after the split test, so a non-empty debug entry wins over it.
            debugManager = FindObjectOfType<DebugManager>();
            if (debugManager != null && debugManager.SceneConfigs[overrideConfig].Length > 0)
            {
                loadScene = debugManager.SceneConfigs[overrideConfig];
            }
        }

        //this is for an edge-case bug where sometimes the Tutorial Level 1 can't delete itself, stopping the cleanup in levels.cs from running. 
        //This check stops that scene from additively loading when it can't delete itself, so cleanup can occur and the level can reload again.
        if(dontLoadIfTagsArePresent.Count > 0)
        {
            var tags = FindObjectsOfType<SceneTag>();
            foreach(var tag in tags)
            {
                if(dontLoadIfTagsArePresent.Contains(tag.sceneTag))
                {
                    return;
                }
            }
        }

        // Additive keeps the current scenes loaded; Single replaces all of them.
        SceneManager.LoadScene(loadScene, additively ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }

    /// <summary>
    /// Loads the given scene address if it can be loaded, otherwise the default scene. Also accounts for a debug config, which overrides any scene loading.
    /// </summary>
    public void Load(string overrideSceneAddress)
    {
        string loadScene = scene;
        // Falls back to the default scene when the given address cannot be loaded.
        if (Application.CanStreamedLevelBeLoaded(overrideSceneAddress))
        {
            loadScene = overrideSceneAddress;
        }
        debugManager = FindObjectOfType<DebugManager>();
        // Unlike Load(), the debug lookup here runs even when overrideConfig is empty.
        if (debugManager != null && debugManager.SceneConfigs[overrideConfig].Length > 0)
        {
            loadScene = debugManager.SceneConfigs[overrideConfig];
        }

        //this is for an edge-case bug where sometimes the Tutorial Level 1 can't delete itself, stopping the cleanup in levels.cs from running. 
        //This check stops that scene from additively loading when it can't delete itself, so cleanup can occur and the level can reload again.
        if (dontLoadIfTagsArePresent.Count > 0)
        {
            var tags = FindObjectsOfType<SceneTag>();
            foreach (var tag in tags)
            {
                if (dontLoadIfTagsArePresent.Contains(tag.sceneTag))
                {
                    return;
                }
            }
        }

        SceneManager.LoadScene(loadScene, additively ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }

    public void Unload()
    {
        SceneManager.UnloadSceneAsync(scene);
    }
}
