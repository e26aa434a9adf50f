/*
 * A modal pop-up that shows a logo animation centred on its content over a blocker dimmed to 0.6
 * alpha. Show sets Shown and starts the logo animation. Hide and Destroy both stop it through
 * ClearTween, which is written so that calling it twice is harmless.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Controls.Throbber
{
	public class SimpleThrobber : PopUp
	{
        [FastAccessToken]
        protected Tween _tween;

        [FastAccessToken]
		protected List<BitmapBase> _animatedParts = new List<BitmapBase>();

        [FastAccessToken]
		protected int _currentIndex;

        [FastAccessToken]
		protected float _newAlpha;

		public int AnimationSpeedSwitch { get; set; } = 200;

		public int AnimationSpeedParts { get; set; } = 600;

        public bool Shown {
            get;
            set;
        }

        /// <summary>
        /// The setter calls Show or Hide rather than writing Shown, so toggling it runs the full
        /// show or hide path.
        /// </summary>
        public bool DebugShow {
            get {
                return this.Shown;
            }
            set {
                if(value) {
                    this.Show();
                } else {
                    this.Hide();
                }
            }
        }


        [FastAccessToken]
		private LogoThrobber mc_logoThrobber;
        public SimpleThrobber() : base()
		{
			this.mc_logoThrobber = new LogoThrobber();
			this.mc_logoThrobber.Name = "mc_logoThrobber";
			// Offsetting by half the size centres the logo on mc_content's origin; a width of 200
			// gives X = -100.
			this.mc_logoThrobber.X = -this.mc_logoThrobber.Width / 2f;
			this.mc_logoThrobber.Y = -this.mc_logoThrobber.Height / 2f;
			this.mc_content.AddChild(this.mc_logoThrobber);
			this.SFXShow = string.Empty;
		}
		public override void Show()
		{
			base.Show();
            this.Shown = true;
			this.ShowBlocker = true;
			this.BlockerAlpha = 0.6f;
			this.mc_content.X = 1024f;
			this.mc_content.Y = 577f;
			this.mc_logoThrobber.StartAnimation();
		}
		public override void Hide()
		{
			base.Hide();
            this.Shown = false;

			this.ClearTween();
		}
		protected override void Destroy()
		{
			base.Destroy();
			this.ClearTween();
		}
		/// <summary>
		/// Nulling _tween after Kill means a second call, such as Hide followed by Destroy, skips
		/// the Kill.
		/// </summary>
		private void ClearTween()
		{
			this.mc_logoThrobber.ClearTween();
			if (this._tween != null)
			{
				this._tween.Kill(false);
				this._tween = null;
			}
		}
	}
}
