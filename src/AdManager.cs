/// <summary>
/// Forwards ad requests to whichever handlers have been assigned to the two static delegate fields,
/// so game code can show or hide an ad without knowing how ads are drawn. ShowAd passes its size,
/// placement and four margins unchanged to OnAdShow, and HideAd calls OnAdHide. If no handler is
/// assigned, either call does nothing. Each AdSize name pairs a platform prefix with a width x
/// height.
/// </summary>
public static class AdManager
{
    //Callback for ad events
    public delegate void AdShowEventHandler(AdSize adSize, HorizontalAdPlacement horizontalAdPlacement, VerticalAdPlacement verticalAdPlacement, double marginLeft, double marginTop, double marginRight, double marginBottom);
    public delegate void AdHideEventHandler();
    public static AdShowEventHandler OnAdShow = null;
    public static AdHideEventHandler OnAdHide;

    public enum AdSize
    {
        Win81_160x600,
        Win81_250x250,
        Win81_300x250,
        Win81_728x90,

        WP8_480x80,

    }

    public enum HorizontalAdPlacement
    {
        Left,
        Center,
        Right
    };

    public enum VerticalAdPlacement
    {
        Top,
        Center,
        Bottom
    };

    public static void ShowAd(AdSize adSize, HorizontalAdPlacement horizontalAdPlacement, VerticalAdPlacement verticalAdPlacement, double marginLeft, double marginTop, double marginRight, double marginBottom)
    {
        if (OnAdShow != null)
        {
            OnAdShow(adSize, horizontalAdPlacement, verticalAdPlacement, marginLeft, marginTop, marginRight, marginBottom);
        }
    }

    public static void HideAd()
    {
        if (OnAdHide != null)
        {
            OnAdHide();
        }
    }

}
