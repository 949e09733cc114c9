using UnityEngine;

/// <summary>
/// Loads Scene upon being Triggered - Used when a scene needs to be reset for a specific reason
/// </summary>
public class UI_LoadScene : MonoBehaviour {

    public string sceneName;
    
    private bool loading = false;
    private UI_Transition currentTransition;
    
    public void Load () {
        
        // The flag is never cleared, so this object loads only once even when pressed again.
        if (loading) return;
        loading = true;

        currentTransition = FindObjectOfType<UI_Transition>();

        if (currentTransition == null) {
            SceneLoading.Load(sceneName);
        } else {
            currentTransition.FadeToLevel(sceneName);
        }
    }
}
