/*
 * Shows one calendar day as a fixed 196 by 180 tile: the day label at the top, the reward portrait
 * under it and, once claimed, a dark translucent overlay with the claim stamp centred over both.
 * The IsClaimed setter keeps the flag and the visibility of the overlay and the stamp in step.
 * Claim sets that flag and then plays the stamp's animation.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.Rewards.Controls
{
	/// <summary>
	/// One day of a login calendar: the day's number over its reward, dimmed under the "claimed"
	/// stamp once claimed. Claim marks it claimed with the stamp's animation.
	/// </summary>
	public class DailyRewardItem : Sprite
	{
		protected const float WIDTH = 196f;
		protected const float HEIGHT = 180f;

		private int _day;
		private bool _isClaimed;
		protected RewardPortrait mc_reward;
		protected TextBase tf_day;
		protected Sprite mc_overlay;
		protected ClaimText mc_claim;

		public RewardVO RewardVO
		{
			get { return mc_reward.RewardVO; }
			set { mc_reward.RewardVO = value; }
		}

		public int Day
		{
			get { return _day; }
			set
			{
				_day = value;
				// The day number is passed to the localized string as its argument, so the label
				// changes with each new value.
				tf_day.Text = LocalizationManager.ParseStringID("menu.calendar_day", value);
			}
		}

		public bool IsClaimed
		{
			get { return _isClaimed; }
			set
			{
				_isClaimed = value;
				mc_overlay.Visible = value;
				mc_claim.Visible = value;
			}
		}

		public DailyRewardItem()
		{
			tf_day = new TextBase();
			tf_day.Name = "tf_day";
			tf_day.Width = WIDTH;
			tf_day.FontSize = 30;
			tf_day.Align = TextFormatAlign.CENTER;
			AddChild(tf_day);

			mc_reward = new RewardPortrait();
			mc_reward.Name = "mc_reward";
			mc_reward.Y = 40f;
			AddChild(mc_reward);

			// Added after the portrait so that it covers it; the stamp is added last and so sits
			// above the overlay.
			mc_overlay = Draw.DrawRectangle(0f, 0f, WIDTH, HEIGHT, 0x192347, null);
			mc_overlay.Name = "mc_overlay";
			mc_overlay.Alpha = 0.85f;
			AddChild(mc_overlay);

			mc_claim = new ClaimText();
			mc_claim.Name = "mc_claim";
			mc_claim.X = WIDTH * 0.5f;
			mc_claim.Y = HEIGHT * 0.5f;
			AddChild(mc_claim);

			// Starting unclaimed hides the overlay and the stamp until IsClaimed or Claim turns
			// them on.
			IsClaimed = false;
		}

		public void Claim()
		{
			IsClaimed = true;
			mc_claim.Animate();
		}

		public override Rectangle UpdateLocalBounds()
		{
			// The bounds stay at the tile's fixed size, whatever size the children measure.
			return new Rectangle(0f, 0f, WIDTH, HEIGHT);
		}
	}
}
