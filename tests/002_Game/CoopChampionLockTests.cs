using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class CoopChampionLockTests
	{
		// Under a lock per difficulty that lasts days (not to the event's end), a champion that won
		// a co-op fight at the normal difficulty yesterday (her lock of a day ends today) wins one
		// at the hard difficulty today, which clears yesterday's normal use, then one at the
		// normal difficulty: both count.
		[Fact]
		public void AChampionWinsAgainAtADifficultyWhoseLockEnded()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			var server = world.GetGlobalComponent<GameServerComponent>();
			server.COOPChampionLockPerDifficulty = true;
			server.COOPChampionLockPerEvent = false;
			var profile = world.Root.AddGameObject("Profile").AddComponent<PlayerProfileComponent>();
			var usage = new PlayerProfileComponent.CoopChampionInfo(DateTime.UtcNow.Date);
			usage.DifficultyAvailability[(int)Difficulty.Normal].ResetTime = DateTime.UtcNow.Date;
			usage.DifficultyAvailability[(int)Difficulty.Normal].UseCount = 1;
			profile.CoopChampionUsage = new Dictionary<int, PlayerProfileComponent.CoopChampionInfo> { [7] = usage };

			profile.UpdateCoopChampionUsage(7, server.COOPChampionMaxUseCount, Difficulty.Hard, server.COOPChampionLookDuration, true);
			profile.UpdateCoopChampionUsage(7, server.COOPChampionMaxUseCount, Difficulty.Normal, server.COOPChampionLookDuration, true);

			Assert.Equal(2, profile.GetChampionUseCount(7));
		}
	}
}
