using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.GearItem
{
	/// <summary>
	/// A slot filter of the sale screen: the slot's icon and a selection frame.
	/// </summary>
	public class GearSellSlotItem : ButtonBase
	{
		private BitmapBase mc_icon;

		private BitmapBase mc_selected;

		private Sprite mc_separator;

		/// <summary>The line at the slot's right edge, between it and the next filter.</summary>
		public bool ShowSeparator
		{
			get { return mc_separator.Visible; }
			set { mc_separator.Visible = value; }
		}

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
			mc_separator = Draw.DrawRectangle(mc_icon.Width + 1f, 0f, 2f, mc_icon.Height, 0x2A3A6A, null);
			mc_separator.Name = "mc_separator";
			mc_separator.Visible = false;
			mc_content.AddChild(mc_separator);
		}
	}
}
