/*
 * Main-menu notice for the first free offer the player does not own. It shows the level needed to
 * reach the offer, plus either the reward's icon or, for a tap-button skin, an effect object.
 * Update keeps calling OfferCheck until an offer is set up. When OffersList exists but holds no
 * such offer, the whole object is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_OffersMainMenu : MonoBehaviour {

    public TextMeshProUGUI levelText;
    public Image icon;
    public GameObject tapButtonEffect;
    public GameObject[] godRays;

    private string reachLevel;

    private bool set = false;
    private OffersList offersList;
    private Purchaseable item;
    private BGSkin bgSkin;
    private BlockSkin blockSkin;
    private TapButtonSkin buttonSkin;
    private SoundSkin sfxSkin;

    private List <GameObject> children = new List <GameObject>();
    
    void Start () {

        foreach (Transform child in transform) {
            children.Add(child.gameObject);
        }
    }

    void Update () {

        if (!set) {
            OfferCheck();
        }
    }
	
    private void OfferCheck () {

        offersList = FindObjectOfType<OffersList>();

        // Without an OffersList, set stays false and the check repeats on the next frame.
        if (offersList != null) {
        
            offersList.GetOffers();
            offersList.offers.Sort();
        
            foreach (Offers offers in offersList.offers) {
        
                // Offers are sorted first, so the first unowned free offer in sorted order is
                // chosen and the search stops there.
                if (!offers.owned && offers.freeOffer) {
                    
                    item = offers.item;
                    // The level text is upper-cased, so "level 5" shows as "LEVEL 5".
                    reachLevel = offers.level.ToUpper();
                    
                    NotificiationSetup();
                    
                    set = true;
                    break;
                }
            }

            // Deactivating also stops Update, so no further checks run until the object is enabled
            // again.
            if (!set) {
                transform.gameObject.SetActive(false);
            }
        }
    }

    private void NotificiationSetup () {
        
        // For each item, a tap-button skin hides the icon and god rays and shows the effect, while
        // any other item sets the icon sprite from its Info. The level text is written inside the
        // loop, so an offer with no items leaves the text unchanged.
        foreach (Item i in item.items) {
            
            buttonSkin = i.GetComponent<TapButtonSkin>();

            if (buttonSkin != null) {

                icon.gameObject.SetActive(false);
                tapButtonEffect.SetActive(true);

                foreach (GameObject g in godRays) {
                    g.SetActive(false);
                }

            } else {
                icon.sprite = i.GetComponent<Info>().icon;
            }

            levelText.text = reachLevel;
        }
    }
}
