/*
 * A shop entry for one block skin. Attach finds the BlockSkin on the item's info and the scene's
 * Skins. Select makes that skin current once the base selection succeeds. If Attach stops early,
 * skins stays null, so Select and IsUsing both return false.
 */
using UnityEngine;

public class UI_Skin : UI_Item
{
    private Skins skins;
    private BlockSkin blockSkin;

    public override void Attach(Item _item)
    {
        base.Attach(_item);

        if (item == null || info == null)
        {
            return;
        }

        blockSkin = info.GetComponent<BlockSkin>();

        if (blockSkin == null)
        {
            return;
        }

        skins = FindObjectOfType<Skins>();
    }

    public override bool Select()
    {
        if (!base.Select())
            return false;

        if (skins == null)
            return false;

        skins.CurrentBlockSkin = blockSkin;

        return true;
    }

    public override bool IsOwned()
    {
        return blockSkin != null ? blockSkin.IsOwned() : false;
    }

    public override bool IsUsing()
    {
        if (blockSkin == null || skins == null)
        {
            return false;
        }

        return blockSkin == skins.CurrentBlockSkin;
    }
}
