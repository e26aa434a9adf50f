/*
 * Shows one awakening material as its currency's icon above a "current/required" count, and dims
 * the whole item to half opacity while the player holds fewer than required. Setting either amount
 * rewrites the text and the opacity together. Setting the currency only swaps the icon and leaves
 * the count alone.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A material of a champion's awakening: its currency's icon and how much the player has of
	/// what it takes (dimmed while short).
	/// </summary>
	public class AwakeningMaterialItem : Sprite
	{
		private readonly BitmapBase mc_icon;
		private readonly TextBase tf_amount;
		private string _currency;
		private int _requiredAmount;
		private int _currentAmount;

		public string Currency
		{
			get { return _currency; }
			set
			{
				_currency = value;
				mc_icon.Img = CurrencyData.GetCurrencyIconPath(value);
			}
		}

		public int RequiredAmount
		{
			get { return _requiredAmount; }
			set
			{
				_requiredAmount = value;
				Refresh();
			}
		}

		public int CurrentAmount
		{
			get { return _currentAmount; }
			set
			{
				_currentAmount = value;
				Refresh();
			}
		}

		public AwakeningMaterialItem()
		{
			mc_icon = new BitmapBase(Assets.menuHeroInventory.awakeningMaterialFrame) { Name = "mc_icon" };
			AddChild(mc_icon);
			tf_amount = new TextBase() { Name = "tf_amount", Y = 130 };
			AddChild(tf_amount);
		}

		private void Refresh()
		{
			tf_amount.Text = _currentAmount + "/" + _requiredAmount;
			// Holding exactly the required amount counts as enough. With 3 of 3 the item shows
			// "3/3" at full opacity, and with 2 of 3 it shows "2/3" at 0.5.
			Alpha = _currentAmount >= _requiredAmount ? 1f : 0.5f;
		}
	}
}
