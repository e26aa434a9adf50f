using UserInterface.Components;
using UserInterface.Menus.TeamSelection.Controls;

namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// A champion of a guild war round's result: its portrait, with the death mark over it when
	/// the champion fell in the round.
	/// </summary>
	public class GuildwarResultPortrait : TeamSelectionChampionPortrait
	{
		private BitmapBase mc_death;

		public GuildwarResultPortrait()
		{
			mc_death = new BitmapBase(Assets.menuGuildwars.guildwars_icon_resultScreen_death) { Name = "mc_death", Visible = false };
			AddChild(mc_death);
		}

		protected override void RefreshData()
		{
			base.RefreshData();
			// The base constructor refreshes before this one has made the mark.
			if (mc_death != null)
				mc_death.Visible = ChampionVO != null && ChampionVO.Isdead;
		}
	}
}
