/*
 * Wraps one RewardVO, named CurrencyType, which is given at construction and can be replaced later
 * through the property.
 */
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Inventory.Controls
{
    public class CurrencyPreviewParams
    {
        public RewardVO CurrencyType { get; set; }

        public CurrencyPreviewParams(RewardVO currencyType)
        {
            this.CurrencyType = currencyType;
        }
    }
}
