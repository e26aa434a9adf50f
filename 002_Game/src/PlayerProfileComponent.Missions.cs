using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
	// The missions: the rounds of the champion event played, a team's check, a story mission
	// claimed, the rewards a mission adds, auto-replay, the rush's confirmation and a co-op
	// match's replay team.
	public partial class PlayerProfileComponent
	{
		// The rounds of the champion event played in the current mission; a guild war battle
		// starts with none.
		public int? ChampionEventCompletedRounds { get; set; }

		// A team is valid when it names each hero once and only heroes of this profile.
		bool CheckLoadout(List<int> loadout)
		{
			return loadout != null
				&& loadout.Where(LoadoutTeamOnly).Distinct().Count() == loadout.Count(LoadoutTeamOnly)
				&& loadout.Where(LoadoutTeamOnly).All(x => GetHero(x) != null);
		}

		// What a client asks the server to claim a story mission with.
		public class ClaimMissionArgs
		{
			public string Scenario { get; set; }
			public string Mission { get; set; }
			public Difficulty Difficulty { get; set; }
			public bool IsAutoReplay { get; set; }
		}

		public async Task<ClaimScenarioMissionResult> ClaimScenarioMissionRequest(CancellationToken ct, ClaimMissionArgs args)
		{
			var remoteRequest = this.RemoteRequest(nameof(ClaimScenarioMissionRequest));
			if (remoteRequest.ShouldInvoke)
				return (ClaimScenarioMissionResult)await remoteRequest.InvokeAsync(ct, args);
			return await ServerSideClaimScenarioMission(ct, args);
		}

		/// <summary>
		/// A story mission that is played once may be claimed as cleared, once, when it is open.
		/// </summary>
		async Task<ClaimScenarioMissionResult> ServerSideClaimScenarioMission(CancellationToken ct, ClaimMissionArgs args)
		{
			var result = new ClaimScenarioMissionResult();
			LevelData levelData = World.GetGlobalComponent<MissionComponent>()?.GetLevelData(LevelType.Mission, args.Scenario, args.Mission);
			if (levelData?.Difficulties.FirstOrDefault(x => x.Level == args.Difficulty) == null)
				result.SubStatus = ClaimScenarioMissionStatus.InvalidMission;
			else if (levelData.IsRepeatable)
				result.SubStatus = ClaimScenarioMissionStatus.IsRepeatable;
			else if (IsMissionCompleted(LevelType.Mission, args.Scenario, args.Mission, args.Difficulty))
				result.SubStatus = ClaimScenarioMissionStatus.AlreadyClaimed;
			else if (!IsMissionUnlocked(LevelType.Mission, args.Scenario, args.Mission, args.Difficulty))
				result.SubStatus = ClaimScenarioMissionStatus.NotUnlocked;
			else
			{
				await SetMissionFinished(LevelType.Mission, args.Scenario, args.Mission, args.Difficulty, ct);
				result.SubStatus = ClaimScenarioMissionStatus.Success;
			}
			return result;
		}

		public Tracking.IncomeSource GetTrackingIncomeSourceFromLevelType(LevelType levelType)
		{
			switch (levelType)
			{
				case LevelType.Mission: return Tracking.IncomeSource.ADVENTURE;
				case LevelType.Dungeon: return Tracking.IncomeSource.BOSS_RAIDS;
				case LevelType.Tower: return Tracking.IncomeSource.ULTIMATE_BLITZ;
				case LevelType.Rivals: return Tracking.IncomeSource.CHALLENGERS;
				case LevelType.Arena: return Tracking.IncomeSource.ASYNC_ATTACK;
				case LevelType.ChampionEvent: return Tracking.IncomeSource.CHAMPION_EVENT;
				case LevelType.Moba: return Tracking.IncomeSource.MOBA;
				case LevelType.Coop: return Tracking.IncomeSource.COOP;
				case LevelType.GuildWar: return Tracking.IncomeSource.GUILD_WAR;
				default: return Tracking.IncomeSource.DEFAULT_VAUE_INCOME_SOURCE;
			}
		}

		// The running event currencies that a mission of this difficulty can drop, each by its
		// rate, between its least and most.
		void AddEventCurrencyRewards(List<LevelRewardData> rewards, LevelType levelType, string scenario, string mission, Difficulty difficulty)
		{
			foreach (var currencyEvent in GetInProgressEvents<TimeLimitedEventCurrencyEvent>())
			{
				foreach (var currency in currencyEvent.EventCurrencies)
				{
					foreach (var condition in currency.Conditions.Where(x => x.DifficultyOrBoss == difficulty.ToString()))
					{
						if (GachaRandom.NonDeterministic.NextFloat < condition.Rate)
						{
							int amount = GachaRandom.NonDeterministic.Next(condition.MinAmount, condition.MaxAmount + 1);
							rewards.Add(new CurrencyReward(currency.Id, amount, GetTrackingIncomeSourceFromLevelType(levelType)));
						}
					}
				}
			}
		}

		/// <summary>
		/// The board the team selection names for unlocking auto-replay (the CRM's); empty when
		/// there is none.
		/// </summary>
		public string AutoReplayUnlockBoard
		{
			get { return World?.CRM?.GetUserComponent<GameCrmComponent>(FedId)?.GetAutoReplayUnlockBoard() ?? string.Empty; }
		}

		/// <summary>
		/// Ends an auto-replay: the world's "AutoReplay" switch, which the party spawner reads for
		/// auto mode and the result screens for their count-down, goes off.
		/// </summary>
		public void StopAutoReplay()
		{
			World?.TemporaryCache.RemoveData("AutoReplay");
		}

		// Per level type: whether rushing a level asks for a confirmation first (it does until
		// turned off).
		private readonly Dictionary<LevelType, bool> rushConfirmation = new Dictionary<LevelType, bool>();

		public bool IsRushConfirmationActive(LevelType levelType)
		{
			return !rushConfirmation.TryGetValue(levelType, out bool active) || active;
		}

		public void SetRushConfirmationActive(LevelType levelType, bool active)
		{
			rushConfirmation[levelType] = active;
		}

		// A co-op match's replay team was set for the player.
		public event EventHandler<MultiplayerSetReplayInfoEventArgs> MultiplayerSetReplayTeamInfoEvent;
	}
}
