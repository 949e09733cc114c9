using UnityEngine;

/// <summary>
/// One star of the rate-the-game window, filled in or empty.
/// </summary>
public class UI_StarRating : MonoBehaviour {

    public GameObject fill;

    public void IsShining (bool shining) {
        fill.SetActive(shining);
    }
}
