/*
 * Puts the current background skin's sprite on this object's SpriteRenderer once the Skins
 * component reports it is loaded. Start applies it at once if it can; otherwise Update polls each
 * frame, and the loaded flag stops the polling after the first application.
 */
using UnityEngine;

public class BG : MonoBehaviour
{
    private SpriteRenderer sprite;
    private Skins skins;

    private bool loaded;

    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        skins = FindObjectOfType<Skins>();
        
        if(skins != null && skins.Loaded)
        {
            loaded = true;
            Change(skins.CurrentBGSkin);
        }
    }

    private void Update()
    {
        if(!loaded && skins != null && skins.Loaded)
        {
            loaded = true;
            Change(skins.CurrentBGSkin);
        }
    }

    public void Change(BGSkin bgSkin)
    {
        if (sprite == null || bgSkin == null)
        {
            return;
        }

        sprite.sprite = bgSkin.bg;
    }
}
