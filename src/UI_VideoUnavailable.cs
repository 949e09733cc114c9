using UnityEngine;

/// <summary>
/// Shows the "video unavailable" message while enabled; Game enables it when no rewarded video is
/// ready. It hides the message and disables itself after displayTime seconds.
/// </summary>
public class UI_VideoUnavailable : MonoBehaviour
{
    public GameObject message;
    public float displayTime = 2f;

    private void OnEnable()
    {
        message.SetActive(true);
        Invoke("Hide", displayTime);
    }

    private void Hide()
    {
        message.SetActive(false);
        enabled = false;
    }
}
