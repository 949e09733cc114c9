using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills with the in-game level's score ratio; each star, and the perfect mark at the maximum
/// score, sparkles when the score passes it.
/// </summary>
public class UI_StarBar_BlocksSmashed : MonoBehaviour {

    public Image fill;
    public UI_StarBarStar star1;
    public UI_StarBarStar star2;
    public UI_StarBarStar star3;
    public UI_StarBarStar perfect;

    private float shown;

    private void Update () {
        Level level = FindObjectOfType<Levels>().InGameLevel;
        Stars stars = level != null ? level.GetComponent<Stars>() : null;
        if (stars == null) {
            return;
        }

        float ratio = stars.Ratio;
        fill.fillAmount = ratio;
        Pass(star1, stars.star1Ratio, ratio);
        Pass(star2, stars.star2Ratio, ratio);
        Pass(star3, stars.star3Ratio, ratio);
        Pass(perfect, 1f, ratio);
        shown = ratio;
    }

    private void Pass (UI_StarBarStar star, float at, float ratio) {
        if (shown < at && ratio >= at) {
            star.Sparkle();
        }
    }
}
