/// <summary>
/// Three particle quality levels; Low is the zero value and default.
/// </summary>
public enum ParticleQuality
{
    Low,
    Medium,
    High
}
