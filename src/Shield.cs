/// <summary>
/// Describes shield equipment: block percentage, block chance and reflect factor with their
/// defaults, plus static maxima for each. IsEquiped is true only when GameManager's saved shield
/// type and level both match this shield's.
/// </summary>
public class Shield : Equipment
{
    //Static
    public static float MaxBlockPercentage = 1.0f;
    public static float MaxBlockChance = 1.0f;
    public static float MaxReflectFactor = 2.0f;

    //Properties
    public bool IsEquiped
    {
        get { return (GameManager.shieldType == this.type && GameManager.shieldLevel == this.level); }
    }

    //Fields
    public float blockPercentage = 0.5f;
    public float blockChance = 0.5f;
    public float reflectFactor = 1.0f;
}
