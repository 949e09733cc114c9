/// <summary>
/// The no-ads item: once owned, the scene's banner ads are hidden.
/// </summary>
public class NoAds : Item
{
    private void Start()
    {
        if (IsOwned())
        {
            HideBanners();
        }
    }

    public override void OnGet()
    {
        base.OnGet();
        HideBanners();
    }

    private void HideBanners()
    {
        foreach (BannerAd banner in FindObjectsOfType<BannerAd>())
        {
            banner.show = false;
        }
    }
}
