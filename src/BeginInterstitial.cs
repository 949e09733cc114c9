/*
 * Stores a persistent "beginInterstitials" preference as "true" whenever OnLevelStart is called.
 */
using UnityEngine;

public class BeginInterstitial : MonoBehaviour
{
    public void OnLevelStart()
    {
        PlayerPrefs.SetString("beginInterstitials", "true");
    }
}
