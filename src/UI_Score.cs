using UnityEngine;
using TMPro;

/// <summary>
/// Score display: each score popup adds its value when it is removed.
/// </summary>
public class UI_Score : MonoBehaviour
{
    public TextMeshProUGUI text;

    private int score = 0;

    public void ScoreUpdate(int value)
    {
        score += value;
        text.text = score.ToString();
    }
}
