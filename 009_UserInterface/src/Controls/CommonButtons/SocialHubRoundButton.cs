using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// The hub's round feature button: its icon as background, the label on a strip below it and a
	/// red dot.
	/// </summary>
	public class SocialHubRoundButton : RedDotButton
	{
		public BitmapBase mc_labelBackground;

		public SocialHubRoundButton(string background) : base(background)
		{
			mc_labelBackground = new BitmapBase();
			mc_labelBackground.Name = "mc_labelBackground";
			mc_labelBackground.X = AssetBackground.X;
			mc_labelBackground.Y = AssetBackground.Y + AssetBackground.Height;
			mc_content.AddChildAt(mc_labelBackground, 1);
			Textfield.Align = TextFormatAlign.CENTER;
			Textfield.Y = mc_labelBackground.Y;
		}
	}
}
