using UnityEngine;

/// <summary>
/// Sits on the next-level button. RequestNextLevel (wired to the button's smash-complete event)
/// raises NextLevelRequested, which the success state waits for.
/// </summary>
public class UI_NextLevel : MonoBehaviour {

    public bool NextLevelRequested { get; private set; }

    public void RequestNextLevel () {
        NextLevelRequested = true;
    }
}
