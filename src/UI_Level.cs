/*
 * Drives one entry in a level list: Attach binds a Level, and Refresh fills in its name, number,
 * star widget, first-time badge, offer icon and locked state. OnPlay and OnUnlock only fire
 * animator triggers, while Play asks Levels to start the level and Unlock unlocks it. The Animator
 * is cached in Attach, so Attach must run before Refresh or any of the animation methods.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Level : MonoBehaviour {

    public Level level;
    public UI_Stars uiStars;
    public bool isCurrent;
    public Text levelNameText;
    public TextMeshProUGUI levelNumberText;
    public Button playButton;
    public Image firstTimeBadge;
    public Image offerIcon;
    public GameObject buttonEffectIcon;

    private OffersList offersList;
    private Animator animator;

    /// <summary>
    /// A null level is ignored, which leaves the entry unbound and its animator uncached.
    /// </summary>
    public void Attach (Level _level) {

        if (_level == null) {
            return;
        }

        animator = GetComponent<Animator>();
        level = _level;
        Refresh();
    }

    private void Refresh () {
        
        if (level == null) {
            return;
        }
        
        if (levelNameText != null) {
            levelNameText.text = level.name;
        }

        if (levelNumberText != null) {
            levelNumberText.text = level.number.ToString();
        }

        if (uiStars != null) {
            // The widget is disabled before level and inGame change and re-enabled afterwards, so
            // Unity runs its OnEnable again with the new values.
            uiStars.enabled = false;
            uiStars.level = level;
            uiStars.inGame = false;
            uiStars.enabled = true;
        }

        if (firstTimeBadge != null) {
            FirstTime firstTime = level.GetFirstTime();

            // The badge is hidden only when a FirstTime exists and reports no badge; with no
            // FirstTime, the badge keeps its scene state.
            if (firstTime != null && !firstTime.firstTimeBadge) {
                firstTimeBadge.gameObject.SetActive(false);
            }
        }

        if (offerIcon != null) {
            SetOfferIcon();
        }

        animator.SetBool("isUnlocked", level.IsUnlocked);
    }

    private void SetOfferIcon () {
        
        offersList = FindObjectOfType<OffersList>();
        
        if (offersList != null) {
        
            // Offers are fetched and sorted before the scan, then matched to this entry by level
            // name.
            offersList.GetOffers();
            offersList.offers.Sort();
        
            foreach (Offers offers in offersList.offers) {
        
                if (level.name == offers.level) {

                    // The icon's parent is shown only for an unowned free offer, but the item loop
                    // below still runs for owned or paid offers.
                    if (!offers.owned && offers.freeOffer) {
                        offerIcon.transform.parent.gameObject.SetActive (true);
                    }

                    // Items are handled in order. A tap-button skin hides the sprite icon and
                    // shows the effect object; any other item sets the sprite from its Info, so
                    // the last non-skin item's icon is the one shown.
                    foreach (Item item in offers.item.items) {

                        TapButtonSkin tapButtonSkin = item.GetComponent<TapButtonSkin>();

                        if (tapButtonSkin != null) {
                            offerIcon.gameObject.SetActive(false);
                            buttonEffectIcon.SetActive(true);
                        } else {
                            offerIcon.sprite = item.GetComponent<Info>().icon;
                        }
                    }
                }
            }
        }
    }

    public void OnPlay () {
        animator.SetTrigger("OnPlay");
    }

    public void Play () {

        Levels levels = FindObjectOfType<Levels>();

        if (levels != null) {
            levels.OnStartLevel(level, false);
        }
    }

    public void OnUnlock () {
        animator.SetTrigger("OnUnlock");
    }

    public void Unlock () {
        level.Unlock();
    }

}
