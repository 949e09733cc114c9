/*
 * Chooses which level-cleared animation the attached Animator plays when this object is enabled,
 * based on the in-game level's Stars and any active UI_RewardOffer. A pending reward offer comes
 * first. Next is an offer to earn the missing stars, which is also logged to analytics. Otherwise
 * the full-stars sequence plays. OnAwardFullStars and OnOfferClaimed later report outcomes and
 * fire follow-up triggers on the same Animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_OnLevelCleared : MonoBehaviour {

    private Stars stars;

    void OnEnable() {

        var anim = GetComponent<Animator>();
        if (anim == null) {
            return;
        }

        var levels = Object.FindObjectOfType<Levels>();
        if (levels == null || levels.InGameLevel == null) {
            anim.SetTrigger("OnLevelCleared");
            return;
        }

        stars = levels.InGameLevel.GetComponent<Stars>();
        if (stars == null) {
            anim.SetTrigger("OnLevelCleared");
            return;
        }

        // Every UI_Shot found is destroyed before a result trigger is chosen.
        var shots = Object.FindObjectsOfType<UI_Shot>();
        if (shots != null) {
            foreach (var shot in shots) {
                Destroy(shot.gameObject);
            }
        }


        // FindObjectOfType skips inactive objects, and UI_RewardOffer deactivates itself when it
        // has no offer, so offer is null in that case; NoReward covers an offer object that is
        // still active.
        var offer = Object.FindObjectOfType<UI_RewardOffer>();
        if (offer != null && !offer.NoReward) {
            anim.SetTrigger("OnLevelCleared_OfferStoreReward");
            // Free offers are granted here at once, while video offers are granted by
            // UI_RewardOffer.RewardOffer_VideoWatched instead.
            if(!offer.VideoRequired) {
                offer.ClaimFreeReward();
            }
        } else if (stars.HighestAwarded != Stars.maxStars) {

            anim.SetTrigger("OnLevelCleared_OfferFullStars");


            // Analytics receives -1 when the level has no Hearts component.
            var remainingHearts = -1;
            var hearts = levels.InGameLevel.GetComponent<Hearts>();
            if(hearts != null) {
                remainingHearts = hearts.Remaining;
            }
            var analytics = Object.FindObjectOfType<AnalyticsWrapper>();
            if (analytics != null) {
                analytics.OnFullStarsOffer(levels.InGameLevel.name, stars.AchievedThisGame, remainingHearts);
            }

        } else {
            anim.SetTrigger("OnLevelCleared_FullStars");
        }
    }

    public void OnAwardFullStars(bool success) {
        var anim = GetComponent<Animator>();
        if (anim == null) {
            return;
        }
        if (success) {
            anim.SetTrigger("OnLevelCleared_OfferFullStarsSuccess");
        } else {
            anim.SetTrigger("OnLevelCleared_OfferFullStarsFailed");
        }
    }

    public void OnOfferClaimed(bool success, bool fullStars){
        var anim = GetComponent<Animator>();
        if (anim == null) {
            return;
        }
        // A failed claim sets no trigger at all.
        if (success && fullStars) {
            anim.SetTrigger("OnLevelCleared_OfferStoreRewardFullStars");
        }
        if (success && !fullStars) {
            anim.SetTrigger("OnLevelCleared_OfferStoreRewardOfferFullStars");
        }
    }
}
