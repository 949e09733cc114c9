/*
 * Drives the replay control panel. Each frame it applies the speed slider to Time.timeScale unless
 * paused, disables the start button while ReplayPlayer is playing, and toggles its child objects
 * when Space is pressed. Its buttons start, pause, restart and quit the replay. ReplayPlayer uses
 * its message panel, message text and end panel to show the quit notice and the finish.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Replay : MonoBehaviour
{
    public string mainMenuScene;
    public Button startButton;
    public Button pauseButton;
    public Button restartButton;
    public Slider speedSlider;
    public Transform messagePanel;
    public Transform replayEndPanel;

    private bool paused;
    private TextMeshProUGUI messageText;
    private Canvas canvas;
    private ReplayPlayer replayPlayer;
    private Levels levels;

    public TextMeshProUGUI MessageText
    {
        get { return messageText; }
    }
    private float scale = 1;

    private void Awake()
    {
        replayPlayer = FindObjectOfType<ReplayPlayer>();
        canvas = GetComponent<Canvas>();
        // Points the canvas at the main camera. messageText is the first TextMeshProUGUI found
        // under the message panel.
        canvas.worldCamera = Camera.main;
        messageText = messagePanel.GetComponentInChildren<TextMeshProUGUI>();
    }

    private void Update()
    {
        if(replayPlayer == null)
        {
            return;
        }
        UpdateScale(speedSlider.value);
        UpdateTimeScale(scale);
        EnableStartButton();

        HideUI();
    }

    private void HideUI()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Each direct child flips its own active state, so Space hides the visible controls
            // and shows the hidden ones.
            foreach (Transform go in transform)
            {
                if (go.gameObject.activeInHierarchy)
                {
                    go.gameObject.SetActive(false);
                }
                else
                {
                    go.gameObject.SetActive(true);
                }
            }
        }
    }

    private void EnableStartButton()
    {
        if (replayPlayer.Playing)
        {
            Interactable(startButton, false);
        }
        else
        {
            Interactable(startButton, true);
        }
    }

    private void Interactable(Button button, bool canPress)
    {
        button.interactable = canPress;
    }

    public void UpdateScale(float value)
    {
        scale = value;
    }

    private void UpdateTimeScale(float value)
    {
        if (!paused)
        {
            // While paused the slider is ignored, so time stays at zero.
            Time.timeScale = value;
        }
    }

    private void ResetTimeScale()
    {
        scale = 1;
        speedSlider.value = scale;
        paused = false;
    }

    public void PauseReplay()
    {
        // A second press only clears paused. The next Update then restores the slider's speed.
        if(Time.timeScale != 0f)
        {
            Time.timeScale = 0;
            paused = true;
        }
        else
        {
            paused = false;
        }
    }

    public void StartReplay()
    {
        ResetTimeScale();
        // The speed is always reset, but the replay starts only after ReplayPlayer has found its
        // buttons.
        if (replayPlayer.Ready)
        {
            replayPlayer.StartReplay();
            replayEndPanel.gameObject.SetActive(false);
        }
    }
    
    public void RestartReplay()
    {
        ResetTimeScale();
        var levels = FindObjectOfType<Levels>();
        if(levels == null)
        {
            return;
        }
        // Refresh runs before the level restarts, so playback begins again from the first event.
        replayPlayer.Refresh();
        levels.OnStartLevel(levels.InGameLevel, true);
    }


    public void ReplayQuitButton()
    {

        levels = FindObjectOfType<Levels>();

        if(levels != null && levels.InGameLevel != null)
        {
            levels.OnQuit();
        }

        var trans = FindObjectOfType<UI_Transition>();

        // Falls back to a direct scene load when no transition object exists.
        if (trans == null)
        {
            SceneLoading.Load(mainMenuScene);
        }
        else
        {
            trans.FadeToLevel(mainMenuScene);
        }

        OnQuit();
    }

    public void OnQuit()
    {
        // Restores normal speed, because the slider or the pause may have left time scaled or
        // stopped.
        Time.timeScale = 1f;
        gameObject.transform.gameObject.SetActive(false);
    }


}
