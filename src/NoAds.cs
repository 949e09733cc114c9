/// <summary>
/// The no-ads item: while owned, the banner ads are hidden, also those of scenes loaded later.
/// </summary>
public class NoAds : Item
{
    private void Update()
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
