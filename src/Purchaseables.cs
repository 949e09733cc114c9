using UnityEngine;

/// <summary>
/// Holds the scene's purchaseables as its children.
/// </summary>
public class Purchaseables : MonoBehaviour
{
    public Purchaseable[] AllPurchaseables
    {
        get { return GetComponentsInChildren<Purchaseable>(); }
    }
}
