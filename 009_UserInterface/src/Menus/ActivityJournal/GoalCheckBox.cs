using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// A goal of a completed roadmap step: checked once the goal is met.
	/// </summary>
	public class GoalCheckBox : Sprite
	{
		private readonly BitmapBase mc_box;
		private bool _value;

		public bool Value
		{
			get { return _value; }
			set
			{
				_value = value;
				mc_box.Img = value ? Assets.menuSettings.settings_checkbox_full : Assets.menuSettings.settings_checkbox_empty;
			}
		}

		public GoalCheckBox()
		{
			mc_box = new BitmapBase(Assets.menuSettings.settings_checkbox_empty);
			mc_box.Name = "mc_box";
			AddChild(mc_box);
		}
	}
}
