using UnityEngine;

/// <summary>
/// A level pack on the menu. Its animator is told whether the pack is open; the animation states
/// then call Open, or NotEnoughStars while the pack is still locked.
/// </summary>
public class UI_LevelPack : MonoBehaviour {

    public LevelPack levelPack;
    public string sceneName;

    private void Start () {
        GetComponent<Animator>().SetBool("isUnlocked", levelPack.IsUnlocked);
    }

    /// <summary>
    /// Makes this the pack the level list shows, then loads the level list scene.
    /// </summary>
    public void Open () {
        FindObjectOfType<Levels>().OpenedLevelPack = levelPack;

        UI_Transition transition = FindObjectOfType<UI_Transition>();
        if (transition == null) {
            SceneLoading.Load(sceneName);
        } else {
            transition.FadeToLevel(sceneName);
        }
    }

    public void NotEnoughStars () {
        GetComponent<Animator>().SetTrigger("NotEnoughStars");
    }
}
