using System;
using UnityEngine;

/// <summary>
/// An offer of item once level (a level name) is reached: free, or for a video. offerType names the
/// reward prompt (e.g. "Free_BlockSkin"). Offers sort by their level's place in Levels.AllLevels.
/// </summary>
public class Offers : MonoBehaviour, IComparable<Offers>
{
    public string level;
    public Purchaseable item;
    public bool freeOffer;
    public string offerType;

    // Set by OffersList.GetOffers.
    [HideInInspector]
    public bool owned;

    public int CompareTo(Offers other)
    {
        return LevelIndex().CompareTo(other.LevelIndex());
    }

    private int LevelIndex()
    {
        return Array.FindIndex(FindObjectOfType<Levels>().AllLevels, l => l.name == level);
    }
}
