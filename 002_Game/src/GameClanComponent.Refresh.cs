/*
 * Refreshes clan data and pushes it to the server. It fetches extra profile data for all members
 * and derives each member's restriction and chat-unlock flags. It adds a last-login stamp to the
 * local member's custom fields, posts the daily battle rating to a leaderboard, and merges score
 * and rating changes into one clan update. RefreshGuildMemberInfo and UpdateClanServerBR do
 * nothing unless HasClan and World.Ts_IsServer() both hold. The two check-in requests forward to a
 * remote call when ShouldInvoke is set and otherwise run locally.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine;
using Ixtarex.DataStructures;
using Torocorn.Data.Runtime;

namespace Game
{
	public partial class GameClanComponent : Ixtarex.Engine.ClanComponent, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// IsRefreshing stops refreshes from overlapping. A call made while one is running, or made
		/// without a clan, invokes the callback at once and returns. If the request or parsing
		/// throws, the flag is still cleared, but the callback is not invoked and the exception
		/// propagates.
		/// </summary>
		public async Task RefreshGuildExtraInfo(Action callback)
		{
			if (null == Clan)
			{
				callback?.Invoke();
				return;
			}

			if (IsRefreshing)
			{
				callback?.Invoke();
				return;
			}

			IsRefreshing = true;
			try
			{

			// The set drops duplicate ids before they are joined with commas, so members A, B, A
			// produce the request argument "A,B".
			HashSet<string> Ids = new HashSet<string>();
			foreach (var m in Clan.Members)
			{
				Ids.Add((string)m.FedId);
			}

			string extraInfo = await GetExtraInfoRequest(CancellationToken, String.Join(",", Ids.ToArray()));
			if (!String.IsNullOrEmpty(extraInfo))
			{
				var infos = JArray.Parse(extraInfo);
				if (null != infos)
				{
					foreach (var item in infos)
					{
						if (item.HasValues)
						{
							if (null != item["_dhc"] && null != item["_dhc"]["snapshot"])
							{
								// Each array entry is matched to a clan member through the "FedId"
								// under "_dhc.snapshot". An entry without that key uses an empty
								// id, which matches only a member whose FedId is empty.
								ExtraSocialData _ai = item["_dhc"]["snapshot"].ToObject<ExtraSocialData>();

								var fedItem = item["_dhc"]["snapshot"]["FedId"];
								string FedId = "";
								if (null != fedItem)
								{
									FedId = fedItem.ToString();
								}
								
								if (null != Clan)
								{
									ClanMember member = Clan.Members.Find(x => (string)(x.FedId) == FedId);
									if (null != member)
									{
										DateTime dtBirth = DateTime.MinValue;
										int years = 0;

										string countryCode = string.Empty;
										var country = item["country"];
										if (null != country)
											countryCode = country.ToString();

										var birth = item["birthdate"];
										bool hasBirth = false;
										if ( null != birth )
										{
											// If the birthdate fails to parse, the member is
											// handled as if the birthdate were missing.
											hasBirth = DateTime.TryParse( birth.ToString(), out dtBirth );
											// Server time is awaited once for each member that has
											// a birthdate key. If parsing fails, dtBirth stays
											// MinValue and the computed age goes unused, because
											// hasBirth is false.
											var now = await ServerTimeEx.GetServerTime( this.World, this.CancellationToken );
											// The age is counted in whole years. Born in June of
											// year Y and checked in March of year Y+14, the first
											// step gives 14, and the birthday has not yet come
											// that year, so the result drops to 13.
											years = now.Year - dtBirth.Year;
											if (now.Date < dtBirth.Date.AddYears(years)) years--;
										}

										// A member missing either country or a parseable birthdate is always
										// treated as restricted; with both present, a null
										// legal-data object also yields false, so the member is
										// not restricted.
										if( null != country && hasBirth )
											member.IsUnderCOPPA_GDPRRestriction = World.CRMLegalData?.IsRestricted(years, countryCode) == true;
										else
											member.IsUnderCOPPA_GDPRRestriction = true;

										int isArenaUnlock;

										// A missing "ArenaDefense" or "IsArenaUnlock" key under
										// "_dhc" falls into the else branch.
										if (int.TryParse(item["_dhc"]["ArenaDefense"]?["IsArenaUnlock"]?.ToString(), out isArenaUnlock))
										{
											// Chat counts as unlocked only when IsArenaUnlock
											// parses to exactly 1 and the member's level is 4 or
											// more.
											member.isChatUnlocked = (isArenaUnlock == 1 && member.GetLevel() > 3);
										}
										else
										{
											member.isChatUnlocked = false;
										}
									}
								}
							}
						}
					}
				}
			}

			}
			finally
			{
				// The flag is cleared on every exit, including an exception from the request or parsing.
				IsRefreshing = false;
			}
			callback?.Invoke();			
		}

		/// <summary>
		/// Only for the local member (Clan.Me) is the profile's last login added into NewProperties
		/// before the base server update. The caller's object is modified in place. Other members'
		/// properties are passed on unchanged.
		/// </summary>
		public async Task<ClanOperationResult> UpdateMemberCustomFieldsWithLastLogin(System.Threading.CancellationToken ct, ClanMember member, CustomProperties NewProperties, ClanNotifictionType? notification)
		{
			if (member == Clan.Me)
			{
				PlayerProfileComponent profile = this.World.GetProfileComponent(FedId);
				if (null != profile)
				{
					NewProperties.AddOrReplace(LAST_LOGIN, profile.GetLastLogin());
				}
			}

			return await base.UpdateMemberCustomFieldsServer(ct, member, NewProperties, notification);
		}

		public async Task RefreshGuildMemberInfo(PlayerProfileComponent profile, System.Threading.CancellationToken ct, bool notify)
		{
			if (HasClan && World.Ts_IsServer())
			{
				DateTime worldtime = profile.GetServerTime();

				// An update is due once the last refresh stamp plus the profile's delay is earlier
				// than the current server time.
				var changed = profile.RefreshClanMemberInfo.AddSeconds(GameCrmComponent.GuildMemberFieldsRefreshDelay(profile)) < worldtime;
				if (!changed)
				{
					// also update when Me ready flag is out of sync because inventory was processed after clan component loaded data
					if (Clan?.Me != null && Clan.Me.GetGuildwarIsReady() != profile.IsGuildwarUnlockAndHaveDefense())
					{
						changed = true;
					}
				}

				if (!changed)
					return;

				// The new stamp is posted before the member properties are built and sent. It
				// therefore stays in place even if those later awaits fail.
				profile.RefreshClanMemberInfo = worldtime;
				await profile.PostTransaction(World.CancellationToken);

				CustomProperties customProperties = new CustomProperties();

				await SetMemberProperties(ct, customProperties, profile);
				// With notify set, clan members get an InfoChange notification; without it, no
				// notification is sent.
				await UpdateMemberCustomFieldsServer(CancellationToken, Clan.Me, customProperties, notify ? ClanNotifictionType.InfoChange : null);
			}
		}

		public async Task UpdateClanServerBR(CustomProperties customProperties)
		{
			if (HasClan && World.Ts_IsServer() && customProperties != null)
			{
				DateTime worldServerTime = World.GetWorldServerTime();
				DateTime worldServerDate = worldServerTime.Date;

				DateTime lastBRUpdate = Clan.GetClanLastBattleRatingUpdate();

				// The rating is posted at most once per server day, checked by comparing the
				// stored update date with today's date. A rating of 0 posts nothing and leaves the
				// date as it was, so a later call tries again.
				if (lastBRUpdate != worldServerDate)
				{
					int clanBR = Clan.GetClanBattleRating();

					if (clanBR != 0)
					{
						customProperties.Add(LAST_BR_UPDATE_PROPNAME, worldServerDate);
						CustomProperties leaderboard_extra_properties = GameClanComponent.GetClanLeaderboardCustomProperties( Clan, true );
						await GetLeaderboard(GetBattleRatingLeaderboardId()).PostArbitraryScore(Clan.Id, clanBR, Clan.Name, leaderboard_extra_properties, Leaderboard.ReplaceWhen.Always, null, 1209600 );
					}
				}
			}
		}

		public async Task UpdateClanServerData()
		{
			// Both steps add their changes into this one property set. The clan update is sent
			// only if at least one property was added.
			CustomProperties customProperties = new CustomProperties();

			await UpdateBattleRatingInClanServer(customProperties);
			await RecalculateClanScoreServer(World.CancellationToken, customProperties);

			if(customProperties.Count()>0)
				await UpdateClanServer(World.CancellationToken, null, GetCategory() , null, -1, null, null, null, null, null, null, customProperties);
		}

		public async Task ClaimCheckInDebugRequest(CancellationToken ct)
		{
			var request = this.RemoteRequest("ClaimCheckInDebugRequest");
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
			}
			else
			{
				var profile = World.GetProfileComponent(FedId);
				bool isDev = profile.IsDeveloper;
			}
		}

		/// <summary>
		/// Locally, a developer with a clan posts amount_to_fake entries to today's check-in
		/// leaderboard. Each entry has a random "FAKE_" id and is scored with the member count.
		/// Non-developers skip the posting but still refetch the check-in count and get true. Any
		/// exception returns false.
		/// </summary>
		public async Task<bool> CHEAT_AddFakeCheckInRequest(CancellationToken ct, int amount_to_fake = 2)
		{
			var request = this.RemoteRequest("CHEAT_AddFakeCheckInRequest");
			if (request.ShouldInvoke)
			{
				return (bool)(await request.InvokeAsync(ct, amount_to_fake));
			}

			try
			{
				var profile = World.GetProfileComponent(FedId);

				if ( profile != null && profile.IsDeveloper && HasClan && 0 < amount_to_fake )
				{
					var leaderboard = GetLeaderboard(GetCheckInLeaderboardId(World.GetWorldServerTime().Date));

					for (int iFake = 0; iFake < amount_to_fake; iFake++)
					{
						var fakeID = "FAKE_" + new FastRandom().NextInt();
						await leaderboard.PostArbitraryScore(fakeID, Clan.MemberCount, fakeID);
					}
				}

				await this.FetchNbCheckCoreAsync(ct);

				return true;
			}
			catch (System.Exception exception)
			{
				return false;
			}
		}
	}
}
