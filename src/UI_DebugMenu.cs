/*
 * Drives the debug menu UI: it toggles the menu panel, shows one sub-panel at a time, restarts
 * from the StartUp scene and wipes saved or debug state. The DebugManager is looked up each time
 * it is needed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_DebugMenu : MonoBehaviour
{
    private static string startUp = "StartUp";

    public GameObject debugPanel;
    public GameObject[] panels;
    public Text debugName;
    public Text debugChoice;

    public GameObject resolutionOptions;

    private DebugManager debugManager;

    private void Awake()
    {
    }

    public void DebugMenu()
    {
        // activeInHierarchy is false whenever a parent is inactive, so in that case the panel is
        // switched on even if its own flag is already set.
        if(debugPanel.activeInHierarchy)
        {
            debugPanel.SetActive(false);
        }
        else
        {
            debugPanel.SetActive(true);
        }
    }

    public void EnablePanel(string name)
    {
        // Only panels whose name matches are shown; if none matches, all are hidden.
        foreach(GameObject panel in panels)
        {
            if(panel.name == name)
            {
                panel.SetActive(true);
            }
            else
            {
                panel.SetActive(false);
            }
        }
    }

    public void ReloadFromStartUp()
    {
        // Remove Levels object
        GameObject levels = GameObject.Find("Levels");
        Destroy(levels);

        // Load StartUp scene
        SceneManager.LoadScene(startUp);
    }

    public void ReloadCurrentScene()
    {
    }

    public void ClearChanges()
    {
        debugManager = FindObjectOfType<DebugManager>();
        if(debugManager != null)
        {
            debugManager.ResetConfigs();
        }
    }

    public void ClearAllData()
    {
        debugManager = FindObjectOfType<DebugManager>();
        if (debugManager != null)
        {
            debugManager.ResetConfigs();
        }

        // Deletes every PlayerPrefs entry, not only debug ones, then clears star and level state
        // held by live objects.
        PlayerPrefs.DeleteAll();

        TotalStars totalStars = FindObjectOfType<TotalStars>();
        if (totalStars != null)
        {
            totalStars.Clear();
        }

        Levels levels = FindObjectOfType<Levels>();
        if(levels != null)
        {
            levels.Clear();
        }
    }

    public void UpdateChoiceText(string config, string choice = "")
    {
        debugName.text = config;
        debugChoice.text = choice;
    }
}
