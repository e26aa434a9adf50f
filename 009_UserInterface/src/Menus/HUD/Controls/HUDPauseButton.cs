/*
 * Shows a pause/speed button on the tactical-mode frame, with three visuals in mc_content: a pause
 * bitmap, a play bitmap and an "x0.5" label. Phase chooses which one is shown. PAUSED and
 * FULL_SPEED go through IsPaused, which hides the label and shows play when paused and pause
 * otherwise. HALF_SPEED hides both bitmaps and shows the label.
 */
using UserInterface.Assets;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Components;


namespace UserInterface.Menus.HUD.Controls
{
	public class HUDPauseButton : SimpleButton
	{
		private bool _isPaused;
		public bool IsPaused
		{
			get
			{
				return this._isPaused;
			}
			set
			{
				this._isPaused = value;
				// Any direct IsPaused assignment hides the half-speed label, even while _phase
				// stays HALF_SPEED.
				this.tf_half.Visible = false;
				this.mc_play.Visible = this._isPaused;
				this.mc_pause.Visible = !this._isPaused;
			}
		}

		private HUDPausePhase _phase;
		public HUDPausePhase Phase
		{
			get
			{
				return this._phase;
			}
			set
			{
				this._phase = value;
				switch (this._phase)
				{
				case HUDPausePhase.PAUSED:
					this.IsPaused = true;
					break;
					
				case HUDPausePhase.HALF_SPEED:
					// HALF_SPEED leaves _isPaused at its previous value.
					this.mc_play.Visible = false;
					this.mc_pause.Visible = false;
					this.tf_half.Visible = true;
					break;
					
				case HUDPausePhase.FULL_SPEED:
					this.IsPaused = false;
					break;
				}
			}
		}

		private BitmapBase mc_play;
		private BitmapBase mc_pause;
		private TextBase tf_half;

		public HUDPauseButton() : base(UserInterface.Assets.menuHUD.hud_tacticalMode_frame)
		{
			this.mc_pause = new BitmapBase(UserInterface.Assets.menuHUD.hud_automod_off);
			this.mc_pause.Name = "mc_pause";
			this.mc_pause.X = 35.5f;
			this.mc_pause.Y = 35f;
			this.mc_content.AddChild(this.mc_pause);
				
			this.mc_play = new BitmapBase(UserInterface.Assets.menuHUD.hud_automod_on);
			this.mc_play.Name = "mc_play";
			this.mc_play.X = 37f;
			this.mc_play.Y = 34f;
			this.mc_content.AddChild(this.mc_play);
				
			this.tf_half = new TextBase();
			this.tf_half.Name = "tf_half";
			this.tf_half.Width = 60f;
			this.tf_half.Text = "x0.5";
			this.tf_half.X = 23f;
			this.tf_half.Y = 50f;
            this.tf_half.IsUpperCase = false;
			this.tf_half.Visible = false;
			this.mc_content.AddChild(this.tf_half);
		}
	}
}
