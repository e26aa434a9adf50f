/*
 * Records a finished mission in the player profile and applies the unlocks it triggers: game
 * modes, the next difficulty, dungeon boss scenarios and tower floors. SetMissionFinished stores
 * the clear together with a cooldown, then branches on the level type. Several unlocks also reset
 * CrmConfigRefreshTimer to DateTime.MinValue. The developer-only requests set the Moba, Arena or
 * Coop flag and persist it through PostTransaction. Clan energy is converted into a contribution
 * that builds up locally and is posted to the clan at most once per hour.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Morpheme;
using Ixtarex.Engine.Math;

namespace Game
{
	using Giants;

	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Scenario and mission are 1-based numeric strings, and non-numeric text makes
		/// Convert.ToInt32 throw. A level type with no key in Scenarios is ignored.
		/// </summary>
		public async Task SetMissionFinished(LevelType levelType, string scenario, string mission, Difficulty diff, CancellationToken ct)
		{
			EnsureServerOrClientOffline();
			if (Scenarios.ContainsKey(levelType.ToString()))
			{
				// For example, scenario "3" and mission "2" give zero-based indices 2 and 1.
				int numScenario = Convert.ToInt32(scenario) - 1;
				int numMission = Convert.ToInt32(mission) - 1;
				numScenario = (IsTutorialScenario(scenario) ? 0 : numScenario);
				AllScenarios allScenarios = Scenarios[levelType.ToString()];
				var missionComp = World.GetGlobalComponent<MissionComponent>();
				// The cooldown falls back to zero when there is no level data or no entry for this
				// difficulty.
				TimeSpan cooldown = missionComp.GetLevelData(levelType, scenario, mission)?.Difficulties.FirstOrDefault(d => d.Level == diff)?.CooldownTimeSpan ?? TimeSpan.Zero;
				var crmComp = World.CRM?.GetUserComponent<GameCrmComponent>(FedId);
				if (IsDeveloper && crmComp != null && crmComp.HasMissionCooldown())
				{
					cooldown = crmComp.GetMissionCooldown();
				}
				// The stored time is server time plus the cooldown. The returned flag decides
				// later whether unlocking a mode also resets the CRM refresh timer.
				bool crmConfigRefresh = allScenarios.ClearMission(numScenario, diff, numMission, GetServerTime() + cooldown);
				
				if (levelType == LevelType.Rivals)
				{
					CheckNextRivalAvailable();
				}

				switch (levelType)
				{
					case LevelType.Mission:
						// diff + 1 relies on the enum order, so clearing every mission at one
						// difficulty opens the next.
						if (IsScenarioCleared(levelType, numScenario, diff))
						{
							allScenarios.UnlockDifficulty(numScenario, diff + 1);
						}
						// Mode unlocks come only from Normal difficulty, and scenario 1 mission 5
						// never triggers any of them.
						if (diff == Difficulty.Normal && (scenario != "1" || mission != "5"))
						{
							if (scenario == "1" && mission == "14")
							{
								ArenaUnlocked = true;
								await InitArenaGameMode(ct);
								ct.ThrowIfCancellationRequested();
							}
							else
							{
							// The checks form an else-if chain, so one completion fires only the
							// first matching unlock. The comparison uses zero-based indices: with
							// MobaUnlockScenario 2 and MobaUnlockMission 4, finishing scenario "3"
							// mission "5" (indices 2, 4) unlocks Moba.
							if (!MobaUnlocked && (numScenario > MobaUnlockScenario || (numScenario == MobaUnlockScenario && numMission >= MobaUnlockMission)))
							{
								MobaUnlocked = true;
                                UnlockMode(LevelType.Moba);
								await InitMobaGameMode(ct);
								ct.ThrowIfCancellationRequested();
								if (crmConfigRefresh)
								{
									CrmConfigRefreshTimer = DateTime.MinValue;
								}
							}
								else
							{
								if (scenario == "3" && mission == "2")
								{
									UnlockMode(LevelType.Rivals);
								}
									else
								{
										if (scenario == "2" && mission == "14")
								{
									UnlockMode(LevelType.Dungeon);
											if (crmConfigRefresh)
									{
										CrmConfigRefreshTimer = DateTime.MinValue;
									}
								}
										else
								{
											if (scenario == "4" && mission == "14")
									{
										UnlockMode(LevelType.RoadmapGoal);
									}
											else
									{
												// The Tower unlock runs once. It resets tower
												// progress and sets the season end to midnight on
												// the 1st of the server time's month, marked as UTC.
												if (scenario == "7" && mission == "14" && !IsLevelTypeUnlocked(LevelType.Tower))
										{
													DateTime serverTime = GetServerTime();
											UnlockMode(LevelType.Tower);
													Scenarios[LevelType.Tower.ToString()]
												.ResetTowerProgress();
													TowerSeasonEnd = new DateTime(serverTime.Year, serverTime.Month, 1, 0, 0, 0, DateTimeKind.Utc);
											if (crmConfigRefresh)
											{
												CrmConfigRefreshTimer = DateTime.MinValue;
											}
										}
									}
								}
							}
						}
					}
						}
						break;
					case LevelType.Dungeon:
						AllScenarios allScenarios2 = Scenarios[levelType.ToString()];
						// A Dragon boss clear at mission 5 unlocks Spider, mission 7 unlocks Coop,
						// and a Spider clear at mission 5 unlocks Outer. Each is skipped if
						// already unlocked. .Value throws if the scenario index is null.
						if (scenario == missionComp.GetDungeonScenario("Boss_Dragon") && mission == "5")
						{
							int numScenario2 = missionComp.GetDungeonScenarioIndex("Boss_Spider").Value - 1;
							if (allScenarios2.IsScenarioUnlocked(numScenario2))
							{
								break;
							}
							allScenarios2.UnlockScenario(0, numScenario2, true, Difficulty.Normal, true);
							// Listeners receive the zero-based index of the newly opened scenario.
							OnNewScenarioReceived?.Invoke(new NewScenarioEventArgs(levelType, numScenario2));
							CrmConfigRefreshTimer = DateTime.MinValue;
							break;
						}
						if (scenario == missionComp.GetDungeonScenario("Boss_Dragon") && mission == "7")
						{
							if (IsLevelTypeUnlocked(LevelType.Coop))
							{
								break;
							}
							UnlockMode(LevelType.Coop);
							break;
						}
						if (scenario != missionComp.GetDungeonScenario("Boss_Spider") || mission != "5")
						{
							break;
						}
						int numScenario3 = missionComp.GetDungeonScenarioIndex("Boss_Outer").Value - 1;
						if (!allScenarios2.IsScenarioUnlocked(numScenario3))
						{
							allScenarios2.UnlockScenario(0, numScenario3, true, Difficulty.Normal, true);
							OnNewScenarioReceived?.Invoke(new NewScenarioEventArgs(levelType, numScenario3));
							CrmConfigRefreshTimer = DateTime.MinValue;
						}
						break;
					case LevelType.Tower:
					{
						if (IsScenarioCleared(levelType, numScenario, diff))
						{
							// Clearing a tower floor opens the next floor at the same difficulty.
							allScenarios.UnlockScenario(GetNumMissions(levelType, numScenario + 1), numScenario + 1, false, diff, false);
						}
						break;
					}
					case LevelType.Rivals:
					case LevelType.Moba:
					case LevelType.Coop:
						break;
				}
			}
		}

		[FastAccess]
		public async Task<bool> DebugUnlockMobaRequest()
		{
			// When ShouldInvoke is set, the call is forwarded and the remote result is returned;
			// otherwise it runs locally. Non-developers get true with no change.
			var invoker = this.RemoteRequest("DebugUnlockMobaRequest");
			if (invoker.ShouldInvoke)
			{
				return (bool) await invoker.InvokeAsync();
			}

			if(!IsDeveloper)
				return true;

			if (MobaUnlocked)
				return true;

			MobaUnlocked = true;
			await PostTransaction(CancellationToken, true);

			return true;
		}
		
		[FastAccess]
		public async Task<bool> DebugUnlockArenaRequest()
		{
			var invoker = this.RemoteRequest("DebugUnlockArenaRequest");
			if (invoker.ShouldInvoke)
			{
				return (bool) await invoker.InvokeAsync();
			}

			if (!IsDeveloper)
				return true;

			if (ArenaUnlocked)
				return true;

			ArenaUnlocked = true;
			// Arena also needs its game mode initialised before the state is persisted.
			await InitArenaGameMode(CancellationToken);
			await PostTransaction(CancellationToken, true);

			return true;
		}

		[FastAccess]
		public async Task<bool> DebugUnlockCoopRequest()
		{
			var invoker = this.RemoteRequest("DebugUnlockCoopRequest");
			if (invoker.ShouldInvoke)
			{
				return (bool) await invoker.InvokeAsync();
			}

			if (!IsDeveloper)
				return true;

			if (CoopUnlocked)
				return true;

			CoopUnlocked = true;
			await PostTransaction(CancellationToken, true);

			return true;
		}
		
		
		[FastAccess]
        public async Task UpdateClanContribution(string energyId, int energyQty)
        {
            GameClanComponent clanComponent = World.Clan.GetUserComponent<GameClanComponent>(FedId);
            if (clanComponent != null && clanComponent.HasClan) // only apply if player is still in a clan 
            {
                // The converted amount is added locally on every call, even when nothing is
                // posted.
                int clanContributionFromPerkBoost = clanComponent.ConvertEnergy(energyId, energyQty);
                AddClanContribution(clanContributionFromPerkBoost); // increment the contribution locally
                DateTime serverTime = GetServerTime();
                TimeSpan time = serverTime - LastClanContributionUpdate;
                if (time.TotalMinutes > 60) // player has the right to submit a contribution only once every hour 
                {
                    LastClanContributionUpdate = serverTime;
                    // Both the accumulated contribution and the pending clan currency are sent,
                    // then the pending currency is cleared.
                    await clanComponent.PostContribution(this, ClanContributionAmount, World.CancellationToken);
                    await clanComponent.ClanAddCurrency(ClanContributiontoAdd, World.CancellationToken);
                    ClanContributiontoAdd = 0;
                }
            }
        }

		private string SerializeLoadoutStr(List<int> loadout)
		{
			if(loadout == null)
				return string.Empty;
			// For example, [3, 7, 12] gives "3*7*12". An empty list gives an empty string, the
			// same result as null.
			return string.Join("*", loadout);
		}
	}
}
