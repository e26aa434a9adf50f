using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// A champion (or critter) a mission may drop, as its portrait; with useTapEvent a tap on it
	/// raises the portrait's tap.
	/// </summary>
	public class DropInfosChampionItem : ChampionPortraitItem
	{
		public DropInfosChampionItem(ChampionVO champion, bool useTapEvent)
		{
			UseTapEvent = useTapEvent;
			ChampionVO = champion;
		}
	}
}
