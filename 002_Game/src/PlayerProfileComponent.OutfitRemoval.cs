/*
 * Takes an outfit away from a developer's profile for one element, unequips it from each hero of
 * that element wearing it, counts the debug operation and posts the transaction. For a
 * non-developer, the new response is returned and nothing changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		public async Task<UserInterfaceRequestResponse> DebugRemoveOutfit(string outfitId, Element element)
		{
			var invoke = this.RemoteRequest("DebugRemoveOutfit");
			invoke.Queueable = false;
			if (invoke.ShouldInvoke)
			{
				return (UserInterfaceRequestResponse)await invoke.InvokeAsync(outfitId, element);
			}
			var result = new UserInterfaceRequestResponse();
			if (!IsDeveloper)
			{
				return result;
			}

			OutfitDef outfitToRemove = Outfits.FirstOrDefault(m => m.OutfitID == outfitId);
			if (outfitToRemove != null)
			{
				// An outfit unlocked for the element is kept but set to level 31; otherwise the
				// whole entry is dropped from Outfits.
				if (outfitToRemove.IsUnlocked(element))
				{
					outfitToRemove.SetLevel(element, 31);
				}
				else
				{
					Outfits.Remove(outfitToRemove);
				}
			}

			foreach (HeroDef hero in Heroes)
			{
				if (hero.EquippedOutfit == outfitId && hero.GetElement() == element)
				{
					hero.EquippedOutfit = null;
				}
			}

			DebugOperationCount++;
			await PostTransaction(CancellationToken);
			return result;
		}
	}
}
