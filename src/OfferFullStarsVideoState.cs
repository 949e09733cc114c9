/*
 * Offers a rewarded video that awards the full stars. OnEnter shows the UI_FullStarsOffer, reports
 * the offer to analytics and hooks the Game back and watch-video events. A successful video start
 * swaps those handlers for the video-watched one. A completed video then calls OnAwardedByVideo on
 * the Stars stored in OnEnter. Every route, including any missing prerequisite, ends in Leave,
 * which hides the offer and triggers OfferFullStarsVideo_done.
 */
using UnityEngine;
using UnityEngine.UI;


public class OfferFullStarsVideoState : BaseGameState
{
    /// <summary>
    /// Set in OnEnter and read when the video finishes.
    /// </summary>
    private Stars stars;

    private void OnDestroy()
    {
        Game game = FindObjectOfType<Game>();
        if(game != null)
        {
            game.OnGameBackEvent -= Game_OnGameBackEvent;
            game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
            game.OnVideoWatchedEvent -= Game_OnVideoWatchedEvent;
        }
    }

    private void Game_OnVideoWatchedEvent(bool success)
    {
        if(success && stars != null)
        {
            stars.OnAwardedByVideo();
        }
        
        Leave();
    }

    /// <summary>
    /// A failed start ends the offer at once. After a successful start, going back no longer ends
    /// the state and only the video result can.
    /// </summary>
    private void Game_OnWatchVideoEvent(bool success)
    {
        if(!success)
        {
            Leave();
            return;
        }

        Game game = FindObjectOfType<Game>();
        if(game == null)
        {
            Leave();
            return;
        }

        game.OnGameBackEvent -= Game_OnGameBackEvent;
        game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;

        game.OnVideoWatchedEvent += Game_OnVideoWatchedEvent;
    }

    protected override void OnEnter()
    {
        //Play the offer
        IronSourceHandler iron = FindObjectOfType<IronSourceHandler>();
        // Each early Leave here happens before any handler is hooked, so nothing needs unhooking.
        if(iron == null)
        {
            Leave();
            return;
        }

        Levels levels = FindObjectOfType<Levels>();
        if(levels == null || levels.InGameLevel == null)
        {
            Leave();
            return;
        }

        stars = levels.InGameLevel.GetComponent<Stars>();
        if(stars == null)
        {
            Leave();
            return;
        }

        // Analytics receives -1 lives when the level has no Hearts.
        int livesV = -1;
        Hearts lives = levels.InGameLevel.GetComponent<Hearts>();
        if(lives != null)
        {
            livesV = lives.Remaining;
        }
        
        UI_FullStarsOffer fullStar = FindObjectOfType<UI_FullStarsOffer>();
        if(fullStar == null)
        {
            Leave();
            return;
        }

        fullStar.Show();

        AnalyticsWrapper analytics = FindObjectOfType<AnalyticsWrapper>();
        if(analytics != null)
        {
            analytics.OnFullStarsOffer(levels.InGameLevel.name, stars.AchievedThisGame, livesV);
        }

        Game game = FindObjectOfType<Game>();
        if(game != null)
        {
            game.OnGameBackEvent += Game_OnGameBackEvent;
            game.OnWatchVideoEvent += Game_OnWatchVideoEvent;
        }
    }

    private void Game_OnGameBackEvent()
    {
        Leave();
    }

    private void Leave()
    {
        UI_FullStarsOffer offer = FindObjectOfType<UI_FullStarsOffer>();
        if(offer != null)
        {
            offer.Hide();
        }
        Trigger("OfferFullStarsVideo_done");
    }

    protected override void OnExit()
    {
        // Leaving unhooks the handlers, as destroying does.
        OnDestroy();
    }
}
