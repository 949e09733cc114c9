using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The offers held by this object and its children.
/// </summary>
public class OffersList : MonoBehaviour
{
    public List<Offers> offers = new List<Offers>();

    /// <summary>
    /// Collects the offers again and marks those whose items are all owned.
    /// </summary>
    public void GetOffers()
    {
        offers = new List<Offers>(GetComponentsInChildren<Offers>());

        foreach (Offers o in offers)
        {
            o.owned = o.item.IsOwned(false);
        }
    }
}
