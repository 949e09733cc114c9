using UnityEngine;

public class SoundSkin : Skin
{
    public AudioClip redSmashSound;
    public AudioClip blueSmashSound;
    public AudioClip greenSmashSound;
    public AudioClip yellowSmashSound;
    public AudioClip wrongColourSound;

    protected override void Equip(Skins skins)
    {
        skins.CurrentSoundSkin = this;
    }
}
