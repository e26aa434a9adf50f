/*
 * Data types kept in the player profile: user details, counters and timers per ad type, stat
 * arrays, mission state and pending reward choices. AdsReplacementUserDetails puts its five
 * counters back to their starting values when LoginCheck runs on the server and the server date is
 * later than the profile's AdsReplacementLastCheck date. PlayerStats holds one int per Type value
 * before Count, and PlayerStatsCombo adds four such sets into Total when Calc is called.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Generic;

using Newtonsoft.Json;
using Ixtarex.Engine;

using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Rules;
using Ixtarex.DeltaDNA;

namespace Game
{
	public class UserDetails
	{
		public int Age { get; set; }

		public DateTime Birthdate { get; set; } = DateTime.MinValue;

		public String Gender { get; set; }

		public string CountryCode { get; set; } = string.Empty;

		public bool IsAgeGatingDone { get; set; } = false;
	}

	public class AdsReplacementUserInfo
	{
		/// <summary>
		/// Parameterless construction leaves Counter at -1 and Timer at MinValue;
		/// AdsReplacementUserDetails instead seeds each entry with a starting count through the
		/// two-argument constructor.
		/// </summary>
		public int Counter { get; set; } = -1;

		public DateTime Timer { get; set; } = DateTime.MinValue;

		public AdsReplacementUserInfo() {}
		
		public AdsReplacementUserInfo(int counter, DateTime timer)
		{
			Counter = counter;
			Timer = timer;
		}
	}
	
	public class AdsReplacementUserDetails
	{
		/// <summary>
		/// Starting counts are 1 for RefreshChallengers, MysticalCrate and BlackMarket and 3 for
		/// DoubleRewards and CommonCrate; CheckNewDay rebuilds the same values, so both places must
		/// change together.
		/// </summary>
		public AdsReplacementUserInfo RefreshChallengers = new AdsReplacementUserInfo(1, DateTime.MinValue);

		public AdsReplacementUserInfo DoubleRewards = new AdsReplacementUserInfo(3, DateTime.MinValue);

		public AdsReplacementUserInfo CommonCrate = new AdsReplacementUserInfo(3, DateTime.MinValue);
		
		public AdsReplacementUserInfo MysticalCrate = new AdsReplacementUserInfo(1, DateTime.MinValue);
		
		public AdsReplacementUserInfo BlackMarket = new AdsReplacementUserInfo(1, DateTime.MinValue);

		/// <summary>
		/// Reset the counter for each ads based on the server time.
		/// </summary>
		/// <param name="profile">PlayerProfile component.</param>
		private void CheckNewDay(PlayerProfileComponent profile)
		{
			// Only the server resets; on a client this does nothing.
			if (profile.World.IsServer())
			{
				DateTime serverTime = profile.GetServerTime();
				// Compares calendar dates only: a last check at 23:50 and a server time of 00:10
				// the next day give 1 day and reset, two checks on the same day give 0, and a last
				// check dated later than the server gives a negative count and no reset.
				if (serverTime.Date.Subtract(profile.AdsReplacementLastCheck.Date).Days > 0) {
					//The date have changed, we reset timers and counters on the server side
					RefreshChallengers = new AdsReplacementUserInfo(1, DateTime.MinValue);
					DoubleRewards = new AdsReplacementUserInfo(3, DateTime.MinValue);
					CommonCrate = new AdsReplacementUserInfo(3, DateTime.MinValue);
					MysticalCrate = new AdsReplacementUserInfo(1, DateTime.MinValue);
					BlackMarket = new AdsReplacementUserInfo(1, DateTime.MinValue);
					//We save the new date
					profile.AdsReplacementLastCheck = serverTime;
					//We Synchronize all to update the profile in cache
					profile.World.Synchronization.RequestSynchronization();
				}
			}
		}

		/// <summary>
		/// Reset the ads replacement counters at login if a new day has started.
		/// </summary>
		/// <param name="profile">PlayerProfile.</param>
		public void LoginCheck(PlayerProfileComponent profile)
		{
			CheckNewDay(profile);
		}
	}

	public class PlayerStats
	{
		/// <summary>
		/// Count must stay last, since it sizes the stats array: each value before it, None at 0
		/// included, gets one slot.
		/// </summary>
		public enum Type
		{
			None = 0,

			EnergyRegenRate,
			EnergyBonus,
			SoftRegenRate,
			SoftStorageBonus,
			XPBoost,
			SoftCurrencyBoost,
			PvpBoost,
			ElixirBoost,
			GearRemovingCostReduction,
			AllMobaChampionsAvailable,

			TOTAL_STARS_EARNED,
			TOTAL_BOSSES_RSC_WON,
			PVE,
			DrawTicket,
			DrawCancel,
			TLE_PRICEREDUCTION,
			TLE_GOLD_MULTIPLIER,
			TLE_DUELPTS_MULTIPLIER,
			Count,
		}

		/// <summary>
		/// Every PlayerStats built here has Count slots, which is what lets Calc index all five
		/// sets with the same loop.
		/// </summary>
		private int[] stats { get; set; } = new int[EnumExtensions.ToInt(Type.Count)];

		public int EnergyRegenRate
		{
			get { return this[Type.EnergyRegenRate]; }
			set { this[Type.EnergyRegenRate] = value; }
		}
		public int EnergyBonus
		{
			get { return this[Type.EnergyBonus]; }
			set { this[Type.EnergyBonus] = value; }
		}
		public int SoftRegenRate
		{
			get { return this[Type.SoftRegenRate]; }
			set { this[Type.SoftRegenRate] = value; }
		}
		public int SoftStorageBonus
		{
			get { return this[Type.SoftStorageBonus]; }
			set { this[Type.SoftStorageBonus] = value; }
		}
		public int Length => stats.Length;
		/// <summary>
		/// No range check of its own; an index outside 0 to Length - 1 fails in the array access.
		/// </summary>
		public int this[int idx]
		{
			get { return stats[idx]; }
			set { stats[idx] = value; }
		}
		public int this[Type type]
		{
			get { return this[type.ToInt()]; }
			set { this[type.ToInt()] = value; }
		}
	}

	public class PlayerStatsCombo
	{
		public int EnergyRegenRate => Total.EnergyRegenRate;
		public int EnergyBonus => Total.EnergyBonus;
		public int SoftRegenRate => Total.SoftRegenRate;
		public int SoftStorageBonus => Total.SoftStorageBonus;

		public PlayerStats Base { get; set; } = new PlayerStats();
		public PlayerStats Saved { get; set; } = new PlayerStats();
		public PlayerStats Research { get; set; } = new PlayerStats();
		public PlayerStats Boost { get; set; } = new PlayerStats();
		public PlayerStats Total { get; set; } = new PlayerStats();

		/// <summary>
		/// Total changes only here, so the four shortcuts above return stale values until Calc runs
		/// after a change to Base, Saved, Research or Boost.
		/// </summary>
		public void Calc()
		{
			// Example: Base 2, Saved 0, Research 1 and Boost 3 at one index give Total 6 there.
			for (int i = 0; i < Total.Length; ++i)
			{
				Total[i] = Base[i] + Saved[i] + Research[i] + Boost[i];
			}
		}
	}

	public class MissionState
	{
		public int PlayerLevel { get; set; }
		public int PlayerXp { get; set; }
		public int RevengeId { get; set; } = -1;
		public LevelType LevelType { get; set; }
		public String Mission { get; set; }
		public String Scenario { get; set; }
		public Difficulty Difficulty { get; set; }
		public List<int> CurrentTeam { get; set; }
		public String SelectedArenaOpponent { get; set; } = string.Empty;
		public MissionRedirection Redirection { get; set; }
		public Boolean Cleared { get; set; }
		public string SEMId { get; set; }
		public int SEMVersion { get; set; }
		public RandomLootType RandomLootType { get; set; }
		public int NumberPotionUsed { get; set; }
		public int NumberPotionLoot { get; set; }
		public bool IsRevenge { get; set; }

		public Dictionary<string, string> ActionAchievements { get; set; }
	}

	public class SocialChest
	{
		public DateTime LastCollect { get; set; }
	}

	public class PendingRewardChoice
	{
		public String Category { get; set; }
		public int NumberOfRewardsToChoose { get; set; }
		public List<LevelRewardData> RewardsToChoose { get; set; }
	}
}
