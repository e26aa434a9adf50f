using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// A reward that is a pack of other rewards (a full or partial gear set, a gear pack): the
	/// items it holds, and those already rolled for the player when it was given.
	/// </summary>
	public class ItemPackreward : LevelRewardData
	{
		public List<LevelRewardData> Items { get; set; } = new List<LevelRewardData>();

		public List<LevelRewardData> Instances { get; set; } = new List<LevelRewardData>();

		/// <summary>
		/// The pack's items at the amounts the player would get.
		/// </summary>
		public List<LevelRewardData> GetItems(PlayerProfileComponent profile)
		{
			return Items.Select(x =>
			{
				LevelRewardData item = x.Clone();
				item.Amount = x.GetAmount(profile, false);
				return item;
			}).ToList();
		}
	}
}
