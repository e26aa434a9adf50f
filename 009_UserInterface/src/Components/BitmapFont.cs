/*
 * Bitmap fonts for combat numbers: normal, critical, heal and combo.
 */
namespace UserInterface.Components
{
    public enum BitmapFont : int
    {
        CombatNormal = 0,
        CombatCrit = 1,
        CombatHeal = 2,
        ComboNormal = 3
    }
}
