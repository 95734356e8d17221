/// <summary>
/// Six terrain kinds; Concrete is the zero value, so the default.
/// </summary>
public enum TerrainType
{
    Concrete,
    Grass,
    Gravel,
    Snow,
    Wood,
    Water
}
