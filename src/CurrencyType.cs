/// <summary>
/// The two currencies: coins and diamonds, in that order.
/// </summary>
public enum CurrencyType
{
    Coin,
    Diamond
}
