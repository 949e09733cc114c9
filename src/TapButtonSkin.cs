/*
 * Use makes this skin, with its tap effect prefab, the current tap-button skin.
 */
using UnityEngine;

public class TapButtonSkin : Skin
{
    public UI_TapEffect tapEffectPrefab;

    public override void Use()
    {
        FindObjectOfType<Skins>().CurrentTapButtonSkin = this;
    }
}
