using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// A champion's shards a mission may drop, as the champion's shard portrait.
	/// </summary>
	public class DropInfosChampionShardsItem : Sprite
	{
		private ChampionShardsPortraitItem mc_shards;

		public ChampionVO Champion { get; private set; }

		public DropInfosChampionShardsItem(ChampionVO champion, bool useTapEvent)
		{
			Champion = champion;
			mc_shards = new ChampionShardsPortraitItem { Name = "mc_shards", HeroId = champion?.HeroID };
			mc_shards.MouseEnabled = useTapEvent;
			AddChild(mc_shards);
		}
	}
}
