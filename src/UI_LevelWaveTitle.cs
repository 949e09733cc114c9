using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Just a little text change for the title screen to make it an something unique to your game
/// </summary>
public class UI_LevelWaveTitle : MonoBehaviour {

    public string levelName;
    public string waveName;
    private Text text;

    private void Start () {
        text = GetComponent<Text>();
    }

    private void Update () {
        
        if (text == null) {
            return;
        }

        // Rewritten every frame so changes to levelName or waveName show at once.
        text.text = levelName + "\n" + waveName;
    }

}
