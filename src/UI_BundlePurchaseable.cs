/*
 * Shows a shop bundle card and hides it once the PlayerPrefs key named by bundleName holds 1.
 * Start swaps the serialized Purchaseable for the scene's Purchaseable whose Info displayName
 * matches, and writes that option's localized price. OnBuy subscribes to the option's three
 * outcome events and starts the purchase. Whichever outcome fires removes all three handlers.
 * Success stores the key and fires the "onPurchase" trigger, and not enough funds sends the player
 * to the upsell scene.
 */
using UnityEngine;
using TMPro;

public class UI_BundlePurchaseable : MonoBehaviour
{
    public Purchaseable purchaseable;
    public string iapUpsellSceneName;
    public string bundleName;

    public TextMeshProUGUI priceText;

    private PurchaseOption purchaseOption;
    private Animator animator;

    private void Start()
    {
        // A stored 1 under bundleName marks the bundle as bought. Deactivating here does not end
        // Start, so the lookup and price setup below still run.
        if (PlayerPrefs.GetInt(bundleName, 0) == 1)
        {
            gameObject.SetActive(false);
        }

        animator = GetComponent<Animator>();

        if (purchaseable != null)
        {
            bool found = false;
            Purchaseables purchaseables = FindObjectOfType<Purchaseables>();


            // The loop does not break, so when several Purchaseables share the displayName, the
            // last match becomes the reference.
            foreach (Purchaseable p in purchaseables.AllPurchaseables)
            {
                Info thisInfo = purchaseable.gameObject.GetComponent<Info>();
                Info pInfo = p.gameObject.GetComponent<Info>();

                if (thisInfo != null && pInfo != null && thisInfo.displayName == pInfo.displayName)
                {
                    purchaseable = p;
                    // This stays null when the match has no IAP_PurchaseOption. Then no price is
                    // written, and Buy returns true without starting a purchase.
                    purchaseOption = p.GetComponent<IAP_PurchaseOption>();
                    found = true;               
                }
            }

            if (!found)
            {
                Debug.LogWarning("Error: Bundle is missing purchaseable object");
                gameObject.SetActive(false);
                return;
            }
        }
        else
        {
            Debug.LogWarning("Error: Bundle is missing purchaseable object");
            gameObject.SetActive(false);
            return;
        }

        if (purchaseOption != null)
        {
            // The cast holds because purchaseOption is only ever assigned from
            // GetComponent<IAP_PurchaseOption>.
            priceText.text = ((IAP_PurchaseOption)purchaseOption).LocalisedPriceString;
        }
    }

    private void OnEnable()
    {
        if (PlayerPrefs.GetInt(bundleName, 0) == 1)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnBuy()
    {
        if (purchaseable == null)
        {
            return;
        }

        if (!Buy())
            return;
    }

    /// <summary>
    /// Virtual so that a subclass can replace the purchase step. Both paths shown here return true.
    /// </summary>
    public virtual bool Buy()
    {
        if (purchaseOption == null)
            return true;

        // Each outcome handler below removes all three subscriptions, so whichever event fires
        // first leaves the option with none of these handlers attached.
        purchaseOption.OnPurchaseFailed += PurchaseOption_OnPurchaseFailed;
        purchaseOption.OnPurchaseSuccessful += PurchaseOption_OnPurchaseSuccessful;
        purchaseOption.OnNotEnoughFunds += PurchaseOption_OnNotEnoughFunds;

        purchaseOption.Purchase();

        return true;
    }

    public void ScaledDown()
    {
        //Scale down has finished
        gameObject.SetActive(false);
    }

    private void PurchaseOption_OnPurchaseSuccessful(Purchaseable purchaseable, PurchaseOption purchaseOption)
    {
        purchaseOption.OnPurchaseSuccessful -= PurchaseOption_OnPurchaseSuccessful;
        purchaseOption.OnPurchaseFailed -= PurchaseOption_OnPurchaseFailed;
        purchaseOption.OnNotEnoughFunds -= PurchaseOption_OnNotEnoughFunds;

        // Storing 1 makes Start and OnEnable hide this card from now on.
        PlayerPrefs.SetInt(bundleName, 1);

        if (animator != null)
        {
            animator.SetTrigger("onPurchase");
        }
    }

    private void PurchaseOption_OnPurchaseFailed(Purchaseable purchaseable, PurchaseOption purchaseOption)
    {
        purchaseOption.OnPurchaseSuccessful -= PurchaseOption_OnPurchaseSuccessful;
        purchaseOption.OnPurchaseFailed -= PurchaseOption_OnPurchaseFailed;
        purchaseOption.OnNotEnoughFunds -= PurchaseOption_OnNotEnoughFunds;
    }

    private void PurchaseOption_OnNotEnoughFunds(Purchaseable purchaseable, PurchaseOption purchaseOption, int amountHad)
    {
        purchaseOption.OnPurchaseSuccessful -= PurchaseOption_OnPurchaseSuccessful;
        purchaseOption.OnPurchaseFailed -= PurchaseOption_OnPurchaseFailed;
        purchaseOption.OnNotEnoughFunds -= PurchaseOption_OnNotEnoughFunds;

        // Fades to the upsell scene when a UI_Transition exists, otherwise loads it directly.
        UI_Transition transition = FindObjectOfType<UI_Transition>();

        if (transition == null)
        {
            SceneLoading.Load(iapUpsellSceneName);
        }
        else
        {
            transition.FadeToLevel(iapUpsellSceneName);
        }
    }
}
