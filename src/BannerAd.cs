/*
 * Banner ad component that waits until a SplitTestHandler and an IronSourceHandler exist and the
 * split test is resolved. It then asks the handler to load its banner once and keeps the handler's
 * visibility in step with the public show flag.
 */
using UnityEngine;

public class BannerAd : Ad
{
    public bool show = true;
    public IronSourceBannerPosition position = IronSourceBannerPosition.TOP;

    private bool wasShowing = false;
    private SplitTestHandler splitTestHandler;
    private IronSourceHandler ironSourceHandler;
    private bool triggeredLoad;

    protected override string GetAdType()
    {
        return "banner";
    }

    void OnEnable()
    {
        // An empty key disables the component, so Update never runs and no banner is loaded.
        if (placementKey.Length == 0)
        {
            Debug.LogError("Placement key is empty!");
            enabled = false;
            return;
        }
    }
        
    void Update()
    {
        if (splitTestHandler == null)
        {
            splitTestHandler = FindObjectOfType<SplitTestHandler>();
            if (splitTestHandler == null)
            {
                return;
            }
        }

        if (ironSourceHandler == null)
        {
            ironSourceHandler = FindObjectOfType<IronSourceHandler>();
            if (ironSourceHandler == null)
            {
                return;
            }
        }
            
        if (!splitTestHandler.IsResolved)
        {
            return;
        }

        // Visibility is pushed only when show differs from the last pushed value, so toggling show
        // later costs one call per change.
        if (wasShowing != show)
        {
            ironSourceHandler.SetBannerAdVisibility(this, show);
            wasShowing = show;
        }

        if (triggeredLoad)
        {
            return;
        }

        // Runs only once per component; visibility is set right after loading so the new banner
        // matches show.
        ironSourceHandler.LoadBannerAd(this);
        triggeredLoad = true;

        ironSourceHandler.SetBannerAdVisibility(this, show);
        wasShowing = show;
    }
}
