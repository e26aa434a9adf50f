/*
 * Adds server-side player profile operations: flipping a debug flag, redeeming a coupon for a
 * reward pool, and setting up the arena and guild war game modes. Methods that call RemoteRequest
 * forward the call and return when ShouldInvoke is true, so their bodies run only on the side that
 * does not forward. Coupon redemption reads a pool id from the coupon payload, checks it against
 * RedeemedTwitchCouponPools and CRM menu data, and delivers the rewards in an inbox message. The
 * mode setup methods create defense sections, unlock modes, fill default loadouts from Heroes and
 * initialize the matching events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// A profile to store all information that a player can change per bundle session.
	/// (i.e. information that the server will need after the session recreates the profile)
	/// </summary>
	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider,
		                                    IRequestResponseHandler
	{
		public async Task DebugTwitchGoodProcessAnyRequest()
		{
			{
				var request = this.RemoteRequest(nameof(DebugTwitchGoodProcessAnyRequest));
				// When forwarded, the flag is not flipped here and no transaction is posted
				// locally.
				if (request.ShouldInvoke)
				{
					await request.InvokeAsync();
					return;
				}
				DebugTwitchGoodProcessAny = !DebugTwitchGoodProcessAny;
			}
			// The toggled flag is followed by PostTransaction on the component's own
			// CancellationToken.
			await PostTransaction(CancellationToken, true);
		}

		public async Task<TwitchRedeemRequestResponse> RedeemTwitchCouponRequest(CancellationToken ct, string coupon)
		{
			{
				var request = this.RemoteRequest(nameof(RedeemTwitchCouponRequest));
				if (request.ShouldInvoke)
				{
					return (TwitchRedeemRequestResponse) await request.InvokeAsync(ct, coupon);
				}
			}

			var result = new TwitchRedeemRequestResponse();
			// Any exception below is caught and turned into FAILURE, so the caller only ever sees
			// a SubStatus, never the exception.
			try
			{
				var couponResult = await World.GetGlobalComponent<AssetsComponent>().RedeemCoupon(World.Authentication.Session, coupon, ct);
				if (couponResult.Error == AssetsComponent.CouponError.NONE)
				{
					var data = couponResult.Data;
					// The coupon data bytes are decoded as UTF-8 JSON, and only its pool_id field
					// is used.
					var jObject = Json.LoadObject(Encoding.UTF8.GetString(data));
					var poolId = jObject.SafeGetString("pool_id");
					// Duplicates are checked per pool, not per coupon code: a second coupon from
					// an already redeemed pool reports USED.
					if (RedeemedTwitchCouponPools.Contains(poolId))
					{
						// The user already redeemed this coupon.
						result.SubStatus = TwitchRedeemStatus.USED;
					}
					else
					{
						var component = World.CRM.GetUserComponent<GameCrmComponent>(FedId);
						if (component != null)
						{
							var menuInfo = component.GetRedeemMenuInfo();
							if (menuInfo != null)
							{
								var item =
									menuInfo.CouponPools.Find(x => x.PoolId == poolId);
								if (item != null)
								{
									// A coupon whose pool expiration equals the server time
									// already counts as EXPIRED.
									if (GetServerTime() >= item.Expiration)
									{
										result.SubStatus = TwitchRedeemStatus.EXPIRED;
									}
									else
									{
										var titleInfo = new InboxMessage.LocInfo(menuInfo.InboxTitleLocId);
										var subtitleInfo = new InboxMessage.LocInfo(menuInfo.InboxSubtitleLocId);
										var messageInfo = new InboxMessage.LocInfo(menuInfo.InboxMessageLocId);
										var inboxMessage = new InboxMessage(InboxMessage.Category.Inbox, titleInfo,
										                                    subtitleInfo, messageInfo,
										                                    InboxMessage.Sender.Twitch.ToString(), 99);
										// A single reward that ProcessReward cannot turn into data
										// throws, which aborts the whole redemption as FAILURE.
										foreach (var pair in item.Rewards)
										{
											var levelRewardData = ProcessReward(inboxMessage, pair, Tracking.IncomeSource.TRACKING_TODO);
											if (levelRewardData != null)
											{
												result.Rewards.Add(levelRewardData);
											}
											else
											{
												throw new Exception($"Invalid reward: {pair.Key}");
											}
										}
										// The pool is recorded as redeemed only after the message
										// is added, so any earlier failure leaves the pool
										// redeemable.
										if (inboxMessage != null && inboxMessage.Rewards.Count > 0)
										{
											AddMessage(inboxMessage);
											RedeemedTwitchCouponPools.Add(poolId);
											result.SubStatus = TwitchRedeemStatus.SUCCESS;
										}
										else
										{
											throw new Exception("Coupon has no rewards");
										}
									}
								}
								else
								{
									throw new Exception($"No CRM pool info for pool id {poolId}");
								}
							}
							else
							{
								throw new Exception($"No CRM reedem info");
							}
						}
						else
						{
							throw new Exception($"No CRM data");

                        }
					}
				}
				else
				{
					// Any coupon error other than NONE is reported as INVALID without touching the
					// profile.
					result.SubStatus = TwitchRedeemStatus.INVALID;
				} 
			}
			catch (Exception)
			{
				result.SubStatus = TwitchRedeemStatus.FAILURE;
			}

			return result;
		}

		public async Task InitArenaGameMode(CancellationToken ct)
		{
            // Setup proceeds unless IsServer is false, and only once the arena is unlocked.
            if (World.IsServer != false && IsArenaUnlock())
			{
				if (!Scenarios.ContainsKey(nameof(LevelType.Arena)))
				{
				    await CreateArenaDefenseSection(ct);
					ct.ThrowIfCancellationRequested();
				}
				// The mode is unlocked only if the Arena scenario is still absent after the
				// creation step above.
				if (!Scenarios.ContainsKey(nameof(LevelType.Arena)))
				{
					UnlockMode(LevelType.Arena);
				}

				// Setup arena defense loadout if needed.
			    if (!LoadoutInfos.ContainsKey(ArenaDefenseLoadoutName) && Heroes.Count > 0)
			    {
			        SetLoadout(ArenaDefenseLoadoutName, new Loadout
			        {
			            TeamIds = new List<int> { Heroes[0].GetUniqueID() }
			        });
			    }

				// Setup score of the player.
				await SetArenaScoreIfNotSetAszyncOnPrepareSystem(ct);
				// Cancellation is checked after each awaited step, so a cancelled token stops the
				// sequence before the next step begins.
				ct.ThrowIfCancellationRequested();

				await InitEvent(ct, EventType.Arena);
				ct.ThrowIfCancellationRequested();

				await InitArenaGroupTask(ct);
				ct.ThrowIfCancellationRequested();

				// Tell the server that this profile's arena score has been modified.
				var arenaScore = await GetArenaScore(ct);
				ct.ThrowIfCancellationRequested();
				await ClearArenaScoreAszyncOnSpawn(ct, arenaScore);
				ct.ThrowIfCancellationRequested();
			}
		}

		public async Task InitGuildwarGameMode(CancellationToken ct = default(CancellationToken))
		{
			// A request: a client (a guild's creator) asks the server's side.
			var request = this.RemoteRequest(nameof(InitGuildwarGameMode));
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			if (World.IsServer != false)
			{
				var clan = World.Clan.GetUserComponent<GameClanComponent>(FedId);
				// The null-conditional check lets setup proceed both when no clan component exists
				// and when the player has a clan.
				if (clan?.HasClan != false)
				{
					if (!Scenarios.ContainsKey(nameof(LevelType.GuildWar)))
					{
						await CreateGuildwarDefenseSection(CancellationToken);
						UnlockMode(LevelType.GuildWar);
					}

					// Available heroes are those not listed in any existing loadout.
					var availableHeroes = Heroes.Where(h => !LoadoutInfos.Values.Any(l => l.TeamIds.Contains(h.GetUniqueID()))).ToList();
					// Setup guildwar defense loadout if needed.
					if (!LoadoutInfos.ContainsKey(GuildwarDefenseLoadoutName) || LoadoutInfos[GuildwarDefenseLoadoutName].TeamIds.Count < 1)
					{
						if (availableHeroes.Count > 0)
						{
							var heroId = availableHeroes[0].GetUniqueID();
							// Keeps the chosen hero out of the second defense loadout so it is not
							// placed in both.
							if (LoadoutInfos.ContainsKey(GuildwarDefenseLoadoutName2))
							{
								GetLoadout(GuildwarDefenseLoadoutName2).TeamIds.Remove(heroId);
							}
							
							SetLoadout(GuildwarDefenseLoadoutName, new Loadout
							{
								TeamIds = new List<int> { heroId }
							});
						}
					}

                    if (!LoadoutInfos.ContainsKey(GuildwarDefenseLoadoutName2) || LoadoutInfos[GuildwarDefenseLoadoutName2].TeamIds.Count < 1)
					{
						if (availableHeroes.Count > 1)
						{
							// With available ids [5, 7] and primary 5, index 1 gives 7; if the
							// primary is not the first available hero, index 0 gives 5. A missing
							// first loadout yields primary 0.
							var primaryHeroId = (GetLoadout(GuildwarDefenseLoadoutName)?.TeamIds[0]).GetValueOrDefault(0);
							var secondaryHeroId = availableHeroes[primaryHeroId != availableHeroes[0].GetUniqueID() ? 0 : 1].GetUniqueID();
							GetLoadout(GuildwarDefenseLoadoutName).TeamIds.Remove(secondaryHeroId);
							SetLoadout(GuildwarDefenseLoadoutName2, new Loadout
							{
								TeamIds = new List<int> { secondaryHeroId },
							});
							// Resets the refresh time to DateTime.MinValue before the updated
							// player info is pushed to the clan server.
							RefreshClanMemberInfo = DateTime.MinValue;
							if (clan != null)
							{
								await clan.UpdatePlayerInClanServer(World.CancellationToken, this, false);
							}
						}

					}

					// The guild war event is initialized whenever the clan check passes, whether
					// or not any loadout changed.
					await InitEvent(CancellationToken, EventType.Guildwar);
				}
			}
		}
	}
}
