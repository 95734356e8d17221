/*
 * Plain data holder for a consumable's type, display text, price, trigger value and sprite name.
 */
namespace Assets.Scripts.Game
{
    public class Consumable
    {
        public ConsumableType type;
        public string name;
        public string description;
        public int price;
        public float trigger;
        public string spriteName;
    }
}
