/// <summary>
/// Three payment options; CoinsOnly is the zero value, so the default.
/// </summary>
public enum PurchaseOption
{
    CoinsOnly,
    DiamondsOnly,
    Mixed
}
