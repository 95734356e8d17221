/*
 * An empty enum of consumable types in Assets.Scripts.Game.
 */
namespace Assets.Scripts.Game
{
    public enum ConsumableType
    {
    }
}
