using UnityEngine;

public class PlatformManager
{
    public delegate void RateEventHandler();
    public static RateEventHandler OnRate = null;
    public delegate void ConfigureShareEventHandler(string levelName, int stars, int coins, int level, bool show);
    public static ConfigureShareEventHandler OnConfigureShare = null;

    // Chooses current Android store
    private static readonly AndroidStore currentAndroidStore = AndroidStore.GooglePlay;

    /// <summary>
    /// The store is fixed at build time by currentAndroidStore, and every Is check and the store
    /// link depend on that one value.
    /// </summary>
    private enum AndroidStore { GooglePlay, AmazonAppstore, SamsungAppStore }

    public static void LinkToStorePage()
    {
        // All three checks are false off Android, so in the editor or on other platforms no URL is
        // opened.
        if (IsGooglePlay())
        {
            Application.OpenURL("market://details?id=com.solralia.medievalapocalypse");
        }
        else if (IsAmazonAppStore())
        {
            Application.OpenURL("amzn://apps/android?p=com.solralia.medievalapocalypse");
        }
        else if (IsSamsungAppStore())
        {
            // No store page is opened for the Samsung store.
        }
    }

    // IsAndroidStore checks can only be only platform and store combined. Checking either one of the variables
    // may result inaccurate execution order since Application.platform can be RuntimePlatform.Android when
    // exporting to Amazon or Samsung platforms.
    public static bool IsAmazonAppStore()
    {
        return Application.platform == RuntimePlatform.Android && currentAndroidStore == AndroidStore.AmazonAppstore;
    }

    public static bool IsGooglePlay()
    {
        return Application.platform == RuntimePlatform.Android && currentAndroidStore == AndroidStore.GooglePlay;
    }

    public static bool IsSamsungAppStore()
    {
        return Application.platform == RuntimePlatform.Android && currentAndroidStore == AndroidStore.SamsungAppStore;
    }

    public static void ConfigureShare(string levelName, int stars, int coins, int level, bool show)
    {
        // This method does nothing.
    }
}
