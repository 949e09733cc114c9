using UnityEngine;

public class BGSkin : Skin
{
    public Sprite bg;

    protected override void Equip(Skins skins)
    {
        skins.CurrentBGSkin = this;
    }
}
