/*
 * Checks three profile rules on a server-side world. Recent clan gifts are summed and collected
 * while older ones are dropped. Guild war energy records its refill start only when it first drops
 * below its maximum. Opting out of the reward multiplier turns it off until a time after the
 * server's time. Each test instance starts its own local server.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	/// <summary>
	/// The profile's rules behind the hub's and guild's screens: the clan gifts waiting to be
	/// collected, the guild war's writs refilling from the time the energy left its maximum, and
	/// the reward multiplier's opt-out.
	/// </summary>
	public class ProfileScreensTests : IDisposable
	{
		private readonly OnlineServer.Server online = new OnlineServer.Server().Start();

		public void Dispose()
		{
			online.Dispose();
		}

		/// <summary>
		/// Makes a fresh world marked as server on each call, so tests never share profile state.
		/// </summary>
		PlayerProfileComponent Profile()
		{
			World world = GameWorld.Create(online);
			world.IsServer = true;
			return world.Root.AddGameObject("Profile").AddComponent<PlayerProfileComponent>();
		}

		static ClanGiftData Gift(string id, int amount, DateTime received) =>
			new ClanGiftData { GiftRewardData = new CurrencyReward(id, amount, global::Game.Tracking.IncomeSource.TRACKING_TODO), GiftDateReceived = received };

		[Fact]
		public void TheClanGiftsStillValidAreSummedCollectedAndAllDropped()
		{
			var profile = Profile();
			DateTime now = profile.GetServerTime();
			Assert.Null(profile.GetClanGiftReward());

			profile.ClanGifts.Add(Gift("Soft", 30, now.AddHours(-2)));
			profile.ClanGifts.Add(Gift("Soft", 20, now.AddHours(-1)));
			// The three-day-old gift is left out of the sum: 30 + 20 gives 50, not 550.
			profile.ClanGifts.Add(Gift("Soft", 500, now.AddDays(-3)));
			Assert.Equal(50, profile.GetClanGiftReward().Amount);

			UserInterfaceRequestResponse answer = null;
			profile.CollectClanGiftReward(r => answer = r);
			Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, answer.Status);
			Assert.Equal(50, profile.GetCurrencyAmount("Soft"));
			// Collecting credits 50 to the soft currency and empties the whole gift list, old gift
			// included, so a second collection finds nothing and fails.
			Assert.Empty(profile.ClanGifts);

			profile.CollectClanGiftReward(r => answer = r);
			Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, answer.Status);
		}

		[Fact]
		public void TheWritsRefillFromTheTimeTheEnergyLeftItsMaximum()
		{
			var info = new GuildwarInfo();
			Assert.Equal(default(DateTime), info.EnergyRefillDate);
			// A fresh info has no refill date, and the first spend from the maximum sets one.
			info.IncEnergy(-1, false);
			DateTime first = info.EnergyRefillDate;
			Assert.NotEqual(default(DateTime), first);

			// The date is moved an hour back so the check can show that a second spend, made below
			// the maximum, leaves the date untouched; energy ends two below MaxEnergy.
			info.EnergyRefillDate = first.AddHours(-1);
			info.IncEnergy(-1, false);
			Assert.Equal(first.AddHours(-1), info.EnergyRefillDate);
			Assert.Equal(GuildwarInfo.MaxEnergy - 2, info.GetEnergy());
		}

		[Fact]
		public void TheRewardMultiplierIsOffOnceThePlayerAsksNotToSeeIt()
		{
			var profile = Profile();
			profile.DisableAdRewardMultiplier();
			Assert.True(profile.AdRewardMultiplierDisabledUntil > profile.GetServerTime());
			Assert.False(profile.IsAdRewardMultiplierActive());
		}
	}
}
