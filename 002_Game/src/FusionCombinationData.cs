/*
 * Holds one fusion recipe row: the target hero, its cost, rewards and material list, and display
 * and enabled flags. Each CRM method passes the profile, HeroId and the stored value to a
 * GameCrmComponent static helper and returns whatever that helper gives back.
 */
using System.Collections.Generic;

// ReSharper disable InconsistentNaming

namespace Game
{
    public class FusionCombinationData
    {
        public string FusionId { get; set; }
        public string HeroId { get; set; }
        public string CurrencyId { get; set; }
        public int CostAmount { get; set; }
        public List<HeroReward> HeroRewards { get; set; }
        public List<FusionMaterialData> Materials { get; set; }
        public bool ShowCombinations { get; set; }
        public bool Enabled { get; set; }

        public bool ShowCombinationsCRM(PlayerProfileComponent playerProfileComponent)
        {
            return GameCrmComponent.IsFusionRecipesShowCombinations(playerProfileComponent, HeroId, ShowCombinations);
        }

        public bool EnabledCRM(PlayerProfileComponent playerProfileComponent)
        {
            return GameCrmComponent.IsFusionRecipesEnabled(playerProfileComponent, HeroId, Enabled);
        }

        public string CurrencyIdCRM(PlayerProfileComponent playerProfileComponent)
        {
            return GameCrmComponent.FusionRecipesCurrencyId(playerProfileComponent, HeroId, CurrencyId);
        }

        public int CostAmountCRM(PlayerProfileComponent playerProfileComponent)
        {
            return GameCrmComponent.FusionRecipesCostAmount(playerProfileComponent, HeroId, CostAmount);
        }
    }
}
