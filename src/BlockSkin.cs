/*
 * One material per block colour; Use sets this as the Skins object's current block skin.
 */
using UnityEngine;

public class BlockSkin : Skin
{
    public Material red;
    public Material blue;
    public Material green;
    public Material yellow;

    public override void Use()
    {
        FindObjectOfType<Skins>().CurrentBlockSkin = this;
    }
}
