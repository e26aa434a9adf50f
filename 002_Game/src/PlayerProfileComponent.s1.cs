using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The datacenter the server moved the player's account to (none: unchanged); the client
		/// switches to it when the value arrives.
		/// </summary>
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public string ChangeDatacenter { get; set; }

		// The profile's listeners (the messaging session) switch the platform to the datacenter
		// and confirm the change to the server.
		Task SetDatacenterAndNotifyUser(string datacenter)
		{
			if (!string.IsNullOrEmpty(datacenter))
				ProfileResetEvent?.Invoke(this, datacenter);
			return Task.CompletedTask;
		}

		#region Cheats

		Task StartDebugAddRandomGearsTask(CancellationToken ct, int quantity, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugAddRandomGearsRequest(ct, quantity), callback);
		}

		// Pieces of gear of random sets, slots, stars and rarities, with random main stats.
		public async Task<UserInterfaceRequestResponse> DebugAddRandomGearsRequest(CancellationToken ct, int quantity)
		{
			var request = this.RemoteRequest("DebugAddRandomGearsRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, quantity);
			return await DebugChange(ct, () =>
			{
				var random = GameRandom.NonDeterministic;
				var slots = gearDataComponent.GearSlots;
				int rarities = Enum.GetValues(typeof(Rarity.Type)).Length;
				for (int i = 0; i < quantity && slots.Count > 0; i++)
				{
					var gear = gearDataComponent.GenerateGear((GearSetData.Type)random.Next(0, (int)GearSetData.Type.Count), GearStatsType.Random,
						slots[random.Next(0, slots.Count)].Id, random.Next(1, GearInstance.MaxStar + 1), (Rarity.Type)random.Next(0, rarities));
					SetGearMainStat(gear);
					AddGear(gear);
				}
			});
		}
		// The missions that are played once may be played again: they are no longer cleared.
		public async Task DebugResetNonRepeatableMissionsTask(CancellationToken ct)
		{
			var request = this.RemoteRequest("DebugResetNonRepeatableMissionsTask", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			var missionComponent = World.GetGlobalComponent<MissionComponent>();
			await DebugChange(ct, () =>
			{
				foreach (var levels in missionComponent.Levels)
				{
					foreach (var level in levels.Value.Where(x => !x.IsRepeatable))
					{
						if (!TryGetProgress(levels.Key, level.Scenario, level.Mission, out AllScenarios all, out int numScenario, out int numMission)
							|| numScenario < 0 || numScenario >= all.Scenarios.Count || all.Scenarios[numScenario] == null)
							continue;
						var state = all.Scenarios[numScenario];
						foreach (var diff in state.Difficulties.Keys)
						{
							var progress = state.GetMission(diff, numMission);
							if (progress != null)
							{
								progress.Cleared = false;
								progress.NextAttempt = DateTime.MinValue;
							}
						}
					}
				}
			});
		}
		#endregion
	}
}
