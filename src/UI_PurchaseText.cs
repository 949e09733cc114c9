/*
 * Holds editor-assigned references to a purchase label's text, icon, backing image and alternative
 * backing sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PurchaseText : MonoBehaviour {

    #region Editor fields
    [SerializeField] public UI_Text purchaseText;
    [SerializeField] public Image iconImage;
    [SerializeField] public Image backingImage;
    [SerializeField] public Sprite alternativeBacking;
    #endregion
}
