using UnityEngine;

/// <summary>
/// Plain ad display: the ad network is not here, so what would be shown is logged.
/// </summary>
public static class AdDisplay
{
    public static void Subscribe()
    {
        AdManager.OnAdShow = (size, horizontal, vertical, left, top, right, bottom) => Engine.Log("ad shown " + size + " " + horizontal + " " + vertical);
        AdManager.OnAdHide = () => Engine.Log("ad hidden");
    }
}
