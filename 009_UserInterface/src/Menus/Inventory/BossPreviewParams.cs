using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Inventory
{
	/// <summary>
	/// The parameter the boss preview is pushed with: the boss, as a champion, whose stats it shows.
	/// </summary>
	public class BossPreviewParams
	{
		public ChampionVO ChampionVO { get; set; }

		public BossPreviewParams(ChampionVO championVO)
		{
			ChampionVO = championVO;
		}
	}
}
