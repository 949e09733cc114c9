using UnityEngine;

/// <summary>
/// The scene's shared tap sounds, reached through Instance (the last one awoken).
/// </summary>
public class SoundList : MonoBehaviour
{
    public static SoundList Instance { get; private set; }

    public AudioClip tapSound;
    public AudioClip tapWrongSound;

    private void Awake()
    {
        Instance = this;
    }
}
