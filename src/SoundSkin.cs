/*
 * Holds one smash sound per block colour plus the wrong-colour sound; Use makes this the Skins
 * object's current sound skin.
 */
using UnityEngine;

public class SoundSkin : Skin
{
    public AudioClip redSmashSound;
    public AudioClip blueSmashSound;
    public AudioClip greenSmashSound;
    public AudioClip yellowSmashSound;
    public AudioClip wrongColourSound;

    public override void Use()
    {
        FindObjectOfType<Skins>().CurrentSoundSkin = this;
    }
}
