/*
 * Plays back a parsed replay by tapping the matching block buttons after each recorded wait.
 * Update polls until ReplayLoader reports Loaded, and then GetButtons caches the block buttons and
 * sets ready. StartReplay runs ButtonTapper over the loader's events, starting from counter. A
 * revive event hands off to Reviver, which restarts the wave, waits until the buttons are active,
 * steps past the revive entry and resumes through StartReplay. Refresh stops playback and resets
 * counter and the flags, so the next start begins at the first event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ReplayPlayer : MonoBehaviour
{
    private static string quitMessage = "Player quit the level";

    private GameObject startButton;

    private Coroutine replay;

    /// <summary>
    /// Index of the next event to play. ButtonTapper and Reviver share it, so playback resumes
    /// where it left off.
    /// </summary>
    private int counter;

    private bool ready, playing, buttonsActive;

    private Levels levels;
    private UI_OnWaveRestart revive;
    private ReplayLoader replayLoader;
    private UI_BlockButtons blockButtons;
    private UI_BlockRemoverPressed[] tapButtons;
    private UI_Replay replayUI;

    public bool Ready
    {
        get { return ready; }
        set { ready = value; }
    }

    public bool Playing
    {
        get { return playing; }
    }

    private void Awake()
    {
        replayLoader = GetComponent<ReplayLoader>();
        levels = FindObjectOfType<Levels>();
    }

    private void Update()
    {
        // Retries every frame while not ready, because GetButtons returns early until the loader
        // has loaded and the buttons exist.
        if (replayLoader.Loaded && !ready)
        {
            GetButtons();
        }

        if (replayUI == null)
        {
            replayUI = FindObjectOfType<UI_Replay>();
        }
    }

    public void Refresh()
    {
        if (replay != null)
        {
            // Stops the replay, and a revive it handed over to, so Refresh can rewind to the
            // first event.
            StopAllCoroutines();
        }

        if (replayUI == null)
        {
            return;
        }
        replayUI.messagePanel.gameObject.SetActive(false);
        replayUI.replayEndPanel.gameObject.SetActive(false);
        counter = 0;
        buttonsActive = false;
        playing = false;
        ready = false;
    }

    public void StartReplay()
    {
        if (tapButtons == null || blockButtons == null)
        {
            GetButtons();
        }
        playing = true;
        // Starts from counter rather than zero, which is how playback continues after Reviver.
        replay = StartCoroutine(ButtonTapper(replayLoader.AssignedData));
    }

    private void GetButtons()
    {
        if (!replayLoader.Loaded)
        {
            return;
        }

        blockButtons = FindObjectOfType<UI_BlockButtons>();
        if (blockButtons == null)
        {
            return;
        }

        tapButtons = blockButtons.GetComponentsInChildren<UI_BlockRemoverPressed>();
        if (tapButtons == null)
        {
            return;
        }

        // Subscribes to the static event once, which must be undone in OnDestroy.
        UI_BlockButtons.OnButtonsActive -= ButtonsActive;
        UI_BlockButtons.OnButtonsActive += ButtonsActive;

        ready = true;
    }

    private void ButtonsActive(bool active)
    {
        buttonsActive = active;
    }

    private void OnDestroy()
    {
        UI_BlockButtons.OnButtonsActive -= ButtonsActive;
    }

    private IEnumerator ButtonTapper(List<REPLAY_DATA> events)
    {
        while (counter < events.Count)
        {
            if (events[counter].EVENT == REPLAY_EVENT.REVIVE_EVENT) //if revive event
            {
                // Ends this coroutine. Reviver starts a fresh ButtonTapper once the wave is back
                // and the buttons are active.
                StartCoroutine(Reviver());
                yield break;
            }
            if (events[counter].EVENT == REPLAY_EVENT.QUIT_EVENT) //if quit event
            {
                ActivateMessagePanel(quitMessage);
                // After one frame the quit event still falls through to the wait and the button
                // tap below.
                yield return null;
            }
            
            float waitTime = events[counter].BREAK_TIME; //how long the wait needs to be 
            string id = events[counter].COLOUR_PRESSED; //which colour the did the player break
            
            // A miss carries an infinite break time. It becomes a zero wait so that WaitForSeconds
            // does not stall the replay.
            if (waitTime == Mathf.Infinity)
            {
                waitTime = 0f;
            }
            yield return new WaitForSeconds(waitTime); //wait for that long
            foreach (UI_BlockRemoverPressed button in tapButtons)
            {
                if(button.blockPrefab != null)
                {
                    // Every button whose block prefab id equals the recorded colour is triggered.
                    if (button.blockPrefab.id == id) //get correct button
                    {
                        button.ReplayTrigger(); //break block
                    }
                }
            }
            counter++;
        }
        ReplayFinished();
    }

    IEnumerator Reviver()
    {
        // Polls every half second until a UI_OnWaveRestart exists.
        while (revive == null)
        {
            revive = FindObjectOfType<UI_OnWaveRestart>();
            yield return new WaitForSeconds(0.5f);
        }

        if (revive != null)
        {
            revive.OnWaveRestart();
        }

        // buttonsActive is set through the OnButtonsActive event subscribed in GetButtons.
        while (!buttonsActive)
        {
            yield return null;
        }

        revive = null;
        // Steps past the revive event so that the new ButtonTapper does not hand off to Reviver
        // again.
        counter++;

        StartReplay();
    }
    
    private void ReplayFinished()
    {
        playing = false;
        replayUI.replayEndPanel.gameObject.SetActive(true);
    }

    private void ActivateMessagePanel(string message)
    {
        replayUI.messagePanel.gameObject.SetActive(true);
        replayUI.MessageText.text = message;
    }
}
