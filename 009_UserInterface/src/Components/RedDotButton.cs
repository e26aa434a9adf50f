using UserInterface.Components.Interfaces;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Components
{
	/// <summary>A button with a red dot in its top right corner, shown while ShowRedDot is set.</summary>
	public class RedDotButton : SimpleButton, IHasRedDot
	{
		public NewsIcon AssetRedDot { get; set; }

		public bool ShowRedDot
		{
			get { return AssetRedDot.Visible; }
			set { AssetRedDot.Visible = value; }
		}

		public RedDotButton(string background) : base(background, true)
		{
			AssetRedDot = new NewsIcon();
			AssetRedDot.Name = "mc_redDot";
			AssetRedDot.X = AssetBackground.Width * 0.5f;
			AssetRedDot.Y = -AssetBackground.Height * 0.5f;
			AssetRedDot.Visible = false;
			mc_content.AddChild(AssetRedDot);
		}
	}
}
