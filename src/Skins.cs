using UnityEngine;

/// <summary>
/// The current block, background, sound and tap button skins. The fields hold the defaults; Start
/// replaces them with the skins saved in PlayerPrefs (by Item.Id) among the scene's skins, then sets
/// Loaded. Setting a current skin saves it.
/// </summary>
public class Skins : MonoBehaviour
{
    public BlockSkin blockSkin;
    public BGSkin bgSkin;
    public SoundSkin soundSkin;
    public TapButtonSkin tapButtonSkin;

    public bool Loaded { get; private set; }

    public BlockSkin CurrentBlockSkin { get { return blockSkin; } set { blockSkin = value; Save("blockSkin", value); } }
    public BGSkin CurrentBGSkin { get { return bgSkin; } set { bgSkin = value; Save("bgSkin", value); } }
    public SoundSkin CurrentSoundSkin { get { return soundSkin; } set { soundSkin = value; Save("soundSkin", value); } }
    public TapButtonSkin CurrentTapButtonSkin { get { return tapButtonSkin; } set { tapButtonSkin = value; Save("tapButtonSkin", value); } }

    private void Start()
    {
        blockSkin = Load("blockSkin", blockSkin);
        bgSkin = Load("bgSkin", bgSkin);
        soundSkin = Load("soundSkin", soundSkin);
        tapButtonSkin = Load("tapButtonSkin", tapButtonSkin);

        Loaded = true;
    }

    private T Load<T>(string key, T current) where T : Skin
    {
        string id = PlayerPrefs.GetString(key, "");

        foreach (T skin in FindObjectsOfType<T>())
        {
            if (skin.Id == id)
            {
                return skin;
            }
        }

        return current;
    }

    private void Save(string key, Skin skin)
    {
        PlayerPrefs.SetString(key, skin.Id);
        PlayerPrefs.Save();
    }
}
