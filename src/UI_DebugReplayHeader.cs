/*
 * Fills a result group's header text with "Player: " followed by the given user id.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_DebugReplayHeader : MonoBehaviour
{
    public TextMeshProUGUI headerText;

    public void Setup(string userId)
    {
        headerText.text = "Player: " + userId;
    }
}
