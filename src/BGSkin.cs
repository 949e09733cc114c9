/*
 * Use makes this the current background skin on the scene's Skins object.
 */
using UnityEngine;

public class BGSkin : Skin
{
    public Sprite bg;

    public override void Use()
    {
        FindObjectOfType<Skins>().CurrentBGSkin = this;
    }
}
