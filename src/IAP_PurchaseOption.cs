/*
 * Purchase hands productId to Store.Purchase and reports Succeeded when the callback's flag is
 * true and Failed otherwise. LocalisedPriceString asks Store for the price text of the same
 * productId.
 */
using UnityEngine.Purchasing;

/// <summary>
/// Pays through the billing store with productId.
/// </summary>
public class IAP_PurchaseOption : PurchaseOption
{
    public string productId;

    public string LocalisedPriceString
    {
        get { return Store.GetLocalisedPriceString(productId); }
    }

    public override void Purchase()
    {
        Store.Purchase(productId, paid =>
        {
            if (paid)
            {
                Succeeded();
            }
            else
            {
                Failed();
            }
        });
    }
}
