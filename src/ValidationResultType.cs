/// <summary>
/// No named values; its variables hold unnamed numbers, zero by default.
/// </summary>
public enum ValidationResultType
{
}
