using UnityEngine;

/// <summary>
/// Something the player can own and use. Ownership is saved in PlayerPrefs under "owned_" + Id.
/// </summary>
public class Item : MonoBehaviour
{
    // Owned without being got, e.g. the default skins.
    public bool ownedByDefault;

    /// <summary>
    /// The Info display name, so a prefab and its scene instance share ownership; the object name
    /// without an Info.
    /// </summary>
    public string Id
    {
        get
        {
            Info info = GetComponent<Info>();
            return info != null ? info.displayName : name;
        }
    }

    public bool IsOwned()
    {
        return ownedByDefault || PlayerPrefs.GetInt("owned_" + Id, 0) == 1;
    }

    public virtual void OnGet()
    {
        PlayerPrefs.SetInt("owned_" + Id, 1);
        PlayerPrefs.Save();
    }

    public virtual void Use()
    {
    }
}
