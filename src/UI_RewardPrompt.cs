/*
 * Shows the unlock text for a free offer type. When enabled, it records the offer's level name and
 * sets the Animator's RewardPrompt_OfferEarned bool.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UI_RewardPrompt : MonoBehaviour {
    public TextMeshProUGUI promptText;
    public string levelName;

    private Animator animator;
    private Dictionary<string, string> prompts = new Dictionary<string, string>() {
    {"Free_BlockSkin", "BLOCK SKIN UNLOCKED!"},
    {"Free_Background", "BACKGROUND UNLOCKED!"},
    {"Free_ButtonEffects", "BUTTON EFFECTS UNLOCKED!"},
    {"Free_SoundEffects", "SOUND EFFECTS UNLOCKED!"}
    };

    private void OnEnable() {
        var levelRef = FindObjectOfType<UI_RewardOffer>();
        if (levelRef != null) {
            levelName = levelRef.CurrentLevel.name;
        }
        animator = GetComponent<Animator>();
        if(animator != null) {
            animator.SetBool("RewardPrompt_OfferEarned", true);
        }
    }

    public void UpdateText(string text) {
        // UI_RewardOffer passes its offerType here; a type that is not one of the four keys throws
        // KeyNotFoundException.
        promptText.text = prompts[text];
    }
}
