using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	/// <summary>
	/// A milestone's reward of a spending event: the reward, the amount to spend (or points to
	/// earn) with its currency's icon, and a check once claimed. Claim plays the claim in place.
	/// </summary>
	public class CurrencyEventRewardItem : Sprite
	{
		private readonly CommonRewardItem mc_reward;
		private readonly BitmapBase mc_currency;
		private readonly TextBase tf_amount;
		private readonly BitmapBase mc_claimed;
		private RewardVO _reward;
		private int _milestoneAmount;

		public bool IsPointEvent { get; set; }
		public bool IsCompleted { get; set; }
		public bool IsClaimed { get; set; }
		public bool IsCurrent { get; set; }
		public bool IsSpecial { get; set; }

		public int MilestoneAmount
		{
			get { return _milestoneAmount; }
			set
			{
				_milestoneAmount = value;
				tf_amount.Text = TextUtilities.FormatNumber(value, 4, 2, 1);
			}
		}

		// A point event counts points, not a currency: no icon.
		public string MilestoneCurrencyPath
		{
			get { return mc_currency.Img; }
			set
			{
				mc_currency.Img = value;
				mc_currency.Visible = !IsPointEvent;
			}
		}

		public RewardVO Reward
		{
			get { return _reward; }
			set
			{
				_reward = value;
				mc_reward.Icon = value?.IconPath;
				mc_reward.Amount = value?.Amount ?? 0;
				Alpha = IsCurrent || IsCompleted ? 1f : 0.5f;
			}
		}

		public CurrencyEventRewardItem()
		{
			mc_reward = new CommonRewardItem();
			mc_reward.Name = "mc_reward";
			AddChild(mc_reward);

			mc_currency = new BitmapBase();
			mc_currency.Name = "mc_currency";
			mc_currency.Y = 120;
			AddChild(mc_currency);

			tf_amount = new TextBase();
			tf_amount.Name = "tf_amount";
			tf_amount.X = 50;
			tf_amount.Y = 120;
			AddChild(tf_amount);

			mc_claimed = new BitmapBase(Assets.menuSettings.settings_checkbox_full);
			mc_claimed.Name = "mc_claimed";
			mc_claimed.Visible = false;
			AddChild(mc_claimed);
		}

		public void refreshClaim()
		{
			mc_claimed.Visible = IsClaimed;
		}

		public void Claim()
		{
			IsClaimed = true;
			refreshClaim();
		}
	}
}
