/*
 * Buys an outfit for one element at one of the outfit data's unlock prices. It checks that the
 * outfit exists, that the price index is valid, that the element does not already have it, and
 * that both currencies are affordable, all before spending anything. It then records the unlock on
 * the profile's outfit list and posts the transaction only on success. Equip and upgrade wrap
 * other methods of the partial class and check the cancellation token only once those finish.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.Tracking;

namespace Game
{
	/// <summary>
	/// Buying an outfit for an element at one of its unlock prices (the outfit tab's unlock), and
	/// the outfit tab's equip and upgrade.
	/// </summary>
	public partial class PlayerProfileComponent
	{
		public async Task<OutfitUnlockUserInterfaceRequestResponse> UnlockOutfitTask(CancellationToken ct, string outfitID, Element element, int costIndex)
		{
			var response = new OutfitUnlockUserInterfaceRequestResponse();
			// Status follows SubStatus through the response's setter, so only Success reports
			// success to the caller.
			response.SubStatus = UnlockOutfit(outfitID, element, costIndex);
			if (response.SubStatus == OutfitUnlockResultStatus.Success)
			{
				// Only a successful unlock needs saving, because every failure returns before any
				// currency is spent.
				await PostTransaction(ct);
			}
			return response;
		}

		OutfitUnlockResultStatus UnlockOutfit(string outfitID, Element element, int costIndex)
		{
			OutfitData outfitData = outfitDataComponent?.GetOutfitData(outfitID);
			// Debug outfits can be unlocked only by developers; to anyone else they look missing.
			if (outfitData == null || (outfitData.Debug && !IsDeveloper))
				return OutfitUnlockResultStatus.InternalError;
			if (costIndex < 0 || costIndex >= outfitData.UnlockCost.Count)
				return OutfitUnlockResultStatus.WrongCostIndex;

			OutfitDef outfitDef = Outfits.FirstOrDefault(x => x.OutfitID == outfitID);
			// Unlocks are per element: an outfit owned in one element can still be bought in
			// another.
			if (outfitDef != null && outfitDef.IsUnlocked(element))
				return OutfitUnlockResultStatus.AlreadyUnlocked;

			OutfitUnlockCost cost = outfitData.UnlockCost[costIndex];
			// An empty currency id means that half of the price is free. Both halves are checked
			// before either is spent, so a failed check leaves balances unchanged.
			bool hasPrimary = string.IsNullOrEmpty(cost.PrimaryCurrencyId) || HasEnoughCurrency(cost.PrimaryCurrencyId, cost.PrimaryCurrencyQty);
			bool hasSecondary = string.IsNullOrEmpty(cost.SecondaryCurrencyId) || HasEnoughCurrency(cost.SecondaryCurrencyId, cost.SecondaryCurrencyQty);
			if (!hasPrimary || !hasSecondary)
				return OutfitUnlockResultStatus.NotEnoughCurrency;

			// The tracking label joins the outfit id and the element, so id X in element E gives
			// X_E_outfit.
			string outfitName = string.Format("{0}_{1}_outfit", outfitID, element);
			if (!string.IsNullOrEmpty(cost.PrimaryCurrencyId) && cost.PrimaryCurrencyQty > 0)
				SpendCurrency(cost.PrimaryCurrencyId, cost.PrimaryCurrencyQty, SpendAction.UNLOCK, Screen.CHAMPIONS_OUTFIT, outfitName);
			if (!string.IsNullOrEmpty(cost.SecondaryCurrencyId) && cost.SecondaryCurrencyQty > 0)
				SpendCurrency(cost.SecondaryCurrencyId, cost.SecondaryCurrencyQty, SpendAction.UNLOCK, Screen.CHAMPIONS_OUTFIT, outfitName);

			if (outfitDef == null)
			{
				// The first unlock in any element creates the outfit's entry in the profile's
				// list.
				outfitDef = new OutfitDef { OutfitID = outfitID };
				Outfits.Add(outfitDef);
			}
			outfitDef.SetElement(element);
			outfitDef.AddToUnlocked();
			return OutfitUnlockResultStatus.Success;
		}

		public async Task<EquipOutfitResponse> EquipOutfitTask(CancellationToken ct, string outfitID, int heroUniqueID, bool equip)
		{
			EquipOutfitResponse response = await EquipOutfit(outfitID, heroUniqueID, equip);
			// The token is checked only after equipping has finished, so a cancel throws here
			// while the change already stands.
			ct.ThrowIfCancellationRequested();
			return response;
		}

		public async Task<UpgradeOutfitResponse> UpgradeOutfitTask(CancellationToken ct, string outfitID, Element element)
		{
			UpgradeOutfitResponse response = await UpgradeOutfit(outfitID, element);
			ct.ThrowIfCancellationRequested();
			return response;
		}
	}

	public class OutfitUnlockUserInterfaceRequestResponse : UserInterfaceRequestResponse
	{
		private OutfitUnlockResultStatus subStatus;

		// Setting SubStatus sets Status: Success maps to Success, anything else to Failure.
		public OutfitUnlockResultStatus SubStatus
		{
			get { return subStatus; }
			set
			{
				subStatus = value;
				Status = value == OutfitUnlockResultStatus.Success ? RequestStatus.Success : RequestStatus.Failure;
			}
		}
	}
}
