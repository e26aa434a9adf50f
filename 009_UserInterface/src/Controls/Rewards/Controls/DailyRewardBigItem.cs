using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.Rewards.Controls
{
	/// <summary>
	/// A calendar day as the daily reward panel lists it: the day's item over the panel's reward
	/// background.
	/// </summary>
	public class DailyRewardBigItem : DailyRewardItem
	{
		public DailyRewardBigItem() : base()
		{
			var mc_background = new BitmapBase(menuDaily.daily_bg_reward);
			mc_background.Name = "mc_background";
			mc_background.Width = WIDTH;
			mc_background.Height = HEIGHT;
			AddChildAt(mc_background, 0);
		}
	}
}
