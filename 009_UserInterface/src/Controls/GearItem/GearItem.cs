using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Controls.GearItem
{
	/// <summary>
	/// A gear piece in a list: its slot icon and rune, a selection frame and a news mark.
	/// </summary>
	public class GearItem : ButtonBase
	{
		protected ImageLoaderBase mc_icon;

		protected ImageLoaderBase mc_rune;

		protected BitmapBase mc_selected;

		protected NewsIcon mc_newsIcon;

		private GearVO _gearVO;

		public GearVO GearVO
		{
			get
			{
				return _gearVO;
			}
			set
			{
				_gearVO = value;
				RefreshDisplay();
			}
		}

		public virtual bool IsSelected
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

		public GearItem()
		{
			mc_icon = new ImageLoaderBase(150f, 150f);
			mc_icon.Name = "mc_icon";
			mc_content.AddChild(mc_icon);
			mc_rune = new ImageLoaderBase(150f, 150f);
			mc_rune.Name = "mc_rune";
			mc_content.AddChild(mc_rune);
			mc_selected = new BitmapBase();
			mc_selected.Name = "mc_selected";
			mc_selected.Visible = false;
			mc_content.AddChild(mc_selected);
			mc_newsIcon = new NewsIcon(NewsIconType.New);
			mc_newsIcon.Name = "mc_news";
			mc_newsIcon.Visible = false;
			mc_content.AddChild(mc_newsIcon);
		}

		/// <summary>
		/// Shows the gear's slot and rune, or nothing without a gear.
		/// </summary>
		protected virtual void RefreshDisplay()
		{
			mc_icon.ImagePath = _gearVO?.GearSlotPath;
			mc_rune.ImagePath = _gearVO?.GearRunePath;
			mc_icon.Visible = mc_rune.Visible = _gearVO != null;
		}
	}
}
