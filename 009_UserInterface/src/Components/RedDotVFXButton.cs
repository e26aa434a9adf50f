using Ixtarex.Aspects;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Components
{
	/// <summary>
	/// A button that plays a visual effect over itself and has a red dot in its top right corner,
	/// shown while ShowRedDot is set (a VFXButton with RedDotButton's dot).
	/// </summary>
	public class RedDotVFXButton : VFXButton, IHasRedDot
	{
		public NewsIcon AssetRedDot { get; set; }

		public bool ShowRedDot
		{
			get { return AssetRedDot.Visible; }
			set { AssetRedDot.Visible = value; }
		}

		public RedDotVFXButton(string background, bool isCentered = true) : base(background, isCentered, 1.0f)
		{
			AssetRedDot = new NewsIcon();
			AssetRedDot.Name = "mc_redDot";
			AssetRedDot.X = AssetBackground.Width * 0.5f;
			AssetRedDot.Y = -AssetBackground.Height * 0.5f;
			AssetRedDot.Visible = false;
			mc_content.AddChild(AssetRedDot);
		}

		/// <summary>Fast access: this class adds no member, the lookup goes on in the bases.</summary>
		protected static int dqf(FastTokenKey fastTokenKey, int level)
		{
			return dig(fastTokenKey, level);
		}
	}
}
