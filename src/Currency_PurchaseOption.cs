using UnityEngine;

/// <summary>
/// Pays cost from the TotalCurrency of currency, and saves it. A total below cost is left unchanged
/// and raises OnNotEnoughFunds; no such TotalCurrency fails the purchase.
/// </summary>
public class Currency_PurchaseOption : PurchaseOption
{
    public Currency currency;
    public int cost;

    public override void Purchase()
    {
        foreach (TotalCurrency total in FindObjectsOfType<TotalCurrency>())
        {
            if (total.currencyReference != currency)
            {
                continue;
            }

            if (total.Total < cost)
            {
                NotEnoughFunds(total.Total);
                return;
            }

            total.Change(-cost, true, true);
            Succeeded();
            return;
        }

        Failed();
    }
}
