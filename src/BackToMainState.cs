/*
 * Animator state that waits duration seconds, then loads sceneName through a UI_Transition fade if
 * one exists or SceneLoading otherwise, and sets BackToMainState_done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackToMainState : BaseGameState
{
    public float duration = 3f;
    public string sceneName;

    float timer = 0;

    protected override void OnEnter()
    {
        timer = duration;

        SetStateFlag("BackToMainState_done", false);
    }

    protected override void OnUpdate()
    {
        timer -= Time.deltaTime;
        // Once the timer reaches zero, every later update in this state repeats the load call and
        // the flag set.
        if (timer > 0) return;

        UI_Transition ui = FindObjectOfType<UI_Transition>();
        if (ui == null)
        {
            SceneLoading.Load(sceneName);
        }
        else
        {
            ui.FadeToLevel(sceneName);
        }

        SetStateFlag("BackToMainState_done", true);
    }

    protected override void OnExit() { }
}
