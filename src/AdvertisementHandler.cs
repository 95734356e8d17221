/// <summary>
/// Shows and hides the one banner through AdManager.
/// </summary>
public static class AdvertisementHandler
{
    public static void ShowAds()
    {
        AdManager.ShowAd(AdManager.AdSize.Win81_728x90, AdManager.HorizontalAdPlacement.Center, AdManager.VerticalAdPlacement.Bottom, 0, 0, 0, 0);
    }

    public static void HideAds()
    {
        AdManager.HideAd();
    }
}
