using UnityEngine;

public class TapButtonSkin : Skin
{
    public UI_TapEffect tapEffectPrefab;

    protected override void Equip(Skins skins)
    {
        skins.CurrentTapButtonSkin = this;
    }
}
