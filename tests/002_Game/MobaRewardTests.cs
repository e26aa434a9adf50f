/*
 * Checks that a match result raises the reward event once per room id. The first call reports a
 * rating change of -15 with the 120 XP reward attached. The custom-lobby call reports zero change
 * and no rewards.
 */
using System.Collections.Generic;
using Game;
using Xunit;

namespace Tests.Game
{
	public class MobaRewardTests
	{
		[Fact]
		public void AMatchsResultTellsTheResultScreensTheRatingChangeOnceAndACustomLobbyGivesNoRewards()
		{
			var profile = new PlayerProfileComponent();
			var told = new List<PlayerProfileComponent.MobaRewardEventArgs>();
			profile.MobaRewardEarnedEvent += (sender, e) => told.Add(e);
			var reward = new MOBADataComponent.MobaRewardData { ChosenXPAmount = 120 };

			profile.ApplyMobaMatchResult(reward, false, 15, 1, "room1", false);
			// This call reuses the room id of the call before it, so no second event is raised and
			// only the first and third calls reach the list.
			profile.ApplyMobaMatchResult(reward, false, 15, 1, "room1", false);
			profile.ApplyMobaMatchResult(reward, true, 15, 1, "room2", true);

			Assert.Equal(2, told.Count);
			Assert.Equal((-15, false, 120), (told[0].EloModification, told[0].NoRewards, told[0].RewardData.ChosenXPAmount));
			Assert.Equal((0, true), (told[1].EloModification, told[1].NoRewards));
		}
	}
}
