/*
 * Handles a player's guild war matchups on the server: toggling auto-matchup together with a
 * checked offensive bench, choosing an opponent clan from leaderboard entries, and ending an
 * active matchup early. The toggle and early-end paths change guild war state only inside
 * RunGuildwarServerTask callbacks, where the callback returns whether it changed that state.
 * Matchmaking filters leaderboard entries, ranks them by configured penalties, then looks up
 * opponent clans in that order until one has a usable defense bench.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Collections;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.Leaderboard;
using Ixtarex.Logs;

namespace Game
{
	public partial class PlayerProfileComponent : MainProfileComponent
	{
		async Task<StartMatchupResponse> SetAutoStartMatchupRequest(bool enable_automatchup, List<string> offensive_bench)
		{
			// When ShouldInvoke is set, the call is forwarded with the same arguments and its
			// result is cast; otherwise the work below runs here.
			var request = this.RemoteRequest("SetAutoStartMatchupRequest");
			if (request.ShouldInvoke)
			{
				return (StartMatchupResponse)await request.InvokeAsync(enable_automatchup, offensive_bench);
			}
			else
			{
				var response = new StartMatchupResponse();
				try
				{
					var clanCmp = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);
					
					// The order of checks sets the status: a missing clan gives NotAClanMember
					// before the promotion check is reached.
					if (clanCmp == null || clanCmp.Clan == null)
					{
						response.SubStatus = StartMatchupResponse.StartMatchupStatus.NotAClanMember;
						return response;
					}
					if (!clanCmp.CanStartGuildwarMatchup())
					{
						response.SubStatus = StartMatchupResponse.StartMatchupStatus.PromotionNeeded;
						return response;
					}
					// Declared outside the callback so that the bench check result written inside
					// it can still be read after the task returns.
					var verify_status = StartMatchupResponse.StartMatchupStatus.Success;
					var servInfo = await RunGuildwarServerTask(async lambda_info => {
						if (lambda_info == null) return false;
						bool changed = false;
						// The flag is only rewritten when it differs from the requested value, so
						// an unchanged flag does not by itself mark the info as changed.
						if (lambda_info.IsAutoMatchupEnabled() != enable_automatchup)
						{
							EnableAutomatchup(lambda_info, enable_automatchup);
							changed = true;
						}
						var start_matchup_error = await VerifyOffBench(offensive_bench, lambda_info, clanCmp);
						verify_status = start_matchup_error;
						// When the check succeeds but the bench already matches, the else branch
						// runs and still sets SubStatus to Success.
						if (start_matchup_error == StartMatchupResponse.StartMatchupStatus.Success
							&& (lambda_info.NextOffBench == null || !lambda_info.GetOffensiveBench().SequenceEqual(offensive_bench)))
						{
							// A copy is stored, so later edits to the caller's list do not reach
							// NextOffBench.
							lambda_info.NextOffBench = new List<string>(offensive_bench);
							changed = true;
						}
						else
						{
							response.SubStatus = start_matchup_error;
						}
						// Tells the server task whether the info was modified.
						return changed;
					});
					// A null result leaves SubStatus as whatever the lambda set. Otherwise it is
					// set to the bench verification status from the lambda.
					if (servInfo == null)
					{
						return response;
					}
					response.SubStatus = verify_status;
				}
				catch (Exception) { }
				// Any exception raised above is caught, and the response returns with whatever
				// SubStatus had been set so far.
				return response;
			}
		}
		async Task<ResponseMatchmaking> GuildwarMatchmaking(string myClanId, GuildwarInfo info, LeaderboardData leaderboardData, string cheat_force_clan_name, bool safety)
		{
			var ret = new ResponseMatchmaking();
			if (leaderboardData == null)
			{
				return ret;
			}
			// Runs at most once, because the retry passes safety as false.
			if (safety && (leaderboardData.myEntry == null || leaderboardData.entries.Count == 0))
			{
				//Special condition => We have not been saved on the leaderboards, try to do it now
				await PostLeaderboardGuildwarServer(info, GW_IsGhost);
				await Task.Delay(150);
				return await GuildwarMatchmaking(myClanId, info, leaderboardData, cheat_force_clan_name, false);
			}

			var lastMatchedClans = info.GetPreviousMatchedClanId(GameCrmComponent.GuildwarMatchesRecentIgnoreSize(this));
			// Without an own entry, the clan id stands in as the credential, the rank is -1 and
			// the score is 0.
			var myCredential = leaderboardData.myEntry?.Data?.SafeGetString("credential") ?? myClanId;
			var myRank = leaderboardData.myEntry?.Rank ?? -1;
			var myScore = leaderboardData.myEntry?.Score ?? 0;
			var rankPriorityBorder = GameCrmComponent.GuildwarMatchesPriorityRank(this);
			var scorePriorityBorder = GameCrmComponent.GuildwarMatchesPriorityScore(this);
			var rankOffPriority = GameCrmComponent.GuildwarOffRankPriority(this);
			var alreadyMatchedOffPriority = GameCrmComponent.GuildwarAlreadyMatchedPriority(this);
			var iBadMatch = GameCrmComponent.GuildwarBadMatchPriority(this);
			GetServerTime();
			var dev = this.World.IsDev();

			var sortedPool = new List<GuildwarMatchmakingData>();
			foreach (var iteratedEntry in leaderboardData.entries)
			{
				var credentials = iteratedEntry.Data.SafeGetString("credential", "");
				if (credentials == myCredential)
				{
					continue;
				}
				var displayName = iteratedEntry.Data.SafeGetString("display_name", "");
				var isGhost = iteratedEntry.Data.SafeGetString("_ghost", "");
				// Outside dev this is fixed to "v1", so only the _ghost flag can exclude an entry.
				var devVersion = dev ? iteratedEntry.Data.SafeGetString("_dev_version", "") : "v1";
				var forceLoading = dev && !string.IsNullOrEmpty(cheat_force_clan_name) && displayName.ToLower() == cheat_force_clan_name.ToLower();
				// An entry is kept if it is forced by name, or if it has no ghost flag and its dev
				// version is "v1".
				if (!forceLoading && !(string.IsNullOrEmpty(isGhost) && devVersion == "v1"))
				{
					continue;
				}

				var addInfo = new GuildwarMatchmakingData();
				addInfo.ClanId = credentials;
				addInfo.LastMatches = iteratedEntry.Data.SafeGetDateTime("_lastMatches");
				addInfo.Rank = iteratedEntry.Rank;
				addInfo.Score = iteratedEntry.Score;
				addInfo.ClanName = displayName;
				addInfo.Priority = 0;
				// Both gaps must exceed their borders. Example: with borders 10 and 500, my rank 5
				// and score 1000, an entry at rank 30 and score 1200 gets no penalty, because its
				// score gap of 200 is within 500.
				if (GameMath.Abs(myRank - addInfo.Rank) > rankPriorityBorder && GameMath.Abs(myScore - addInfo.Score) > scorePriorityBorder)
				{
					addInfo.Priority += rankOffPriority;
				}
				if (lastMatchedClans.Contains(credentials))
				{
					addInfo.Priority += alreadyMatchedOffPriority;
				}
				sortedPool.Add(addInfo);
				// A forced clan is returned at once and skips the opponent clan checks below.
				if (forceLoading)
				{
					ret.matchFound = sortedPool[sortedPool.Count - 1];
					return ret;
				}
			}
			if (sortedPool.Count == 0)
			{
				return ret;
			}

			var clanCmp = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);
			GuildwarMatchmakingData badMatchBackup = null;
			// A lower priority is better; ties go to the clan whose last match is older. Only the
			// configured number of entries is probed.
			sortedPool = sortedPool.OrderBy(x => x.Priority).ThenBy(x => x.LastMatches).Take(GameCrmComponent.GuildwarMatchesProcessSize(this)).ToList();
			foreach (var iteratedEntry in sortedPool)
			{
				ret.searchCount++;
				var clanResult = await clanCmp.GetClan(World.CancellationToken, iteratedEntry.ClanId);
				var searchOppClan = clanResult?.Clan;
				if (searchOppClan != null)
				{
					var oppInfo = this.GetOpponentGuildwarInfoServer(searchOppClan);
					// Opponents are only considered if they have a non-empty defense bench and the
					// same ActiveIndex as ours.
					if (oppInfo?.DefBench != null && oppInfo.DefBench.Count != 0 && oppInfo.ActiveIndex == info.ActiveIndex)
					{
						if (oppInfo.HasActiveDefense())
						{
							// The first opponent that already has an active defense is kept as a
							// fallback, and the search goes on.
							if (badMatchBackup == null)
							{
								badMatchBackup = iteratedEntry;
							}
							//Matchup exists, continue lookup
						}
						else
						{
							// Example: with iBadMatch 100, a fallback at priority 0 and this entry
							// at 100, the entry is rejected. The loop still stops, and the
							// fallback is used below.
							if (badMatchBackup != null && badMatchBackup.Priority < iBadMatch && iteratedEntry.Priority >= iBadMatch)
							{
								//Bad match, not good enough
							}
							else
							{
								ret.matchFound = iteratedEntry;
							}
							break;
						}
					}
				}
			}
			// The fallback is also used when no opponent without an active defense was reached.
			if (ret.matchFound == null || !ret.matchFound.IsValid())
			{
				if (badMatchBackup != null)
				{
					ret.matchFound = badMatchBackup;
				}
			}
			return ret;
		}
		async Task<PrematuredEndMatchupResponse> PrematuredEndMatchupRequest(bool cheat, bool forVictory)
		{
			var response = new PrematuredEndMatchupResponse();
			try
			{
				string opp_clan_id = null;
				int matchup_id = 0;
				var victory_triggered = false;
				var setBack = await RunGuildwarServerTask(async lambda_info => {
					// Checks run in order: disqualified, no active matchup, too soon (skipped by
					// cheat), then a victory mismatch. Each one returns false, so the info is not
					// changed.
					if (lambda_info != null && lambda_info.IsDisqualified())
					{
						response.SubStatus = PrematuredEndMatchupResponse.EndMatchupStatus.Disqualified;
						return false;
					}
					if (lambda_info == null || !lambda_info.IsMatchupActive())
					{
						response.SubStatus = PrematuredEndMatchupResponse.EndMatchupStatus.AlreadyOver;
						return false;
					}
					if (!lambda_info.CanPrematuredEndMatchup() && !cheat)
					{
						response.SubStatus = PrematuredEndMatchupResponse.EndMatchupStatus.ToSoon;
						return false;
					}
					//If we have no OR Loss but must enter victory, ask the user if it was really a defeat (Bad battle but no ones knows)
					response.Victory = lambda_info.MatchupInfo.IsDefeated();
					if (response.Victory != forVictory && !cheat)
					{
						response.SubStatus = PrematuredEndMatchupResponse.EndMatchupStatus.VictoryError;
						return false;
					}
					opp_clan_id = lambda_info.MatchupInfo.MatchupClanId;
					matchup_id = lambda_info.MatchupInfo.MatchupId;
					// Victory is checked before ApplyMatchupOver clears the matchup state.
					victory_triggered = lambda_info.CheckVictory(cheat);
					lambda_info.ApplyMatchupOver();
					// If auto-matchup was on, it is enabled again after the matchup closes.
					if (lambda_info.IsAutoMatchupEnabled())
					{
						EnableAutomatchup(lambda_info, true);
					}
					return true;
				});
				if (setBack == null)
				{
					return response;
				}
			}
			catch (Exception) { }
			return response;
		}
	}
}
