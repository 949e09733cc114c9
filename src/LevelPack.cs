using UnityEngine;

/// <summary>
/// A group of levels (its Level children) that opens once enough stars are collected in total.
/// </summary>
public class LevelPack : MonoBehaviour
{
    public int starsRequired;

    public Level[] Levels
    {
        get { return GetComponentsInChildren<Level>(true); }
    }

    public bool IsUnlocked
    {
        get { return FindObjectOfType<TotalStars>().Collected >= starsRequired; }
    }
}
