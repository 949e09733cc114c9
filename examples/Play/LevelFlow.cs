using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's stand-in for the level's animator controller (Unity's part): the level states are the real
/// StateMachineBehaviours, sharing this object's Animator, whose bools and triggers (the flags the states
/// raise) drive the transitions. Each frame (Update) it takes the first transition of the current state whose
/// flag is up, consuming a trigger, and calls OnStateExit on the old state and OnStateEnter on the new one;
/// with none, it calls OnStateUpdate. The announcement between waves (AnnouncementBehaviour) sits on the
/// WaveComplete state beside its own. It also plays the clip events the panels' animations carry.
/// </summary>
public class LevelFlow : MonoBehaviour
{
    /// <summary>Where each state change is printed; null for none.</summary>
    public static TextWriter Out;

    // From, flag (null: after one update), to. "End": the scene is being left.
    static readonly string[][] transitions =
    {
        new[] { "AdCheck", "AdCheckState_done", "PreGame" },
        new[] { "PreGame", "PreGameState_done", "Wave" },
        new[] { "Wave", "WaveState_fail", "Failure" },
        new[] { "Wave", "WaveState_complete", "WaveComplete" },
        new[] { "WaveComplete", "WaveCompleteState_next", "Wave" },
        new[] { "WaveComplete", "WaveCompleteState_empty", "Success" },
        new[] { "Success", "SuccessState_retry", "RetryLevel" },
        new[] { "Success", "SuccessState_done", "FullStarsCheck" },
        new[] { "FullStarsCheck", "FullStarsCheck_fullStars", "OfferFullStarsVideo" },
        new[] { "FullStarsCheck", "FullStarsCheck_normal", "NextLevel" },
        new[] { "OfferFullStarsVideo", "OfferFullStarsVideo_done", "NextLevel" },
        new[] { "NextLevel", "NextLevel_done", "End" },
        new[] { "Failure", "FailureState_revived", "RetryWave" },
        new[] { "Failure", "FailureState_retry", "RetryLevel" },
        new[] { "Failure", "FailureState_done", "BackToMain" },
        new[] { "RetryWave", null, "Wave" },
        new[] { "BackToMain", "BackToMainState_done", "End" },
    };

    public readonly Dictionary<string, StateMachineBehaviour> States = new Dictionary<string, StateMachineBehaviour>();
    /// <summary>A second behaviour on a state: the announcement played between waves.</summary>
    readonly Dictionary<string, StateMachineBehaviour> also = new Dictionary<string, StateMachineBehaviour>();
    /// <summary>The current state's name; null before the first frame.</summary>
    public string State { get; private set; }
    public Animator Animator { get; private set; }
    bool updated;

    public T Get<T>() where T : StateMachineBehaviour
    {
        foreach (var s in States.Values) if (s is T t) return t;
        return null;
    }

    T Add<T>(string name) where T : StateMachineBehaviour, new()
    {
        var state = ScriptableObject.CreateInstance<T>();
        state.name = name;
        States[name] = state;
        return state;
    }

    void Awake()
    {
        Animator = GetComponent<Animator>();
        Add<AdCheckState>("AdCheck").adPlacementKey = "interstitialPlacement";
        Add<PreGameState>("PreGame");
        Add<WaveState>("Wave");
        Add<WaveCompleteState>("WaveComplete");
        Add<SuccessState>("Success");
        Add<FullStarsCheckState>("FullStarsCheck");
        Add<OfferFullStarsVideoState>("OfferFullStarsVideo");
        Add<NextLevelState>("NextLevel");
        Add<FailureState>("Failure");
        Add<RetryWaveState>("RetryWave");
        Add<RetryLevelState>("RetryLevel").adPlacementKey = "retryInterstitialPlacement";
        Add<BackToMainState>("BackToMain").sceneName = "Assets/Scenes/MainMenu.unity";
        also["WaveComplete"] = ScriptableObject.CreateInstance<AnnouncementBehaviour>();
    }

    void Update()
    {
        if (State == null)
        {
            Enter("AdCheck");
        }
        else
        {
            string next = null;
            foreach (var t in transitions)
                if (t[0] == State && Up(t[1])) { next = t[2]; break; }
            if (next != null)
            {
                Call(State, 2);
                Enter(next);
            }
            else
            {
                Call(State, 1);
                updated = true;
            }
        }
        Clips();
    }

    bool Up(string flag)
    {
        if (flag == null) return updated;
        if (!Animator.IsTriggerSet(flag)) return Animator.GetBool(flag);
        Animator.ResetTrigger(flag);
        return true;
    }

    void Enter(string name)
    {
        State = name;
        updated = false;
        Animator.Play(name);
        Out?.WriteLine("  [" + name + "]");
        Call(name, 0);
    }

    // 0 enter, 1 update, 2 exit; an exception is logged and play goes on, as in Unity.
    void Call(string name, int what)
    {
        if (States.TryGetValue(name, out var s)) Call(s, what);
        if (also.TryGetValue(name, out s)) Call(s, what);
    }

    void Call(StateMachineBehaviour s, int what)
    {
        var info = Animator.GetCurrentAnimatorStateInfo(0);
        try
        {
            if (what == 0) s.OnStateEnter(Animator, info, 0);
            else if (what == 1) s.OnStateUpdate(Animator, info, 0);
            else s.OnStateExit(Animator, info, 0);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("Exception in " + s.GetType().Name + ": " + e);
        }
    }

    /// <summary>
    /// The panels' animations, as far as their clip events matter to the level: the time-up panel refreshes its
    /// revive button as it opens, the level-cleared panel brings in the results, the level-passed score counts up, the fail panel's
    /// animation shows its texts (hidden again on a revive's reset), switches the buttons off, drops the blocks in slow motion and ends.
    /// </summary>
    void Clips()
    {
        foreach (var t in FindObjectsOfType<UI_OnTimeUp>())
            if (Take(t, "OnDisplay")) t.RefreshButton();
        foreach (var c in FindObjectsOfType<UI_OnLevelCleared>())
            foreach (var clip in new[] { "OnLevelCleared", "OnLevelCleared_OfferStoreReward", "OnLevelCleared_OfferFullStars", "OnLevelCleared_FullStars" })
                if (Take(c, clip)) c.transform.GetChild(0).gameObject.SetActive(true);
        foreach (var p in FindObjectsOfType<UI_LevelPassed>())
            if (Take(p, "Display")) p.StartTimer();
        foreach (var f in FindObjectsOfType<FailScreen>())
        {
            if (Take(f, "Reset")) f.transform.Find("Panel").gameObject.SetActive(false);
            if (Take(f, "Fail"))
            {
                f.transform.Find("Panel").gameObject.SetActive(true);
                f.DisableButtons();
                f.StartSlowMotion();
                f.FailAnimation();
                f.FinishSlowMotion();
                f.FailComplete();
            }
        }
    }

    static bool Take(Component c, string trigger)
    {
        var animator = c.GetComponent<Animator>();
        if (animator == null || !animator.IsTriggerSet(trigger)) return false;
        animator.ResetTrigger(trigger);
        return true;
    }
}
