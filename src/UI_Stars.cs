using UnityEngine;

/// <summary>
/// Shows a level's stars when enabled: the best award, or with inGame this game's award of the
/// level in play.
/// </summary>
public class UI_Stars : MonoBehaviour {

    public Level level;
    public bool inGame;
    public GameObject[] stars;

    private void OnEnable () {
        if (inGame) {
            level = FindObjectOfType<Levels>().InGameLevel;
        }

        if (level == null) {
            return;
        }

        Stars levelStars = level.GetComponent<Stars>();
        int count = levelStars == null ? 0 : inGame ? levelStars.AchievedThisGame : levelStars.HighestAwarded;

        for (int i = 0; i < stars.Length; i++) {
            stars[i].SetActive(i < count);
        }
    }
}
