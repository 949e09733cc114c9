/*
 * Forwards a quit press to the scene's Game, and does nothing when there is none.
 */
using UnityEngine;

public class UI_GameQuit : MonoBehaviour {


    public void OnQuit () {
        
        Game game = FindObjectOfType<Game>();

        if (game == null) {
            return;
        }

        game.OnQuit();
    }

}
