using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A tab of the champion and gear screens: an icon that shows its "on" image while the tab is
	/// selected and its "off" image otherwise, and a label.
	/// </summary>
	public class ChampionInventoryTabButton : CommonTabButton
	{
		private readonly string _iconOff;

		private readonly string _iconOn;

		private BitmapBase mc_icon;

		public override bool IsSelected
		{
			get
			{
				return base.IsSelected;
			}
			set
			{
				base.IsSelected = value;
				// The base constructor selects before the icon exists.
				if (mc_icon != null)
					mc_icon.Img = value ? _iconOn : _iconOff;
			}
		}

		/// <summary>The tab's name, under its icon.</summary>
		public TextBase AssetTabNameTF => Textfield;

		/// <summary>Whether the tab takes touches (its screen greys out a tab it cannot open).</summary>
		public bool Enable
		{
			get { return MouseEnabled; }
			set { MouseEnabled = value; }
		}

		public ChampionInventoryTabButton(string iconOff, string iconOn, string labelId) : base()
		{
			_iconOff = iconOff;
			_iconOn = iconOn;
			mc_icon = new BitmapBase(iconOff);
			mc_icon.Name = "mc_icon";
			mc_content.AddChild(mc_icon);
			LabelID = labelId;
		}
	}
}
