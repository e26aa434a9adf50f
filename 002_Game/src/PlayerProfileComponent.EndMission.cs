/*
 * Settles a finished mission for the player profile and returns a MissionResult. It marks
 * PreMissionState as cleared, charges energy and speed items, and checks the potion counts
 * reported in args against the allowed loot and current holdings. On success it adjusts potions
 * and builds the rewards: loot tables, event currency, player XP, random gold or gems, and
 * destructible gold. It then records the mission as finished, settles arena or guild war endings,
 * and grants the rewards, either directly or batched into auto-replay inbox mail. Finally it
 * raises OnEndMission, updates action points and posts the transaction. PreMissionState is the
 * shared state read at every step, and any exception becomes an Error status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Util;
using Ixtarex.Sequences;

namespace Game
{

	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
	{
		#region Public Interface
		#region Mission Interface

		/// <summary>
		/// Cleared is tested and set before anything is spent, so a second call for the same
		/// pre-mission state returns InvalidId without charging energy again.
		/// </summary>
		public async Task<MissionResult> EndMission(EndMissionArgs args, CancellationToken ct)
		{
			var result = new MissionResult();
			try
			{
				LevelData preMissionData = null;

				var missionComponent = World.GetGlobalComponent<MissionComponent>();
				if (PreMissionState != null)
				{
					if (PreMissionState.Cleared)
					{
						// An already-cleared state returns at once with no profile changes.
						result.StatusCode = MissionResult.Status.InvalidId;
						return result;
					}

					PreMissionState.Cleared = true;
					PreMissionState.ActionAchievements = args.Achievements;

					// preMissionData stays null when there is no PreMissionState, and every later
					// block that uses it is guarded on that state being present.
					preMissionData = missionComponent.GetLevelData(PreMissionState.LevelType, PreMissionState.Scenario,
						PreMissionState.Mission, true, args.ChampionEventCompletedRounds);
				}

				var gearDataComponent = World.GetGlobalComponent<GearDataComponent>();
				// Picks the difficulty entry matching the one recorded before the mission, or null
				// when there is no level data.
				var difficultyData = preMissionData?.Difficulties.FirstOrDefault(x => x.Level == PreMissionState.Difficulty);

				// Arena and guild war levels are not charged here. Speed stone use costs the
				// difficulty's SpeedStonesQty; otherwise an auto replay costs exactly one
				// SpeedShard.
				if (preMissionData != null && preMissionData.LevelType != LevelType.Arena && preMissionData.LevelType != LevelType.GuildWar)
				{
					SpendEnergy(difficultyData.EnergyId, difficultyData.EnergyQty, Tracking.SpendAction.PLAY, preMissionData.LevelType, preMissionData.Mission, preMissionData.Scenario);
					if (args.UseSpeedStone)
						SpendCurrency(Currency.Type.SpeedStone.ToString(), difficultyData.SpeedStonesQty, Tracking.SpendAction.PLAY, Tracking.Screen.MISSIONS);
					else if (args.IsAutoReplay)
						SpendCurrency(Currency.Type.SpeedShard.ToString(), 1, Tracking.SpendAction.PLAY, Tracking.Screen.MISSIONS);
				}

				// Adding skill lock value for each hero

				foreach (var skillLock in args.SkillLockValueDict)
				{
					// Unknown hero uids are ignored, and values are written only when they differ.
					var hero = GetHero(skillLock.Key);
					if (hero != null && hero.SkillLockValues != skillLock.Value)
					{
						hero.SkillLockValues = skillLock.Value;
					}
				}


				// A champion event with at least one completed round counts as success whatever
				// status was reported; null rounds count as 0.
				if (PreMissionState != null && PreMissionState.LevelType == LevelType.ChampionEvent && (args.ChampionEventCompletedRounds ??0) > 0)
				{
					args.Status = MissionResult.Status.Success;
				}

				// Checking total earned, total spent potions
				if (PreMissionState != null && args.PotionsEarned != null && args.PotionsSpent != null)
				{
                    // Total potions earned across all potion types, used for the limits below.
                    var earnedPotionAmount  = args.PotionsEarned.Sum(pair => pair.Value);

					// No potion may be earned unless RandomLootType has the Potion flag, and at
					// most one potion may be earned per mission. For example, earning {A:1, B:1}
					// sums to 2 and fails.
					if (!PreMissionState.RandomLootType.HasFlag(RandomLootType.Potion) && earnedPotionAmount > 0)
					    args.Status = MissionResult.Status.Failed;
                    else if (earnedPotionAmount > 1)
                        args.Status = MissionResult.Status.Failed;
                    else {
						var currencyDef = metaComponent.GetCurrenciesByCategory(Currency.Type.Potion);
                        
						foreach (var currency in currencyDef)
						{
							var earned = args.PotionsEarned.GetValueOrDefault(currency.Id);
							var spent = args.PotionsSpent.GetValueOrDefault(currency.Id);
                            
                            //buff potion loot
                            PreMissionState.NumberPotionLoot += earned;
                            // The counters grow before the check below, so types processed before
                            // a failing one have already been counted.
                            PreMissionState.NumberPotionUsed += spent;
                            
							// Fails when the amount spent exceeds what was earned plus current
							// holdings, or when a capped currency would end above its maximum.
							// Holding 2, earning 1 and spending 4 gives 4 > 3, so it fails.
							// Holding 9 with a cap of 10, earning 1 gives 10, which is not > 10,
							// so it passes.
							if ((spent > earned + this.GetCurrencyAmount(currency.Id)) || (currency.MaximumAmount > 0 && earned + GetCurrencyAmount(currency.Id) - spent > currency.MaximumAmount))
                            {
								args.Status = MissionResult.Status.Failed;
								break;
							}
						}
					}
				}

				// Arena or guild war handling below may still overwrite this status.
				result.StatusCode = args.Status;

				var team = new List<HeroDef>();

				if (args.Status == MissionResult.Status.Success)
				{
					result.CompletedRounds = args.ChampionEventCompletedRounds;

					if (PreMissionState != null) 
					{
						// Applies the net change per potion type: a surplus is added as ADVENTURE
						// income and a deficit is spent.
						foreach (var currency in metaComponent.GetCurrenciesByCategory(Currency.Type.Potion))
						{
							var count = (args.PotionsEarned?.GetValueOrDefault(currency.Id) ?? 0) - (args.PotionsSpent?.GetValueOrDefault(currency.Id) ?? 0);
							if (count > 0)
							{
								AddCurrency(currency.Id, 
									count, 
									Tracking.IncomeSource.ADVENTURE,
                                    false
								);

							}
							else if (count < 0)
							{
                                SpendCurrency(currency.Id,
                                    -count,
                                    Tracking.SpendAction.BUY,
                                    Tracking.Screen.MISSIONS);
                            }
						}

						// The team collected here receives Exp rewards through Give later.
						PreMissionState.CurrentTeam.ForEach(x =>
						{
							team.Add(GetHero(x));
						});


						if (difficultyData != null)
						{
							// Loot and XP are granted only on repeatable levels or on the first
							// completion of this difficulty.
							if (preMissionData.IsRepeatable || !IsMissionCompleted (PreMissionState.LevelType, PreMissionState.Scenario, PreMissionState.Mission, PreMissionState.Difficulty)) {
								foreach (var table in difficultyData.LootTables)
								{
									var reward = table.GetReward(this, gameDatabase, gearDataComponent);
									if (reward != null)
									{
										// Exp rewards are dropped when a speed stone was used.
										if (args.UseSpeedStone && reward.Id == Currency.Type.Exp.ToString())
										{
											continue;
										}
										reward.Source = GetTrackingIncomeSourceFromLevelType(preMissionData.LevelType);
										reward.DifficultyGroup = preMissionData.DifficultyGroup;
										reward.LvlType = preMissionData.LevelType;
										reward.Mission = preMissionData.Mission;

										result.Rewards.Add(reward);
									}
								}
								
								AddEventCurrencyRewards(result.Rewards, PreMissionState.LevelType, PreMissionState.Scenario, PreMissionState.Mission, PreMissionState.Difficulty);




								// Player XP equals the energy cost, doubled from player level 6
								// on. An energy cost of 8 at level 6 gives 16.
								int playerExpMultiplier = GetPlayerLevel() >= 6 ? 2 : 1;

								AddPlayerXP(difficultyData.EnergyQty * playerExpMultiplier);
							}
						}


						if (difficultyData?.RandomLootData != null)
						{

							// Collected fractions are forced into [0, 1] before they scale any
							// gold.
							args.RandomLootPercentageCollected = GameMath.Clamp01(args.RandomLootPercentageCollected);
							args.DestructibleLootPercentageCollected = GameMath.Clamp01(args.DestructibleLootPercentageCollected);

							// The bonus gold is based on the Soft currency already in the rewards
							// from loot tables and event currency.
							var totalGoldReward = result.Rewards.Where(x=>x.Id == Currency.Type.Soft.ToString()).Sum(x=>x.Amount);

							if (PreMissionState.RandomLootType != RandomLootType.None)
							{
								// The Goblin flag selects the goblin share, otherwise the chest
								// share applies. With 1000 base gold, 0.5 collected and a 0.2
								// share, the bonus is floor(100) = 100.
								float percentageRandomLootGold = args.RandomLootPercentageCollected * (PreMissionState.RandomLootType.HasFlag(RandomLootType.Goblin)
									? difficultyData.RandomLootData.PercentageOfGoldRewardInGoblin
									: difficultyData.RandomLootData.PercentageOfGoldRewardInChest);

								int randomGoldReward = GameMath.FloorInt(totalGoldReward * percentageRandomLootGold);
								if (randomGoldReward > 0)
								{
									var reward = new CurrencyReward();
									reward.Id = Currency.Type.Soft.ToString();
									reward.Amount = randomGoldReward;
									reward.Source = GetTrackingIncomeSourceFromLevelType(preMissionData.LevelType);
									reward.DifficultyGroup = preMissionData.DifficultyGroup;
									reward.LvlType = preMissionData.LevelType;
									reward.Mission = preMissionData.Mission;
									reward.TypeLoot = PreMissionState.RandomLootType;
									reward.IsDestructibleLoot = false;
									reward.IsKillOrOpen = args.RandomLootPercentageCollected >= 1.0f;
									result.Rewards.Add(reward);
								}

							
								// Gems require full collection and the Gems flag. The amount is
								// drawn uniformly from min to max inclusive, and a roll of 0 adds
								// nothing.
								if (PreMissionState.RandomLootType.HasFlag(RandomLootType.Gems) &&  args.RandomLootPercentageCollected >= 1.0f)
								{
									var min = PreMissionState.RandomLootType.HasFlag(RandomLootType.Goblin) ? difficultyData.RandomLootData.MinimumNumberOfGemsInGoblin : difficultyData.RandomLootData.MinimumNumberOfGemsInChest;
									var max = PreMissionState.RandomLootType.HasFlag(RandomLootType.Goblin) ? difficultyData.RandomLootData.MaximumNumberOfGemsInGoblin : difficultyData.RandomLootData.MaximumNumberOfGemsInChest;
									var randomGems = GachaRandom.NonDeterministic.Next(min, max + 1);
									if (randomGems > 0)
									{
										var reward = new CurrencyReward();
										reward.Id = Currency.Type.Hard.ToString();
										reward.Amount = randomGems;
										reward.TypeLoot = PreMissionState.RandomLootType;
										reward.IsDestructibleLoot = false;
										reward.IsKillOrOpen = args.RandomLootPercentageCollected >= 1.0f;
										reward.Source = GetTrackingIncomeSourceFromLevelType(preMissionData.LevelType);
										reward.DifficultyGroup = preMissionData.DifficultyGroup;
										reward.LvlType = preMissionData.LevelType;
										reward.Mission = preMissionData.Mission;
										result.Rewards.Add(reward);
									}
								}
							}
                            
							// Destructible gold applies whatever the RandomLootType and uses the
							// same base total, so the random gold just added does not raise it.
							float percentageDestructiblesLootGold = args.DestructibleLootPercentageCollected * difficultyData.RandomLootData.PercentageOfGoldRewardInDestructibles;
							int rewardGold = GameMath.FloorInt(totalGoldReward * percentageDestructiblesLootGold);
							if (rewardGold > 0)
							{
								var reward = new CurrencyReward();
								reward.Id = Currency.Type.Soft.ToString();
								reward.Amount = rewardGold;
								reward.Source = GetTrackingIncomeSourceFromLevelType(preMissionData.LevelType);
								reward.DifficultyGroup = preMissionData.DifficultyGroup;
								reward.LvlType = preMissionData.LevelType;
								reward.Mission = preMissionData.Mission;
								reward.TypeLoot = RandomLootType.None;
								reward.IsDestructibleLoot = true;
								result.Rewards.Add(reward);
							}
						}

						World.GetGlobalComponent<MissionComponent>().Rewards = result.Rewards;
						PreMissionState.Cleared = true;

						// Progress is recorded unless DebugProgressionUnlocked is set, and
						// cancellation is checked once the await returns.
						if (!DebugProgressionUnlocked)
						{
							await SetMissionFinished(PreMissionState.LevelType, PreMissionState.Scenario, PreMissionState.Mission, PreMissionState.Difficulty, ct);
							ct.ThrowIfCancellationRequested();
						}
					}
				}

				if (PreMissionState?.LevelType == LevelType.Arena)
				{
					// A non-success arena ending returns at once, before rewards are given,
					// OnEndMission runs or the transaction is posted.
					var status = await EndArenaMission(ct, args.Status);
					ct.ThrowIfCancellationRequested();
					if (status != MissionResult.Status.Success)
					{
						result.StatusCode = status;
						return result;
					}
				}
				else if (PreMissionState?.LevelType == LevelType.GuildWar)
				{
					// Exactly two round results are passed, with missing entries defaulting to
					// false. The result is replaced by the one EndGuildwarMission returns, so the
					// reward loop below uses its rewards.
					var roundResults = new List<bool>();
					roundResults.Add((args.GuildWarRoundResults.ElementAtOrDefault(0)));
					roundResults.Add((args.GuildWarRoundResults.ElementAtOrDefault(1)));
					result = await EndGuildwarMission(roundResults, args.GuildWarDeathCount);

					ct.ThrowIfCancellationRequested();
					result.GuildWarRoundResults = args.GuildWarRoundResults;
					result.GuildWarDeathCount = args.GuildWarDeathCount;
					if (result.StatusCode != MissionResult.Status.Success)
						return result;

				}
				if(args.Status == MissionResult.Status.Success && PreMissionState != null)
				{
					// preMissionData is set here because PreMissionState is non-null.
					if(preMissionData.LevelType == LevelType.Arena)
					{
						//Cap the rewards levels
						var arenaReward = result.Rewards.Find (l => l.Id == Currency.Type.Rating.ToString());
						// The Rating amount is replaced with the league's CurrencyWon for the
						// server rank and the starting score plus K_Rating.
						if (arenaReward != null) {
							ArenaTableComponent arenaTable = World.GetGlobalComponent<ArenaTableComponent> ();
							int arenaRank = await GetArenaRankServer (ct);
							var info = arenaTable.GetLeagueInfo(this, EventType.Arena, arenaRank, MyArenaScoreAtStart + arenaTable.K_Rating);
							arenaReward.Amount = info.CurrencyWon;
						}
					}
					// IAP_BUNDLE rewards take the source of the nearest earlier non-bundle reward,
					// or the default if none came before, and they take the level's mission data.
					TrackingSource previousSource = default(TrackingSource);
					foreach (var levelReward in result.Rewards)
					{
						//Store Source
						if (levelReward.Source != Tracking.IncomeSource.IAP_BUNDLE)
							previousSource = levelReward.Source;
						else
						{
							levelReward.Source = previousSource;

							levelReward.Mission = preMissionData.Mission;
							levelReward.DifficultyGroup = preMissionData.DifficultyGroup;
							levelReward.LvlType = preMissionData.LevelType;
						}


						// In auto replay, Exp goes straight to the team. Other positive rewards
						// are collected into one inbox mail per reward id, tracked in
						// _autoReplayMessages. Zero amounts fall through to a direct Give.
						if (args.IsAutoReplay && levelReward.Amount > 0)
						{
							if (levelReward.Id == Currency.Type.Exp.ToString())
								levelReward.Give(this, team);
							else
							{
								InboxMessage mail = null;
								if (levelReward.Id != null)
								{
									var messageId = _autoReplayMessages.GetValueOrDefault(levelReward.Id, "");
									if (!string.IsNullOrEmpty(messageId))
										mail = GetMessage(messageId);
									if (mail != null)
									{
										// Only the first reward line of an open mail grows. A
										// claimed or deleted mail is dropped so that a fresh one
										// is created.
										if (mail.Status != InboxMessage.ClaimResult.Claimed && mail.Status != InboxMessage.ClaimResult.Deleted)
											mail.Rewards[0].Amount += levelReward.GetAmount(this, true);
										else
											mail = null;
									}
								}


								if (mail == null)
								{
									mail = new InboxMessage(InboxMessage.Category.Inbox, new InboxMessage.LocInfo("menu.teamselection_auto_replay"), new InboxMessage.LocInfo("menu.teamselection_auto_replay"), null, InboxMessage.Sender.Ixtarex.ToString(), 99);
									if (levelReward.Id != null)
										_autoReplayMessages[levelReward.Id] = mail.Id;
									// The stored reward is a Clone, so the mail does not share the
									// object in result.Rewards.
									mail.Rewards.Add(levelReward.Clone());
									AddMessage(mail);
								}
							}

						}
						else
							levelReward.Give(this, team);
					}
				}

				if (PreMissionState != null)
				{
					try
					{
						// Exceptions from subscribers are swallowed so they cannot turn the result
						// into an Error or skip the action points and the transaction post.
						OnEndMission?.Invoke(this, PreMissionState, result.Rewards, args.Status, args.UseSpeedStone);
					}
					catch (Exception)
					{
					}
				}

				if (PreMissionState != null)
				{
					if (args.Status == MissionResult.Status.Success && !string.IsNullOrEmpty(args.TutoFailId))
						TutorialSection.StartingStep = args.TutoFailId;

					if (PreMissionState.LevelType == LevelType.Dungeon)
					{
						// Every attempt logs a "false_" entry, and a success logs an extra "true_"
						// entry. Dungeon keys include mission and scenario, and campaign keys
						// include difficulty.
						UpdateActionPoints(PointActions.PlayingBossBattle, $"false_{PreMissionState.Mission}_{PreMissionState.Scenario}");

						if (args.Status == MissionResult.Status.Success)
							UpdateActionPoints(PointActions.PlayingBossBattle, $"true_{PreMissionState.Mission}_{PreMissionState.Scenario}");
					}
					else if (PreMissionState.LevelType == LevelType.Tower)
					{
						UpdateActionPoints(PointActions.PlayingUltimateBlitzBattle, $"false");

						if (args.Status == MissionResult.Status.Success)
							UpdateActionPoints(PointActions.PlayingUltimateBlitzBattle, $"true");
					}
					else if (PreMissionState.LevelType == LevelType.Mission)
					{
						UpdateActionPoints(PointActions.PlayingSoloCampaignMission, $"false_{PreMissionState.Difficulty}");

						if (args.Status == MissionResult.Status.Success)
							UpdateActionPoints(PointActions.PlayingSoloCampaignMission, $"true_{PreMissionState.Difficulty}");
					}
				}
				// Runs last, and only on paths that did not return early.
				await PostTransaction(ct, true);
			}
			catch (Exception ex)
			{
				result.StatusCode = MissionResult.Status.Error;
				// The message carries the stack trace so the caller can report where the failure
				// happened.
				result.ErrorMessage = ex.Message + "\n" + ex.StackTrace;
			}
			return result;
		}
        #endregion
        #region IRequestResponseHandler.BeginActivityWithRequest
        /// <summary>
        /// Callback form: awaits the task version and always invokes the callback with a result,
        /// turning any escaping exception into an Error status.
        /// </summary>
        public async Task EndMission(EndMissionArgs args, CancellationToken ct, Action<MissionResult> callback)
        {
            MissionResult result;
            try
            {
                result = await EndMission(args, ct);
            }
            catch (Exception e)
            {
                result = new MissionResult()
                {
                    StatusCode = MissionResult.Status.Error,
                    ErrorMessage = e.Message + "\n" + e.StackTrace
                };
            }
            callback.Invoke(result);
        }
        #endregion
        #endregion
    }
}
