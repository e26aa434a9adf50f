using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// A reward of a champion's outfit (Id is the outfit's), unlocked for an element.
	/// </summary>
	public class OutfitReward : LevelRewardData
	{
		public Element Element { get; set; }

		public OutfitReward()
		{
		}

		public OutfitReward(string id, int amount, Tracking.IncomeSource source)
		{
			Id = id;
			Amount = amount;
			Source = source;
		}

		/// <summary>
		/// Whether the player would get something new: the outfit is not yet unlocked for the element.
		/// </summary>
		public bool CanGive(PlayerProfileComponent player)
		{
			return !(player.Outfits?.FirstOrDefault(x => x.OutfitID == Id)?.IsUnlocked(Element) ?? false);
		}

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			var outfit = player.Outfits.FirstOrDefault(x => x.OutfitID == Id);
			if (outfit == null)
			{
				outfit = new OutfitDef { OutfitID = Id };
				player.Outfits.Add(outfit);
			}
			outfit.SetElement(Element);
			outfit.AddToUnlocked();
		}
	}
}
