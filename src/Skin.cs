using UnityEngine;

/// <summary>
/// An item that, when used, becomes the current skin of its kind in the scene's Skins.
/// </summary>
public class Skin : Item
{
    public bool isOwned { get { return IsOwned(); } }

    public override void Use()
    {
        Skins skins = FindObjectOfType<Skins>();
        if (skins != null)
        {
            Equip(skins);
        }
    }

    protected virtual void Equip(Skins skins)
    {
    }
}
