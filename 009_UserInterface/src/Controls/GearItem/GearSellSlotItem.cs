using UserInterface.Components;

namespace UserInterface.Controls.GearItem
{
	/// <summary>
	/// A slot filter of the sale screen: the slot's icon and a selection frame.
	/// </summary>
	public class GearSellSlotItem : ButtonBase
	{
		private BitmapBase mc_icon;

		private BitmapBase mc_selected;

		public bool IsSelected
		{
			get
			{
				return mc_selected.Visible;
			}
			set
			{
				mc_selected.Visible = value;
			}
		}

		public GearSellSlotItem(string iconPath)
		{
			mc_icon = new BitmapBase(iconPath);
			mc_icon.Name = "mc_icon";
			mc_content.AddChild(mc_icon);
			mc_selected = new BitmapBase();
			mc_selected.Name = "mc_selected";
			mc_selected.Visible = false;
			mc_content.AddChild(mc_selected);
		}
	}
}
