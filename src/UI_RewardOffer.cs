/*
 * Finds the reward offered for the in-game level in OffersList and shows either a free button or a
 * video button with the item's icon and price. OfferCheck takes the first sorted entry for the
 * level. An owned entry or no entry sets noReward and deactivates this object. UI_OnLevelCleared
 * reads NoReward and VideoRequired to pick its animation and grants free rewards through
 * ClaimFreeReward. Video rewards are granted in RewardOffer_VideoWatched instead.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_RewardOffer : MonoBehaviour {

    #region Editor fields
    [Header("Buttons")]
    public Button rewardedButton;
    public Button freeOffer;

    [Header("Info")]
    public Image freeIcon;
    public Image rewardedIcon;

    [Header("Prompt")]
    public UI_RewardPrompt prompt;

    public bool NoReward {
        get {
            return noReward;
        }
    }

    public bool VideoRequired {
        get {
            return videoRequired;
        }
    }

    public bool RewardedAdWatched {
        get {
            return rewardedAdWatched;
        }
        set {
            rewardedAdWatched = value;
        }
    }


    public string adPlacementKey;
    #endregion

    public Level CurrentLevel {
        get {
            return currentLevel;
        }
    }

    public Skin OfferedSkin {
        get {
            return offeredSkin;
        }
    }

    #region State
    private TextMeshProUGUI coinValue;
    private Image icon;
    private string offerType;

    /// <summary>
    /// Only OfferCheck and SkinOwnedCheck change noReward, and only OfferCheck sets it back to
    /// false.
    /// </summary>
    private bool noReward = false;
    private bool videoRequired = false;
    private bool rewardedAdWatched = false;

    private Level currentLevel;
    private Skin offeredSkin;
    private OffersList offersList;
    private Purchaseable item;
    private TapButtonSkin buttonSkin;
    private SoundSkin sfxSkin;
    private OfferReward offerReward;
    #endregion

    #region Public
    private void Start() {
        offersList = FindObjectOfType<OffersList>();
        if (rewardedButton != null) {
            coinValue = rewardedButton.GetComponentInChildren<TextMeshProUGUI>();
        }
        OnLevelStart();
    }

    public void OnLevelStart() {
        // currentLevel is fetched once and then kept, so later calls reuse the first level found.
        if (currentLevel == null) {
            var levels = GameObject.FindObjectOfType<Levels>();
            if (levels == null || levels.InGameLevel == null) {
                return;
            }
            currentLevel = levels.InGameLevel;
        }
        OfferCheck();
    }

    private void OfferCheck() {
        offersList = FindObjectOfType<OffersList>();
        // Without an OffersList nothing changes, and noReward keeps its last value.
        if (offersList != null) {
            offersList.GetOffers();
            offersList.offers.Sort();
            foreach (var level in offersList.offers) {
                if (currentLevel.name == level.level) {
                    // An owned match leaves the loop and falls through to the no-reward branch.
                    if (level.owned) {
                        break;
                    }
                    item = level.item;
                    offerType = level.offerType;
                    if (level.freeOffer) {
                        videoRequired = false;
                        noReward = false;
                    } else {
                        videoRequired = true;
                        noReward = false;
                    }
                    EnableButton();
                    return;
                }
            }
            noReward = true;
            gameObject.SetActive(false);
        }

    }

    private void SetOfferedSkin(Purchaseable item) {
        // Each item overwrites offeredSkin, so the last entry in item.items decides it.
        foreach (var value in item.items) {
            offeredSkin = (Skin)(object)value;
        }

        SkinOwnedCheck();
    }

    public void SkinOwnedCheck() {
        if (offeredSkin == null) {
            noReward = true;
        } else if (offeredSkin.isOwned) {
            noReward = true;
        }
    }

    private void IconSetup() {
        foreach (var value in item.items) {
            buttonSkin = value.GetComponent<TapButtonSkin>();
            if (buttonSkin != null) {
                // Button-skin items hide the icon and show the fireworks demo. With several items,
                // later ones can overwrite the sprite but do not re-show an icon that was hidden.
                icon.gameObject.SetActive(false);
                tapFXDemo_Fireworks.SetActive(true);
            } else {
                icon.sprite = value.GetComponent<Info>().icon;
            }
        }
    }

    // free reward
    public void UpdatePrompt(string type) {
        if (prompt != null) {
            prompt.UpdateText(type);
        }
    }

    public void EnableButton() {
        // icon has to be assigned before IconSetup, which writes to it.
        if (videoRequired) {
            icon = rewardedIcon;
            IconSetup();
            if (coinValue != null) {
                // The video button's text shows the cost from the item's Currency_PurchaseOption.
                coinValue.text = item.GetComponent<Currency_PurchaseOption>().cost.ToString();
            }
            if (rewardedButton != null) {
                rewardedButton.gameObject.SetActive(true);
            }
        } else {
            icon = freeIcon;
            IconSetup();
            UpdatePrompt(offerType);
            if (freeOffer != null) {
                freeOffer.gameObject.SetActive(true);
            }
        }
    }

    public void ClaimFreeReward() {
        if (item != null) {
            item.OnGet();
        }
    }

    public void EquipFreeReward() {
        // IsOwned(false) gates the equip, so an item not yet granted is not used.
        if ((item != null) && (item.IsOwned(false))) {
            item.Use(false);
        }
    }

    public void TappedFreeReward() {
        var game = GameObject.FindObjectOfType<Game>();
        if(game == null) {
            return;
        }
        EquipFreeReward();
        game.OnClaimOffer();
    }

    public void ClaimVideoReward() {
        var game = GameObject.FindObjectOfType<Game>();
        if (game == null) {
            return;
        }

        // The flag is set before the ad is requested, whatever the ad's outcome turns out to be.
        rewardedAdWatched = true;

        game.OnWatchVideo(adPlacementKey);
    }

    public void RewardOffer_VideoWatched() {
        // Grants and equips the item in one step; item must already have been set by OfferCheck.
        item.OnGet();
        item.Use(false);
    }
    #endregion

    #region FX
    public GameObject tapFXDemo_Fireworks;
    #endregion

}
