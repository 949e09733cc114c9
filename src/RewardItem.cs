using UnityEngine;

/// <summary>
/// A reward (e.g. a daily reward prefab): either amount of currency added to its TotalCurrency and
/// saved, or an item got.
/// </summary>
public class RewardItem : MonoBehaviour
{
    public string displayName;
    public string detailedName;
    public Sprite icon;

    public bool isCoin;
    public Currency currency;
    public int amount;

    public Item item;

    public void OnGet()
    {
        if (!isCoin)
        {
            item.OnGet();
            return;
        }

        foreach (TotalCurrency total in FindObjectsOfType<TotalCurrency>())
        {
            if (total.currencyReference == currency)
            {
                total.Change(amount, true, true);
                break;
            }
        }
    }
}
