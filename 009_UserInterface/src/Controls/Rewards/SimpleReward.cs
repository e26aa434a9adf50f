using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.Quest.Controls;
using UserInterface.Utilities;

using Ixtarex.Aspects;


namespace UserInterface.Controls.Rewards
{
	/// <summary>
	/// Floats a reward icon with its amount. The reward item starts fully transparent.
	/// PlayAnimation fades and zooms it in, counts the amount up, then drops and fades it out.
	/// Finally it removes itself from its parent. The Amount setter writes into the text field, so
	/// tweening Amount updates the shown number on each step.
	/// </summary>
	public class SimpleReward : Sprite, IFastAccess
	{
		private int _amount;

		private QuestRewardItem mc_reward;

		public int Amount
		{
			get { return _amount; }
			set { _amount = value; mc_reward.AmountField.Text = _amount.ToString(); }
		}

		public RewardVO RewardVO
		{
			get { return mc_reward.RewardVO; }
			set { mc_reward.RewardVO = value; }
		}

		public QuestRewardItem AssetReward
		{
			get{ return mc_reward; }
		}

		public SimpleReward(RewardVO rewardVO, float iconScale = 1f, int fontSize = 50)
		{
			mc_reward = new QuestRewardItem();
			mc_reward.Name = "mc_reward";
			mc_reward.AssetIcon.ScaleX = iconScale;
			mc_reward.AssetIcon.ScaleY = iconScale;
			mc_reward.AmountField.FontSize = fontSize;
			mc_reward.AmountField.AntiSpillType = AntiSpillType.Streched;
			mc_reward.AmountField.Filters = UserInterface.Config.TextColors.LightSkyBlueShadowLarge;
			mc_reward.Y = -15f;
			RewardVO = rewardVO;
			mc_reward.Alpha = 0;
			AddChild(mc_reward);
		}

		public void PlayAnimation()
		{
			// Width is measured before the text is cleared, so it still includes the amount text.
			float totalWidth = this.Width + mc_reward.AmountField.TextWidth;
			mc_reward.AmountField.Text = "";
			// -- step 3 remove
			TweenDelegate onStep3Lambda = (ITween tween, object param) =>
			{
				// Guards against the sprite having already been removed elsewhere.
				if (this.Parent != null)
					this.Parent.RemoveChild(this);
			};
			// -- step 2 move down and fade out
			TweenDelegate onStep2Lambda = (ITween tween, object param) =>
			{
				TweenMax.To(mc_reward, 900, new { y = 600, alpha = 0, onComplete = onStep3Lambda }, int.MinValue, null);
			};
			// -- step 1 fade in, zoom in
			TweenMax.To(mc_reward, 200, new { alpha = 1, x = -((totalWidth * 1.5 - totalWidth) / 2d) + 25d, scaleX = 1.5f, scaleY = 1.5f, onComplete = onStep2Lambda }, int.MinValue, null);
			// -- step 1 tween up for icon
			TweenMax.To(mc_reward, 1500, new { y = -115 }, int.MinValue, null);
			// -- amount number tween
			TweenMax.To(this, 400, new { Amount = RewardVO.Amount }, int.MinValue, null);
		}
	}
}
