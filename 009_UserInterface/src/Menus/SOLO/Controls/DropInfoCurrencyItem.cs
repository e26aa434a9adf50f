using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// A currency a mission may drop (stones, energy, currencies, gold), shown by its icon.
	/// </summary>
	public class DropInfoCurrencyItem : Sprite
	{
		public string CurrencyId { get; private set; }

		public ImageLoaderBase AssetIcon { get; private set; }

		public DropInfoCurrencyItem(string currencyId)
		{
			CurrencyId = currencyId;
			AssetIcon = new ImageLoaderBase(140, 140) { Name = "mc_icon" };
			AssetIcon.ImagePath = CurrencyData.GetCurrencyIconPath(currencyId);
			AddChild(AssetIcon);
		}
	}
}
