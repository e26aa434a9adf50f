using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	// The profile's event types that its pieces raise and the achievements, matchers and tracking
	// listen to.
	public partial class PlayerProfileComponent : MainProfileComponent
	{
		public delegate void AddHeroDelegate(PlayerProfileComponent profile, HeroDef hero);

		public delegate void AwakenHeroDelegate(PlayerProfileComponent profile, HeroDef hero);

		public delegate void EquipGearDelegate(PlayerProfileComponent profile, GearInstance gear);

		public delegate void HeroesStatsRefreshedDelegate(PlayerProfileComponent profile);

		public delegate void DefenseSetupDelegate(PlayerProfileComponent profile, List<int> heroesId);

		// The events whose availability, maintenance and seasons the profile reads from the server.
		public enum EventType
		{
			Arena,
			Moba,
			Guildwar,
		}

		public class SetAsyncTeamEventArgs : EventArgs
		{
			public List<int> Team { get; set; }
		}

		public class AsyncPlayedEventArgs : EventArgs
		{
			public int Action { get; set; }
			public Tracking.Result Result { get; set; }
			public string Opponent { get; set; }
			public string FedId { get; set; }
			public bool IsCrashSave { get; set; }
			public int Score { get; set; }
			public bool IsRevenge { get; set; }
			public List<int> Team { get; set; }
		}
	}
}
