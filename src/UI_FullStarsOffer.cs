using UnityEngine;

/// <summary>
/// The offer of full stars for watching a video.
/// </summary>
public class UI_FullStarsOffer : MonoBehaviour {

    public GameObject panel;

    public void Show () {
        panel.SetActive(true);
    }

    public void Hide () {
        panel.SetActive(false);
    }
}
