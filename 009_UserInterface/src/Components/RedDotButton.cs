using UserInterface.Components.Interfaces;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Components
{
	/// <summary>A button with a red dot in its top right corner, shown while ShowRedDot is set.</summary>
	public class RedDotButton : SimpleButton, IHasRedDot
	{
		// The dot (the art's mc_newsIcon; subclasses set its kind and place).
		protected NewsIcon mc_newsIcon;

		public NewsIcon AssetRedDot { get { return mc_newsIcon; } set { mc_newsIcon = value; } }

		public bool ShowRedDot
		{
			get { return AssetRedDot.Visible; }
			set { AssetRedDot.Visible = value; }
		}

		public RedDotButton(string background) : base(background, true)
		{
			AddRedDot(true);
		}

		public RedDotButton(string background, bool isCentered, bool ajustTextfield, bool useDefaultShadow, float heightBoundRatio)
			: base(background, isCentered, ajustTextfield, useDefaultShadow, heightBoundRatio)
		{
			AddRedDot(isCentered);
		}

		// The dot sits on the background's top right corner, hidden until something is new.
		private void AddRedDot(bool isCentered)
		{
			AssetRedDot = new NewsIcon();
			AssetRedDot.Name = "mc_redDot";
			AssetRedDot.X = isCentered ? AssetBackground.Width * 0.5f : AssetBackground.Width;
			AssetRedDot.Y = isCentered ? -AssetBackground.Height * 0.5f : 0f;
			AssetRedDot.Visible = false;
			mc_content.AddChild(AssetRedDot);
		}
	}
}
