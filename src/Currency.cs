/*
 * Holds a currency amount, picks its sprite, formats values and converts between coins and
 * diamonds at GameConfig.CurrencyExchangeRate.
 */
using System.Globalization;
using UnityEngine;

public class Currency
{
    public CurrencyType type;
    public int value;

    private string coinTextureName = "Coin01";
    private string diamondTextureName = "Diamond";

    public bool IsPremium()
    {
        return type == CurrencyType.Diamond;
    }

    public string GetSpriteName()
    {
        return IsPremium() ? diamondTextureName : coinTextureName;
    }

    public static string FormatValue(int value)
    {
        // C0 in the invariant culture prints the generic currency sign with group separators and
        // no decimals.
        return value.ToString("C0", CultureInfo.InvariantCulture);
    }

    public static int ConvertCoinsToDiamonds(int coins)
    {
        // Rounds up, so a partial diamond counts as a whole one. With a rate of 100, 150 coins
        // give 2 diamonds.
        return Mathf.CeilToInt((float)coins / (float)GameConfig.CurrencyExchangeRate);
    }

    public static int ConvertDiamondsToCoins(int diamonds)
    {
        return diamonds * GameConfig.CurrencyExchangeRate;
    }
}
