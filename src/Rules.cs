using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gathers the Rule components below it and tells its listeners when one is broken.
/// </summary>
public class Rules : MonoBehaviour
{
    public delegate void OnRuleBrokenDelegate(Rule rule);

    private List<OnRuleBrokenDelegate> listeners = new List<OnRuleBrokenDelegate>();
    private Rule lastBrokenRule;

    /// <summary>
    /// The rule broken most recently; null until one breaks and again after a retry.
    /// </summary>
    public Rule LastBrokenRule
    {
        get { return lastBrokenRule; }
    }

    public void AddListener(OnRuleBrokenDelegate del)
    {
        listeners.Add(del);
    }

    public void RemoveListener(OnRuleBrokenDelegate del)
    {
        listeners.Remove(del);
    }

    public void OnRuleBroken(Rule rule)
    {
        lastBrokenRule = rule;

        // A copy, so a listener may remove itself while being called.
        foreach (OnRuleBrokenDelegate listener in new List<OnRuleBrokenDelegate>(listeners))
        {
            listener(rule);
        }
    }

    /// <summary>
    /// The wave is played again: every rule resets its own state.
    /// </summary>
    public void OnRetry()
    {
        lastBrokenRule = null;

        foreach (Rule rule in GetComponentsInChildren<Rule>())
        {
            rule.OnRetry();
        }
    }
}
