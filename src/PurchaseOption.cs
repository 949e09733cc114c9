using UnityEngine;

/// <summary>
/// A way to pay for the Purchaseable on the same object. A successful purchase gets the
/// purchaseable, then raises OnPurchaseSuccessful.
/// </summary>
public class PurchaseOption : MonoBehaviour
{
    public event System.Action<Purchaseable, PurchaseOption> OnPurchaseSuccessful;
    public event System.Action<Purchaseable, PurchaseOption> OnPurchaseFailed;
    // The last argument is the amount the player had.
    public event System.Action<Purchaseable, PurchaseOption, int> OnNotEnoughFunds;

    public virtual void Purchase()
    {
    }

    protected void Succeeded()
    {
        Purchaseable purchaseable = GetComponent<Purchaseable>();
        purchaseable.OnGet();

        if (OnPurchaseSuccessful != null)
        {
            OnPurchaseSuccessful(purchaseable, this);
        }
    }

    protected void Failed()
    {
        if (OnPurchaseFailed != null)
        {
            OnPurchaseFailed(GetComponent<Purchaseable>(), this);
        }
    }

    protected void NotEnoughFunds(int amountHad)
    {
        if (OnNotEnoughFunds != null)
        {
            OnNotEnoughFunds(GetComponent<Purchaseable>(), this, amountHad);
        }
    }
}
