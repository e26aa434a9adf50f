using System;

namespace Game
{
	/// <summary>
	/// A boost that gives its reward once a day, at the player's first login of the day, until it
	/// expires.
	/// </summary>
	public class PlayerBoostDailyReward : PlayerBoost
	{
		public LevelRewardData Reward { get; set; }

		// The day the reward was last given.
		public DateTime LastGiven { get; set; }

		public PlayerBoostDailyReward()
		{
		}

		// Server time is UTC, so the boost runs for the given days from now.
		public PlayerBoostDailyReward(LevelRewardData reward, int durationDays)
		{
			Reward = reward;
			Expiration = DateTime.UtcNow.AddDays(durationDays);
		}

		public override void LoginCheck(PlayerProfileComponent profile)
		{
			DateTime today = profile.GetServerTime().Date;
			if (Reward == null || LastGiven.Date >= today)
				return;
			LastGiven = today;
			Reward.Give(profile);
		}
	}
}
