/*
 * Persists a sound on/off toggle under a PlayerPrefs key, defaulting to on. It applies the setting
 * by setting the global AudioListener volume to 1 or 0 and by swapping the check image's sprite.
 * Start restores the saved state, and OnToggled applies and saves a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SoundOption : MonoBehaviour {

    private static string key = "isSoundOn";

    [SerializeField] public Image checkImage;
    [SerializeField] public Sprite on;
    [SerializeField] public Sprite off;

    public Toggle toggle;

    private AudioSource audioSource;

    private bool isSoundOn = true;

    void Start() {
        if (toggle == null) {
            return;
        }

        isSoundOn = PlayerPrefs.GetInt(key, 1) == 1;
        toggle.isOn = isSoundOn;
        RefreshImage();
        RefreshAudio();
        // The AudioSource is fetched after the first RefreshAudio, so restoring the setting at
        // startup plays no sound; only later toggles do.
        audioSource = GetComponent<AudioSource>();
    }

    public void OnToggled() {
        if (toggle == null) {
            return;
        }

        isSoundOn = toggle.isOn;
        RefreshImage();
        RefreshAudio();

        PlayerPrefs.SetInt(key, isSoundOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void RefreshAudio() {
        AudioListener.volume = isSoundOn ? 1f : 0f;
        if(audioSource != null) {
            audioSource.Play();
        }
    }

    private void RefreshImage() {
        if(checkImage == null) {
            return;
        }

        if (isSoundOn) {
            if (on != null) {
                checkImage.enabled = true;
                checkImage.sprite = on;
            } else {
                // A missing sprite for the current state hides the image rather than showing the
                // other state's sprite.
                checkImage.enabled = false;
            }
        } else {
            if (off != null) {
                checkImage.enabled = true;
                checkImage.sprite = off;
            } else {
                checkImage.enabled = false;
            }
        }
    }
}
