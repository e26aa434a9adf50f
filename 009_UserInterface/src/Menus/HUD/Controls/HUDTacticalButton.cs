/*
 * Shows a tactical-mode button on the same frame asset as the pause button, with a glow and an
 * icon placed in mc_content. IsTacticalModeOn has no backing field; it reads and writes the glow's
 * visibility directly.
 */
using UserInterface.Assets;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Components;


namespace UserInterface.Menus.HUD.Controls
{
	public class HUDTacticalButton : SimpleButton
	{
		public bool IsTacticalModeOn
		{
			get
			{
				return this.mc_tacticalGlow.Visible;
			}
			set
			{
				this.mc_tacticalGlow.Visible = value;
			}
		}

		private BitmapBase mc_tacticalGlow;

		public HUDTacticalButton() : base(UserInterface.Assets.menuHUD.hud_tacticalMode_frame)
		{
			this.mc_tacticalGlow = new BitmapBase(UserInterface.Assets.menuHUD.hud_tacticalMode_glow);
			this.mc_tacticalGlow.Name = "mc_tacticalGlow";
			// The negative offset places the glow up and to the left of the content origin, around
			// the icon at 21,21.
			this.mc_tacticalGlow.X = -36f;
			this.mc_tacticalGlow.Y = -37f;
			this.mc_content.AddChild(this.mc_tacticalGlow);
				
			BitmapBase img = new BitmapBase(UserInterface.Assets.menuHUD.hud_tacticalMode_icon);
			img.Name = "mc_icon";
			img.X = 21f;
			img.Y = 21f;
			this.mc_content.AddChild(img);

			this.SetDisabledStateMethod = null;
		}
	}
}
