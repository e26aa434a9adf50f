/*
 * Upgrades an outfit to a new element when the call is not forwarded remotely. It checks the
 * target against the current element and the player's currency and resources, charges the costs,
 * and takes the hero pieces that the current element requires. It then switches the element,
 * refreshes hero outfits, raises a usage event and posts the transaction. The response SubStatus
 * names the check that stopped the upgrade, or reports Upgraded.
 */
using Ixtarex.UI;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Ixtarex.OnlinePlatform;
using Ixtarex.Engine;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent
    {
        public async Task<UpgradeOutfitResponse> UpgradeOutfitRequest(CancellationToken ct, string outfitID, Element element)
        {
            var request = this.RemoteRequest("UpgradeOutfitRequest", __FILE__, __METHOD__, __LINE__);
            if (request.ShouldInvoke)
            {
                return (UpgradeOutfitResponse) await request.InvokeAsync(ct, outfitID, element);
            }

            var response = new UpgradeOutfitResponse();

            var outfitDef = Outfits.Find(x => x.OutfitID == outfitID);
            // Every cost entry for the target element is charged. A soft entry is charged as
            // currency below, and only there.
            var costDefs = outfitDef.OutfitItems.FindAll((x) => x.Element == element);
            var soft = costDefs.Find((x) => x.CostType == Game.CostItem.Type.Soft);

            // The first failing check in this order sets the status: same element, soft currency,
            // then every cost entry, the soft one included, through HasEnoughCost.
            if (outfitDef.Element == element)
            {
                response.SubStatus = UpgradeOutfitStatus.UpgradedToMaxLevel;
            }
            else if (soft != null && !HasEnoughCurrency(Currency.Type.Soft.ToString(), soft.Amount))
            {
                response.SubStatus = UpgradeOutfitStatus.NotEnoughCurrency;
            }
            else if (costDefs.Any((c) => !HasEnoughCost(c.CostType, c.Amount)))
            {
                response.SubStatus = UpgradeOutfitStatus.NotEnoughResource;
            }
            else
            {
                if (soft != null)
                {
                    RemoveCurrency(Currency.Type.Soft.ToString(), soft.Amount, Game.Tracking.SpendSource.OUTFIT_UPGRADE);
                    costDefs.Remove(soft);
                }
                costDefs.ForEach((c) => EditCost(c.CostType, -c.Amount, Game.Tracking.SpendSource.OUTFIT_UPGRADE));

                // This reads outfitDef.Element before SetElement below, so hero pieces are taken
                // for the current element, not the target.
                var costReqDefs = outfitDef.OutfitItems.FindAll((x) => x.Element == outfitDef.Element && x.CostType == Game.CostItem.Type.HeroPiece);
                if (costReqDefs != null)
                {
                    var heroPieces = GetCost(Game.CostItem.Type.HeroPiece);
                    foreach (var costDef in costReqDefs)
                    {
                        if (costDef.Unit == Game.CostItem.Unit.Percent)
                        {
                            Game.Numeric.Data numericData = Game.Owner.This.NumericCategoryManager.GetNumericData("AwakenMaterial");
                            int baseAmount = numericData.GetInt(string.Format("Yellow_EpicHeroAmount"));
                            // Percent costs scale the Yellow_EpicHeroAmount value and truncate: a
                            // base of 40 at 50 gives 40 * 50 * 0.01 = 20 pieces removed.
                            EditCost(Game.CostItem.Type.HeroPiece, -(int)(baseAmount * costDef.Amount * 0.01f), Game.Tracking.SpendSource.HERO_AWAKEN);
                        }
                        else if (costDef.Unit == Game.CostItem.Unit.Absolute)
                        {
                            EditCost(Game.CostItem.Type.HeroPiece, -costDef.Amount, Game.Tracking.SpendSource.HERO_AWAKEN);
                        }
                        // Checked after each deduction; once hero pieces reach zero, the outfit's
                        // entry in UnlockedShopItems is set to 2.
                        if (GetCost(Game.CostItem.Type.HeroPiece) == 0)
                        {
                            GameDataController gameDataController = World.GetComponent<GameDataController>();
                            gameDataController.UnlockedShopItems[outfitDef.Item.Key()] = 2;
                        }
                    }
                }

                outfitDef.SetElement(element);
                outfitDef.AddToUnlocked();

                // Runs after SetElement so that heroes pick up the outfit's new element.
                UpdateHeroesOutfits();

                // The Soul amount comes from the entries of any element, and with no Soul entry
                // the event receives 1.
                var soulCount = outfitDef.OutfitItems.Find(x => x.CostType == Game.CostItem.Type.Soul)?.Amount ?? 0;

                var eventArgs = new OutfitUsageEventArgs(soulCount + 1, (int) element, (string) FedId);
                OutfitChangeToElementEvent?.Invoke(this, eventArgs);

                response.SubStatus = UpgradeOutfitStatus.Upgraded;
                await PostTransaction(ct, false);
            }

            return response;
        }
    }
}
