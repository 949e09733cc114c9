/*
 * Base for Animator state behaviours that forwards Unity's enter, update and exit callbacks to
 * overridable hooks. It records the animator on each callback so subclasses can set bools and
 * triggers on it.
 */
using UnityEngine;

public class BaseGameState : StateMachineBehaviour
{
    Animator cachedAnimator;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        cachedAnimator = animator;
        OnEnter();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        cachedAnimator = animator;
        OnUpdate();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        cachedAnimator = animator;
        OnExit();
    }

    protected virtual void OnEnter() { }

    protected virtual void OnUpdate() { }

    protected virtual void OnExit() { }

    protected void SetStateFlag(string flag, bool on)
    {
        // Before the first callback no animator is recorded, so flag and trigger calls are
        // silently dropped.
        if (cachedAnimator == null) return;
        cachedAnimator.SetBool(flag, on);
    }

    protected void Trigger(string trigger)
    {
        if (cachedAnimator == null) return;
        cachedAnimator.SetTrigger(trigger);
    }
}
