using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// A check box: each touch end on it turns Checked over; the check mark shows while it is set.
	/// </summary>
	public class AgeGatingCheckbox : Sprite
	{
		private BitmapBase mc_empty;
		private BitmapBase mc_checkMark;

		public bool Checked
		{
			get { return mc_checkMark.Visible; }
			set { mc_checkMark.Visible = value; }
		}

		public AgeGatingCheckbox()
		{
			mc_empty = new BitmapBase(menuSettings.settings_checkbox_empty);
			mc_empty.Name = "mc_empty";
			AddChild(mc_empty);
			mc_checkMark = new BitmapBase(menuSettings.settings_checkbox_full);
			mc_checkMark.Name = "mc_checkMark";
			mc_checkMark.Visible = false;
			AddChild(mc_checkMark);
			HitRect = mc_empty.GetBounds(this);
			TouchEnd += (sender, e) => Checked = !Checked;
		}
	}
}
