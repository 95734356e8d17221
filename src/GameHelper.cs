/*
 * Provides two UI helpers: one picks a UI scale factor from the screen width using fixed width
 * bands, and the other formats a count of seconds as zero-padded minutes:seconds.
 */
using UnityEngine;

public static class GameHelper
{
    //Calculate the gui scale value for the given screen width
    public static float CalculateUIScaleForScreenWidth(float width)
    {
        // Each band includes its upper bound. For example, 1024 falls in the band above 854 and
        // gets 0.9, and 1920 gets 0.8. Zero, negative widths and widths above 1920 all reach the
        // final else and get 0.7.
        if (width > 0 && width <= 480)
        {
            return 0.5f;
        }
        else if (width > 480 && width <= 800)
        {
            return 0.7f;
        }
        else if (width > 800 && width <= 854)
        {
            return 0.7f;
        }
        else if (width > 854 && width <= 1366)
        {
            return 0.9f;
        }
        else if (width > 1366 && width <= 1920)
        {
            return 0.8f;
        }
        else
        {
            return 0.7f;
        }
    }

    //Convert seconds to minutes:seconds
    public static string FormatTime(int seconds)
    {
        // For example, 125 seconds gives 2 minutes and 5 seconds, formatted "02:05". Minutes are
        // not capped at 59, so 3600 seconds gives "60:00".
        int minutes = seconds / 60;
        int second = seconds % 60;

        return (minutes < 10 ? "0" + minutes : minutes.ToString()) + ":" + (second < 10 ? "0" + second : second.ToString());
    }
}
