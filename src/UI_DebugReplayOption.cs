/*
 * Shows one replay as a result row with its date, its level, and whether it was achieved or
 * failed. Pressing its button hands the replay to the scene's ReplayLoader, if one exists.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_DebugReplayOption : MonoBehaviour
{
    public TextMeshProUGUI levelNumber;
    public TextMeshProUGUI replayState;
    public TextMeshProUGUI timestamp;
    public Button selectButton;

    [HideInInspector]
    public ReplayData replayData;

    public void Setup()
    {
        timestamp.text = replayData.date;
        levelNumber.text = "Level " + replayData.level;
        replayState.text = replayData.level_achieved ? "Achieved" : "Failed"; 
        // Each Setup call adds another listener, so calling Setup twice makes one press load the
        // replay twice.
        selectButton.onClick.AddListener(ReplaySelected);
    }

    private void ReplaySelected()
    {
        // If we find it and we have replaydata
        ReplayLoader loader = FindObjectOfType<ReplayLoader>();
        if(loader != null && replayData != null)
        {
            loader.SetReplay(replayData);
        }
    }
}
