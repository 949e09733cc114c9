using UnityEngine;

/// <summary>
/// The stars collected over all levels: the sum of each level's best award.
/// </summary>
public class TotalStars : MonoBehaviour
{
    public int Collected
    {
        get
        {
            int total = 0;
            foreach (Stars stars in AllStars())
            {
                total += stars.HighestAwarded;
            }
            return total;
        }
    }

    /// <summary>
    /// Reads every level's best stars back after PlayerPrefs were wiped.
    /// </summary>
    public void Clear()
    {
        foreach (Stars stars in AllStars())
        {
            stars.Load();
        }
    }

    private Stars[] AllStars()
    {
        return FindObjectOfType<Levels>().GetComponentsInChildren<Stars>(true);
    }
}
