using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// A round icon button of the adventure and lobby screens: the icon centred, its red dot, and
	/// the label on a dark strip (mc_labelBackground) across the icon's lower part.
	/// </summary>
	public class AdventureRoundButton : RedDotButton
	{
		public Sprite mc_labelBackground;

		public AdventureRoundButton(string background) : base(background)
		{
			mc_labelBackground = new Sprite();
			mc_labelBackground.Name = "mc_labelBackground";
			mc_labelBackground.Graphics.BeginFill(0x000000u, 0.6f);
			mc_labelBackground.Graphics.DrawRect(0f, 0f, AssetBackground.Width, 40f);
			mc_labelBackground.Graphics.EndFill();
			mc_labelBackground.X = AssetBackground.X;
			mc_labelBackground.Y = AssetBackground.Y + AssetBackground.Height - 40f;
			mc_labelBackground.MouseEnabled = false;
			mc_content.AddChildAt(mc_labelBackground, 1);
			Textfield.Y = mc_labelBackground.Y + 20f;
		}
	}
}
