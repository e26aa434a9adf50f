/*
 * Holds an amount of one currency for one star rating.
 */
namespace Game
{
    public class GearRemovalPrice
    {
        public int Star { get; set; }
        public string CurrencyId { get; set; }
        public int Amount { get; set; }
    }
}
