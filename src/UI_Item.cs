using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop entry for one item: shows its Info and can select it when owned.
/// </summary>
public class UI_Item : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI text;

    public Item item;
    public Info info;

    public virtual void Attach(Item _item)
    {
        item = _item;
        info = item.GetComponent<Info>();

        if (info != null)
        {
            icon.sprite = info.icon;
            text.text = info.displayName;
        }
    }

    /// <summary>
    /// Only an owned item can be selected.
    /// </summary>
    public virtual bool Select()
    {
        return IsOwned();
    }

    public virtual bool IsOwned()
    {
        return item.IsOwned();
    }

    public virtual bool IsUsing()
    {
        return false;
    }
}
