/*
 * Counts the hearts left in a level. The count is -1 until OnLevelStart or Setup sets it. Both set
 * it to the Rule_WrongColour MaxMisses when that rule is in the scene, and to maxHearts otherwise.
 */
using UnityEngine;

public class Hearts : MonoBehaviour
{
    public int maxHearts = 3;

    private int remaining = -1;
    private bool dontLoseHearts = false;

    public bool DontLoseHearts { get => dontLoseHearts; set => dontLoseHearts = value; }
    public int Remaining { get => remaining; }

    public void OnLoseHeart()
    {
        // While this is set, losing a heart changes nothing.
        if(dontLoseHearts)
        {
            return;
        }

        // Never goes below zero: 1 becomes 0, and 0 stays 0.
        remaining = Mathf.Max(remaining - 1, 0);
    }

    public void OnAwardedByVideo()
    {
        Debug.LogError("Not implemented!");
    }

    public void OnRevive()
    {
        // Capped at maxHearts, even when the count came from MaxMisses.
        remaining = Mathf.Min(remaining + 1, maxHearts);
    }

    public void OnLevelStart()
    {
        var wrongColour = FindObjectOfType<Rule_WrongColour>();
        if (wrongColour != null)
        {
            remaining = wrongColour.MaxMisses;
        }
        else
        {
            remaining = maxHearts;
        }
    }

    public void Setup()
    {
        var wrongColour = FindObjectOfType<Rule_WrongColour>();
        if (wrongColour != null)
        {
            remaining = wrongColour.MaxMisses;
        }
        else
        {
            remaining = maxHearts;
        }
    }

    public void OnLevelComplete()
    {
    }
}
