using UnityEngine;

/// <summary>
/// Each wrong colour costs the in-game level a heart; the rule breaks when none are left.
/// </summary>
public class Rule_WrongColour : Rule
{
    public int maxMisses = 3;

    private Hearts hearts;

    /// <summary>
    /// The hearts a level starts with when it has this rule.
    /// </summary>
    public int MaxMisses
    {
        get { return maxMisses; }
    }

    /// <summary>
    /// The in-game level's hearts start full (MaxMisses) when the rule comes into play.
    /// </summary>
    void OnEnable()
    {
        hearts = FindObjectOfType<Levels>().InGameLevel.GetComponent<Hearts>();
        hearts.Setup();
    }

    public void OnWrongColour(UI_BlockRemoverPressed button)
    {
        hearts.OnLoseHeart();

        if (hearts.Remaining == 0)
        {
            OnBroken();
        }
    }
}
