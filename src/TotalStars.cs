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
            Levels levels = FindObjectOfType<Levels>();
            if (levels == null) return 0;
            foreach (Level l in levels.AllLevels)
            {
                Stars stars = l.GetComponent<Stars>();
                if (stars != null) total += stars.HighestAwarded;
            }
            return total;
        }
    }

    /// <summary>
    /// Forgets every level's best stars in memory (after PlayerPrefs were wiped).
    /// </summary>
    public void Clear()
    {
        Levels levels = FindObjectOfType<Levels>();
        if (levels == null) return;
        foreach (Level l in levels.AllLevels)
        {
            Stars stars = l.GetComponent<Stars>();
            if (stars != null) stars.Clear();
        }
    }
}
