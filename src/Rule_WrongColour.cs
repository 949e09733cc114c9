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
        FindHearts();
    }

    private void FindHearts()
    {
        Levels levels = FindObjectOfType<Levels>();
        if (levels != null && levels.InGameLevel != null)
        {
            hearts = levels.InGameLevel.GetComponent<Hearts>();
        }

        if (hearts != null)
        {
            hearts.Setup();
        }
    }

    public void OnWrongColour(UI_BlockRemoverPressed button)
    {
        // Looked up (and filled) here when the level was not set yet as the rule was enabled.
        if (hearts == null)
        {
            FindHearts();
            if (hearts == null)
            {
                return;
            }
        }

        hearts.OnLoseHeart();

        if (hearts.Remaining == 0)
        {
            OnBroken();
        }
    }
}
