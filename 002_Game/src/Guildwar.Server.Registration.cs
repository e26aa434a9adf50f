/*
 * Handles a player's guild-war defense setup and clan guild-war registration requests, reporting
 * each outcome as a SubStatus on the response object. Both request methods first check
 * RemoteRequest and, when ShouldInvoke is set, forward the call with the same arguments; otherwise
 * they run locally. SetGuildwarDefenseRequest validates two hero teams and stores them as two
 * loadouts. GuildwarRegisterRequest validates a bench of clan member ids, fetches their profiles
 * through GetBatchProfilesForGuildwar, drops members who left the clan, then applies the change
 * inside RunGuildwarServerTask. Exceptions are caught, and only in dev mode do they set
 * DevModeException.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;
using Ixtarex.DeltaDNA;

namespace Game
{
	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, Ixtarex.Aspects.IFastAccess
	{
		public async Task<GuildwarDefenseResponse> SetGuildwarDefenseRequest(List<int> heroesId, int leaderTraitIdx, List<int> heroesId2, int leaderTraitIdx2)
		{
			var remoteRequest = this.RemoteRequest();
			// When ShouldInvoke is true the remote result is returned as is, and none of the local
			// checks below run.
			if (remoteRequest.ShouldInvoke)
			{
				return (GuildwarDefenseResponse)await remoteRequest.InvokeAsync(heroesId, leaderTraitIdx, heroesId2, leaderTraitIdx2);
			}
			var response = new GuildwarDefenseResponse { };
			try
			{
				// Read before the loadouts are written, so it reflects the state before this call,
				// and it decides whether the clan server is updated afterwards.
				var promotion_needed = !IsGuildwarUnlockAndHaveDefense();

				// Each team must hold 1 to 3 heroes. For example, counts 3 and 4 fail with
				// InvalidChampionCount before anything is saved.
				if (heroesId == null || heroesId.Count == 0 || heroesId.Count > 3 || heroesId2 == null || heroesId2.Count == 0 || heroesId2.Count > 3)
				{
					response.SubStatus = GuildwarDefenseResponse.GuildwarDefenseStatus.InvalidChampionCount;
					return response;
				}
				var hs = new List<int>();
				// Both teams share one seen-list, so an id in both teams counts as a duplicate.
				// For example, [5,7] and [7] fails on the second 7.
				foreach(var list in new List<List<int>> { heroesId, heroesId2 })
				foreach(var x in list)
				{
					if (hs.Contains(x))
					{
						response.SubStatus = GuildwarDefenseResponse.GuildwarDefenseStatus.DuplicateChampion;
					    return response;
					}
				    hs.Add(x);

					var h = GetHero(x);
					// Checks run per hero in order, so a duplicate found earlier is reported
					// instead of this status.
					if (gameDatabase.GetHeroData(h.HeroID).CanBeUsedInCombat == false)
					{
						response.SubStatus = GuildwarDefenseResponse.GuildwarDefenseStatus.InvalidChampion;
						return response;
					}
				}
				// This reads the second loadout before SetLoadout overwrites it below, so it tests
				// whether that team was empty beforehand.
				if( GetSimplifiedLoadoutHero(GuildwarDefenseLoadoutName2, false, false).Count == 0 )
				{
					RefreshClanMemberInfo = DateTime.MinValue;
				}
				SetLoadout(GuildwarDefenseLoadoutName, heroesId, string.Empty, leaderTraitIdx);
				SetLoadout(GuildwarDefenseLoadoutName2, heroesId2, string.Empty, leaderTraitIdx2);
				response.SubStatus = GuildwarDefenseResponse.GuildwarDefenseStatus.Success;

				// Only a player who lacked an unlocked guild war with a defense before this call
				// is pushed to the clan server.
				if (promotion_needed)
				{
					var clanCmp = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);
					await clanCmp.UpdatePlayerInClanServer(World.CancellationToken, this);
				}

				OnGuildwarDefenseSet?.Invoke(this, heroesId, heroesId2);

                // SubStatus is already Success here, so if PostTransaction throws outside dev
                // mode, the caller still receives Success.
                await PostTransaction(World.CancellationToken);
            }
            catch (Exception)
			{
				if (World.IsDev())
					response.SubStatus = GuildwarDefenseResponse.GuildwarDefenseStatus.DevModeException;
			}
			return response;
		}

		public async Task<GuildwarRegisterResponse> GuildwarRegisterRequest(List<string> defensive_bench, bool registration, bool using_cheat, bool enable_automatchup)
		{
			var remoteRequest = this.RemoteRequest();
			if (remoteRequest.ShouldInvoke)
			{
				return (GuildwarRegisterResponse)await remoteRequest.InvokeAsync(defensive_bench, registration, using_cheat, enable_automatchup);
			}
			var response = new GuildwarRegisterResponse() { };
			// Preset so that early returns without their own status report it: cheat use outside
			// dev, no clan, or a null server task result.
			response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.DevModeException;
			try
			{
				var clanCmp = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);

				if (using_cheat && !World.IsDev())
				{
					return response;
				}
				// The bench size limits come from GameCrmComponent for this player and are checked
				// again after departed members are removed.
				if (defensive_bench == null || defensive_bench.Count < GameCrmComponent.GuildwarBenchSizeMin(this) || defensive_bench.Count > GameCrmComponent.GuildwarBenchSizeMax(this))
				{
					response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.InvalidBenchSize;
					return response;
				}
				if (clanCmp?.Clan == null)
				{
					return response;
				}
				var names = new List<string>();
				foreach(var credential in defensive_bench)
				{
					// Every id must belong to the player's clan and appear only once.
					if (clanCmp.Clan.GetMember(credential) == null || names.Contains(credential))
					{
						response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.InvalidMember;
						return response;
					}
				    names.Add(credential);
				}
				var info_list = await GetBatchProfilesForGuildwar(string.Join(",", defensive_bench), clanCmp.Clan.Id);

				// This removes ids from the caller's list in place. Ids with no returned profile
				// stay and then fail the count check. For example, a bench of 5 with one departed
				// member leaves 4, which must still meet the minimum.
				defensive_bench.RemoveAll(x => info_list.Find(y => y.FedId == x)?.HaveLeftClan ?? false);
				info_list.RemoveAll(x => x.HaveLeftClan);
				if (defensive_bench.Count < GameCrmComponent.GuildwarBenchSizeMin(this))
				{
					response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.InvalidMember;
					return response;
				}
				// The counts must match exactly, so a missing profile or an extra one rejects the
				// request.
				if (info_list.Count != defensive_bench.Count || info_list.Any(x => !x.IsValidForRegistration()))
                {
                    response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.InvalidMember;
                    return response;
                }
                // Each false return from the lambda first sets a specific SubStatus. A null result
                // below returns the response with whatever status it holds.
                var info = await RunGuildwarServerTask((lambda_info) =>
				{
					if (lambda_info.IsDisqualified())
					{
						response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.Disqualified;
						return Task.FromResult(false);
					}

					if (registration)
					{
						if (lambda_info.IsSeasonActive())
						{
							response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.AlreadyRegister;
							return Task.FromResult(false);
						}
						if(clanCmp.CanRegisterGuildwar() == false)
						{
							response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.PromotionNeeded;
							return Task.FromResult(false);
						}
						// A cheat call skips the registration-window check. Cheats were already
						// limited to dev mode above.
						if (!using_cheat && lambda_info.GetStatus() != GuildwarStatus.Register)
						{
							response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.CannotRegisterAtThisMoment;
							return Task.FromResult(false);
						}
					}
					else
					{
						if (clanCmp.CanEditGuildwarBench() == false)
						{
							response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.PromotionNeeded;
							return Task.FromResult(false);
						}
						// A bench edit may not exceed the bench size fixed for the current season.
						if (defensive_bench.Count > lambda_info.BenchSeasonSize)
						{
							response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.InvalidBenchSize;
							return Task.FromResult(false);
						}
					}

					// Registration enters the bench into the season, while an edit only stores a
					// copy as NextOffBench.
					if (registration)
						lambda_info.RegisterForSeason(defensive_bench);
					else
						lambda_info.NextOffBench = new List<string>(defensive_bench);

					EnableAutomatchup(lambda_info, enable_automatchup);

					return Task.FromResult(true);

				}, true, true);

				if (info == null)
				{
					return response;
				}
				// Only a new registration posts to the guild-war leaderboard.
				if (registration)
					await PostLeaderboardGuildwarServer(info, GW_IsGhost);

				response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.Success;
				response.ChatInfo = new ResponseChatInfo
				{
					message = "guildwar.clan_registration",
					data = {
						"playerName:" + PlayerName
					}
				};
			}
			catch (Exception)
			{
				if (World.IsDev())
					response.SubStatus = GuildwarRegisterResponse.GuildwarRegisterStatus.DevModeException;
			}
			return response;
		}

		public async Task<List<OpponentMatchupInfo>> GetBatchProfilesForGuildwar(string credentials, string clan_id)
		{
			var info_list = new List<OpponentMatchupInfo>();
			// An empty id string returns an empty list without calling storage.
			if (string.IsNullOrEmpty(credentials))
				return info_list;

			// These are the eleven profile paths requested from storage; the PlayerName path is
			// listed twice.
			var InList = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}",
				"_dhc.ArenaDefense.ArenaScore",
				"_dhc.snapshot.FedId",
				"_dhc.snapshot.PlayerName",
				"_dhc.snapshot.Level",
				"_dhc.snapshot.Avatar",
				"clan",
				"pending_clan.id",
				"_dhc.snapshot.PlayerName",
				"_dhc.GuildwarDefense.HeroesDefenseList",
				"_dhc.GuildwarDefense.HeroesDefenseList2",
				"fed_id");
			var response = await Session.GetService<Ixtarex.OnlinePlatform.StorageService>().GetBatchProfiles(credentials, InList, World.CancellationToken);
			var jsons = JsonConvert.DeserializeObject<List<JObject>>(response);
			foreach (var json in jsons)
			{
				// HaveLeftClan is false if either the clan or the pending clan matches clan_id, so
				// pending members still count. A missing ArenaScore defaults to 1000.
				var member_info = new OpponentMatchupInfo()
				{
					FedId = (json.SelectToken("_dhc.snapshot.FedId"))?.ToObject<string>()??string.Empty,
					PlayerName = (json.SelectToken("_dhc.snapshot.PlayerName"))?.ToObject<string>()??string.Empty,
					Defense1 = (json.SelectToken("_dhc.GuildwarDefense.HeroesDefenseList"))?.ToObject<List<LoadoutDataSimplified>>(),
					Defense2 = (json.SelectToken("_dhc.GuildwarDefense.HeroesDefenseList2"))?.ToObject<List<LoadoutDataSimplified>>(),
					HaveLeftClan = ((json.SelectToken("clan"))?.ToObject<string>()??string.Empty) != clan_id && ((json.SelectToken("pending_clan.id"))?.ToObject<string>()??string.Empty) != clan_id,
					ArenaScore = (json.SelectToken("_dhc.ArenaDefense.ArenaScore"))?.ToObject<int>()??1000,
				};

				// A profile with no snapshot FedId gets a prefixed id that matches no bench entry.
				// Marking it as left removes it from info_list in the caller, so the counts there
				// differ.
				if( string.IsNullOrEmpty(member_info.FedId))
				{
					member_info.FedId = "fed_id:" + (json.SelectToken("fed_id"))?.ToObject<string>()??string.Empty;
					member_info.HaveLeftClan = true;
				}

				info_list.Add(member_info);
			}
			return info_list;
		}
	}
}
