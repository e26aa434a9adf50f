using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Sound;
using UserInterface.Config;
using UserInterface.Utilities;

namespace UserInterface.Components
{
	/// <summary>
	/// A menu shown over the one below it, which stays visible: a full-screen blocker (of
	/// BlockerAlpha) under the pop-up's content, and no freemium bar. ContentY keeps the content's
	/// resting position.
	/// </summary>
	public class PopUpMenu : MenuBase
	{
		protected Sprite mc_blocker;
		protected Sprite mc_content;

		protected float? ContentY { get; set; }

		/// <summary>The sound played when the pop-up is pushed (none when empty).</summary>
		public string SFXShow { get; set; }

		/// <summary>When set, PushAnimation fades the content in.</summary>
		protected bool UseDefaultAnimation { get; set; }

		public float BlockerAlpha
		{
			get { return mc_blocker.Alpha; }
			set { mc_blocker.Alpha = value; }
		}

		public PopUpMenu()
		{
			IsKeepingBelowVisible = true;
			ShowFreemiumBar = false;

			mc_blocker = new Sprite();
			mc_blocker.Name = "mc_blocker";
			mc_blocker.Graphics.BeginFill(0x000000u);
			mc_blocker.Graphics.DrawRect(Global.Master);
			mc_blocker.Graphics.EndFill();
			AddChild(mc_blocker);
			BlockerAlpha = 0.8f;

			mc_content = new Sprite();
			mc_content.Name = "mc_content";
			AddChild(mc_content);
		}

		/// <summary>Places the content in the middle of the screen (at ContentY down, when set).</summary>
		public void Center()
		{
			Ixtarex.Engine.UI.Flash.Geom.Rectangle bounds = mc_content.GetBounds(mc_content);
			mc_content.X = (Global.Master.Width - bounds.Width) * 0.5f - bounds.Left;
			mc_content.Y = ContentY ?? (Global.Master.Height - bounds.Height) * 0.5f - bounds.Top;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			if (!string.IsNullOrEmpty(SFXShow))
				Root?.GetBridge<SoundBridge>()?.PlaySFX(SFXShow);
			PushAnimation();
		}

		protected virtual void PushAnimation()
		{
			if (!UseDefaultAnimation)
				return;
			mc_content.Alpha = 0f;
			TweenMax.To(mc_content, 200, new { alpha = 1f, cancelationToken = tweenCancellationToken });
		}
	}
}
