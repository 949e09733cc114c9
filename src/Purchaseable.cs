using UnityEngine;

/// <summary>
/// Something sold in the shop, with an Info and its PurchaseOption components on the same object.
/// Getting it gets every one of its items.
/// </summary>
public class Purchaseable : MonoBehaviour
{
    public Item[] items = new Item[0];

    /// <summary>
    /// any: true when at least one item is owned; otherwise true only when every item is.
    /// </summary>
    public bool IsOwned(bool any)
    {
        foreach (Item item in items)
        {
            if (item.IsOwned() == any)
            {
                return any;
            }
        }

        return !any;
    }

    public void OnGet()
    {
        foreach (Item item in items)
        {
            item.OnGet();
        }
    }

    /// <summary>
    /// Uses (equips) every owned item. Every caller passes notify false.
    /// </summary>
    public void Use(bool notify)
    {
        foreach (Item item in items)
        {
            if (item.IsOwned())
            {
                item.Use();
            }
        }
    }
}
