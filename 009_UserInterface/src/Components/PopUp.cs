using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Sound;
using UserInterface.Config;
using UserInterface.Utilities;

namespace UserInterface.Components
{
	/// <summary>
	/// A pop-up control (not a menu of the stack): a full-screen blocker of BlockerAlpha under its
	/// content, which takes the touches meant for what is below.
	/// </summary>
	public class PopUp : ContainerBase
	{
		protected Sprite mc_blocker;

		/// <summary>When set, showing the pop-up fades the blocker in.</summary>
		public bool AnimateBlocker { get; set; } = true;

		/// <summary>The sound played when the pop-up shows (none when empty).</summary>
		public string SFXShow { get; set; }

		/// <summary>Whether the blocker is shown under the content.</summary>
		public bool ShowBlocker
		{
			get { return mc_blocker.Visible; }
			set { mc_blocker.Visible = value; }
		}

		public float BlockerAlpha
		{
			get { return mc_blocker.Alpha; }
			set { mc_blocker.Alpha = value; }
		}

		public PopUp()
		{
			mc_blocker = new Sprite();
			mc_blocker.Name = "mc_blocker";
			mc_blocker.Graphics.BeginFill(0x000000u);
			mc_blocker.Graphics.DrawRect(Global.Master);
			mc_blocker.Graphics.EndFill();
			AddChildAt(mc_blocker, 0);
			BlockerAlpha = 0.8f;
		}

		/// <summary>Places the content in the middle of the screen.</summary>
		public void CenterContent()
		{
			Ixtarex.Engine.UI.Flash.Geom.Rectangle bounds = mc_content.GetBounds(mc_content);
			mc_content.X = (Global.Master.Width - bounds.Width) * 0.5f - bounds.Left;
			mc_content.Y = (Global.Master.Height - bounds.Height) * 0.5f - bounds.Top;
		}

		public override void Show()
		{
			base.Show();
			if (!string.IsNullOrEmpty(SFXShow))
				Root?.GetBridge<SoundBridge>()?.PlaySFX(SFXShow);
			if (AnimateBlocker)
			{
				float alpha = BlockerAlpha;
				mc_blocker.Alpha = 0f;
				TweenMax.To(mc_blocker, 300, new { alpha = alpha, cancelationToken = _cancellationToken });
			}
		}
	}
}
