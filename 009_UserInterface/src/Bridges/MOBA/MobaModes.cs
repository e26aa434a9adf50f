/*
 * Declares four mode values, numbered 0 to 3 in declaration order.
 */
namespace UserInterface.Bridges.MOBA
{
    public enum MobaModes
    {
        Duel,
        DeathMatch,
        Practice,
        Rivals
    }
}
