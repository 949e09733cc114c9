/*
 * Enables the replay start button once the chosen replay's level is found, and starts that level
 * in the game mode it was recorded in. LoadReplayLevel writes the matching basic-game and tutorial
 * scene addresses into DebugManager.SceneConfigs. LoadScene reads those entries when its override
 * key matches. It then shows the replay UI and starts the level through Levels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_ReplayLevel : MonoBehaviour
{
    private static string basicGameKey = "basicGameScene";
    private static string tutorialSceneKey = "tutorialScene";

    public GameObject startButton;
    Button button;

    private ReplayLoader replayInfo;
    private Levels levels;
    private DebugManager debug;

    private string threeLivesAddress = 			"Assets/Scenes/BasicGame.unity";
    private string oneLifeAddress = 				"Assets/Scenes/BasicGame_OneLife.unity";
    private string noLivesAddress = 				"Assets/Scenes/BasicGame_NoLives.unity";
    private string noFailAddress = 				"Assets/Scenes/BasicGame_NoLives_NoFail.unity";
    private string threeLivesTutorialAddress = 	"Assets/Scenes/BasicGame_FirstTimeTutorial.unity";
    private string oneLifeTutorialAddress = 		"Assets/Scenes/BasicGame_OneLife_FirstTimeTutorial.unity";
    private string noLivesTutorialAddress = 		"Assets/Scenes/BasicGame_NoLives_FirstTimeTutorial.unity";
    private string noFailTutorialAddress = 		"Assets/Scenes/BasicGame_NoLives_NoFail_FirstTimeTutorial.unity";

    /// <summary>
    /// Looks up the button every frame and finds ReplayLoader and Levels lazily. This file only
    /// ever enables the button and never disables it.
    /// </summary>
    void Update()
    {
        //get button component
        button = startButton.GetComponent<Button>();

        //assign replay info
        if (replayInfo == null)
        {
            replayInfo = FindObjectOfType<ReplayLoader>();
        }

        if (levels == null)
        {
            levels = FindObjectOfType<Levels>();
        }

        //enable start button once a replay level has been set
        if (replayInfo.ReplayLevel != null)
        {
            button.interactable = true;
        }
    }
    
    public void LoadReplayLevel()
    {
        debug = FindObjectOfType<DebugManager>();
        if(debug != null)
        {
            // Example: a replay recorded as "no_lives" maps both keys to the no-lives scenes,
            // which also lets Rule_BlockMeter take its block-bar setting from DebugManager. Any
            // unrecognised mode falls back to the three-lives scenes.
            if (replayInfo.replayData.gameMode == "one_life")
            {
                debug.SceneConfigs[basicGameKey] = oneLifeAddress;
                debug.SceneConfigs[tutorialSceneKey] = oneLifeTutorialAddress;
            }
            else if (replayInfo.replayData.gameMode == "no_lives")
            {
                debug.SceneConfigs[basicGameKey] = noLivesAddress;
                debug.SceneConfigs[tutorialSceneKey] = noLivesTutorialAddress;
            }
            else if (replayInfo.replayData.gameMode == "no_fail")
            {
                debug.SceneConfigs[basicGameKey] = noFailAddress;
                debug.SceneConfigs[tutorialSceneKey] = noFailTutorialAddress;
            }
            else
            {
                debug.SceneConfigs[basicGameKey] = threeLivesAddress;
                debug.SceneConfigs[tutorialSceneKey] = threeLivesTutorialAddress;
            }

        }

        // Without a DebugManager no scene mapping is written, but the replay UI is still shown and
        // the level still started.
        replayInfo.replayUI.gameObject.SetActive(true);
        levels.OnStartLevel(replayInfo.ReplayLevel, false); //get level from basic game and pass it to levels.cs
    }
}
