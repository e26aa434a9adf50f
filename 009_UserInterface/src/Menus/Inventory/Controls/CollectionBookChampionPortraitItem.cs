using System;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A champion of the collection book's list: the portrait, greyed while the player has never
	/// obtained the champion.
	/// </summary>
	public class CollectionBookChampionPortraitItem : ChampionPortraitItem
	{
		protected override void RefreshData()
		{
			base.RefreshData();
			if (ChampionVO != null)
			{
				IsGrayedOut = ChampionVO.Obtained <= DateTime.MinValue;
			}
		}
	}
}
