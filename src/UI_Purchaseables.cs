using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop screen: makes an entry from entryPrefab under content for every item of purchaseables.
/// Clicking an entry selects it and, when selected, calls OnUse with its purchaseable.
/// </summary>
public class UI_Purchaseables : MonoBehaviour
{
    public Purchaseable[] purchaseables = new Purchaseable[0];
    public UI_Item entryPrefab;
    public Transform content;

    protected virtual void Start()
    {
        foreach (Purchaseable p in purchaseables)
        {
            foreach (Item i in p.items)
            {
                UI_Item entry = Instantiate(entryPrefab, content);
                entry.gameObject.SetActive(true);
                entry.Attach(i);

                entry.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (entry.Select())
                    {
                        OnUse(p);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Called when one of the purchaseables has been used.
    /// </summary>
    public virtual void OnUse(Purchaseable purchaseable)
    {
    }
}
