using UnityEngine;

/// <summary>
/// A level rule that reports to the Rules component above it when broken.
/// </summary>
public class Rule : MonoBehaviour
{
    public string failMessageText;
    public string failConditionId;

    private bool isBroken;
    private Rules rules;

    public bool IsBroken
    {
        get { return isBroken; }
    }

    void Start()
    {
        rules = GetComponentInParent<Rules>();
    }

    /// <summary>
    /// Subclasses override this to reset their own state on retry.
    /// </summary>
    public virtual void OnRetry()
    {

    }

    /// <summary>
    /// Called when the rule is broken. Child classes should call this base function so future rule breaking classes can listen to the rules control.
    /// </summary>
    protected void OnBroken()
    {
        // Stays true once set, and OnRetry here does not reset it.
        isBroken = true;

        if (rules == null)
        {
            return;
        }

        rules.OnRuleBroken(this);
    }
}
