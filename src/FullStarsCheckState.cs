/*
 * Picks the branch after a level ends. It triggers FullStarsCheck_fullStars when the level's
 * highest awarded stars differ from Stars.maxStars, and FullStarsCheck_normal when they equal it
 * or when Levels, the in-game level or its Stars component is missing.
 */
using UnityEngine;

public class FullStarsCheckState : BaseGameState
{
    protected override void OnEnter()
    {
        Levels levels = FindObjectOfType<Levels>();
        if(levels == null || levels.InGameLevel == null)
        {
            Leave();
            return;
        }

        Stars stars = levels.InGameLevel.GetComponent<Stars>();
        if(stars == null)
        {
            Leave();
            return;
        }
        if(stars.HighestAwarded == Stars.maxStars)  //Normal
        {
            Leave();
            return;
        }
        Trigger("FullStarsCheck_fullStars");
    }

    private void Leave()
    {
        Trigger("FullStarsCheck_normal");
    }
}
