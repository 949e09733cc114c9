using UnityEngine;

/// <summary>
/// Gathers the Rule components below it and tells its listeners when one is broken.
/// </summary>
public class Rules : MonoBehaviour
{
    public delegate void OnRuleBrokenDelegate(Rule rule);

    private OnRuleBrokenDelegate listeners;

    /// <summary>
    /// The rule broken most recently; null until one breaks and again after a retry.
    /// </summary>
    public Rule LastBrokenRule { get; private set; }

    public void AddListener(OnRuleBrokenDelegate del)
    {
        listeners += del;
    }

    public void RemoveListener(OnRuleBrokenDelegate del)
    {
        listeners -= del;
    }

    public void OnRuleBroken(Rule rule)
    {
        LastBrokenRule = rule;
        if (listeners != null) listeners(rule);
    }

    /// <summary>
    /// The wave is played again: every rule resets its own state.
    /// </summary>
    public void OnRetry()
    {
        LastBrokenRule = null;

        foreach (Rule rule in GetComponentsInChildren<Rule>())
        {
            rule.OnRetry();
        }
    }
}
