using System.Linq;

namespace Game
{
	public partial class LevelRewardData
	{
		// What the reward sells for where it is offered (a loot row's price).
		public int SellPrice { get; set; }

		/// <summary>
		/// The reward's name in the player's language: the champion's, the currency's, else the
		/// gear set's; the id itself when there is no name for it.
		/// </summary>
		public string GetLocalization(PlayerProfileComponent profile)
		{
			var world = profile?.World;
			string locId = null;
			if (world != null && Id != null)
			{
				locId = world.GetGlobalComponent<GameDatabase>()?.GetHeroData(Id)?.LocId
					?? world.GetGlobalComponent<MetaComponent>()?.GetCurrency(Id)?.LocId;
			}
			if (locId == null)
			{
				var gear = this as GearReward;
				return gear != null ? gear.GearSet.ToString() : Id;
			}
			var lang = world.EnumerateActiveComponents<GameLocalizationComponent>().FirstOrDefault();
			return lang != null ? lang.FormatString(locId) : locId;
		}
	}
}
