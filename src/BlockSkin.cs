using UnityEngine;

public class BlockSkin : Skin
{
    public Material red;
    public Material blue;
    public Material green;
    public Material yellow;

    protected override void Equip(Skins skins)
    {
        skins.CurrentBlockSkin = this;
    }
}
