/*
 * Sends clan gifts, checks the player in to the clan, creates a clan after a text filter on its
 * alias, and adjusts the clan score, each as an async operation on the current clan. Gift sending
 * sorts the requested credentials into outcome buckets and raises a tracking event. It then waits
 * two seconds under a shared cancellation source, so a newer call supersedes an older one, and
 * sends a request only for the eligible bucket. Check-in and creation report through a response
 * object whose timeout flag is set to false on cancellation. Callers get a response or result code
 * instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.OnlinePlatform;

namespace Game
{
	public partial class GameClanComponent : ClanComponent, IFastAccess
	{
		/// <summary>
		/// Each credential gets at most one bucket, in priority order: a gift already sent today on
		/// the server date, then the gift limit, then a failed CanSendGift, then a last login on or
		/// after the cutoff. Only the last bucket, blockedUsers, is sent to the server. A
		/// credential matching none of these, such as a member who logged in before the cutoff,
		/// gets no response entry. The callback runs even without a clan, and then receives an
		/// empty list.
		/// </summary>
		public async Task SendGiftsWithProfanityCheck(List<Credential> credentials, Action<List<ClanGiftOperationRequestResponse>> callback, CancellationToken ct = default(CancellationToken))
		{
			List<ClanGiftOperationRequestResponse> response = new List<ClanGiftOperationRequestResponse>();
			bool giftsSendFailedDueToProfanityCheckFail = false;
			try
			{
				if (HasClan)
				{
					PlayerProfileComponent profile = base.World.GetProfileComponent();
					// When the last gift was not sent on today's server date, ClanRewardsSent is
					// cleared, so the per-day record starts empty on a new server day.
					if (profile != null && profile.LastSentGift != profile.GetServerTime().Date)
					{
						profile.ClanRewardsSent.Clear();
					}
					List<Credential> blockedUsers = new List<Credential>();
					List<Credential> limitReachedUsers = new List<Credential>();
					List<Credential> alreadySentUsers = new List<Credential>();
					List<Credential> sentForTheDayUsers = new List<Credential>();
					// The cutoff is the server time minus GuildSendGiftMinLastLogin days,
					// truncated to midnight; for example, a value of 3 at day 10, 15:00 gives day
					// 7, 00:00.
					DateTime dateTime = profile.GetServerTime().AddDays(-GameCrmComponent.GuildSendGiftMinLastLogin(profile)).Date;
					foreach (Credential credential in credentials)
					{
						if (profile.LastSentGift == profile.GetServerTime().Date)
						{
							sentForTheDayUsers.Add(credential);
						}
						else if (IsGiftLimitReached(profile))
						{
							limitReachedUsers.Add(credential);
						}
						else if (!CanSendGift(credential, profile))
						{
							alreadySentUsers.Add(credential);
						}
						else if (Clan?.GetMember(credential)?.GetLastLogin() >= dateTime)
						{
							giftsSendFailedDueToProfanityCheckFail = true;
							blockedUsers.Add(credential);
						}
					}
					GuildInteractionArgs args = new GuildInteractionArgs();
					args.GuildAction = Game.Tracking.GuildAction.SEND_GIFT;
					args.GuildMembers = Clan.Members.Count;
					args.GuildXpEarned = 0;
					args.GuildXpSpent = 0;
					args.GuildLevel = Clan.GetClanLevel();
					args.BattleRating = Clan.GetClanBattleRating();
					args.CurrentXP = Clan.GetClanGuildBankMoney();
					args.GuildName = Clan.Name;
					args.GuildTag = Clan.GetClanAlias();
					args.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved;
					// LEADER is the default, so any rank other than the three checked below is
					// reported as leader.
					Game.Tracking.GuildRank rank = Game.Tracking.GuildRank.LEADER;
					if (Clan.Me.GetRank() == ClanHierarchy.Leader)
					{
						rank = Game.Tracking.GuildRank.LEADER;
					}
					else if (Clan.Me.GetRank() == ClanHierarchy.Member)
					{
						rank = Game.Tracking.GuildRank.MEMBER;
					}
					else if (Clan.Me.GetRank() == ClanHierarchy.Officer)
					{
						rank = Game.Tracking.GuildRank.OFFICER;
					}
					args.rank = rank;
					this.GuildInteractionEvent?.Invoke(this, args);
					// The source is linked, so either the caller's token or a later call to this
					// method can cancel the wait and the request.
					CancellationTokenSource ctSourceLocal = CancellationTokenSource.CreateLinkedTokenSource(ct);
					try
					{
						// Cancelling the previous source makes an earlier call that is still in
						// its two-second wait throw, so only the latest of rapid calls sends a
						// request.
						if (giftCancellationSource != null)
						{
							giftCancellationSource.Cancel();
						}
						giftCancellationSource = ctSourceLocal;
						await Task.Delay(2000, ctSourceLocal.Token);
						ctSourceLocal.Token.ThrowIfCancellationRequested();
						// The field is cleared before sending, so a call that starts during the
						// send does not cancel this request.
						giftCancellationSource = null;
						if (blockedUsers.Count > 0)
						{
							response = await SendGiftRequest(ctSourceLocal.Token, blockedUsers);
						}
					}
					finally
					{
						// The field is reset only if it still holds this call's source, because a
						// newer call may already have replaced it.
						if (giftCancellationSource == ctSourceLocal)
						{
							giftCancellationSource = null;
						}
						if (ctSourceLocal != null)
						{
							ctSourceLocal.Dispose();
						}
					}
					// The local buckets are appended after the server response; if the wait or the
					// send throws, these loops are skipped and the catch block runs.
					foreach (Credential credential in limitReachedUsers)
					{
						response.Add(new ClanGiftOperationRequestResponse
						{
							Credential = (string)credential,
							ClanOperationResult = GameClanOperationResult.GiftLimitReach
						});
					}
					foreach (Credential credential in alreadySentUsers)
					{
						response.Add(new ClanGiftOperationRequestResponse
						{
							Credential = (string)credential,
							ClanOperationResult = GameClanOperationResult.GiftAlreadySent
						});
					}
					foreach (Credential credential in sentForTheDayUsers)
					{
						response.Add(new ClanGiftOperationRequestResponse
						{
							Credential = (string)credential,
							ClanOperationResult = GameClanOperationResult.GiftSentForTheDay
						});
					}
				}
			}
			catch (Exception)
			{
				// When nothing was collected but at least one credential was eligible, a single
				// placeholder entry with an empty credential is returned.
				if (response.Count == 0 && giftsSendFailedDueToProfanityCheckFail)
				{
					response.Add(new ClanGiftOperationRequestResponse
					{
						Credential = string.Empty,
						ClanOperationResult = GameClanOperationResult.GiftSentForTheDay
					});
				}
				// Every collected entry is marked with SetTimeout(false), which also covers
				// superseded or cancelled calls.
				response.ForEach(delegate (ClanGiftOperationRequestResponse i)
				{
					i.SetTimeout(false);
				});
			}
			callback?.Invoke(response);
		}

		/// <summary>
		/// On Success, the join/create reward is claimed if not yet received, and a CHECK_IN
		/// tracking event is raised. Cancellation sets the timeout flag to false. Other exceptions
		/// keep whatever result was already stored. The callback always runs.
		/// </summary>
		public async Task CheckInRequestWithCallback(Action<ClanOperationRequestResponse> callback, CancellationToken ct = default(CancellationToken))
		{
			ClanOperationRequestResponse response = new ClanOperationRequestResponse();
			try
			{
				response.ClanOperationResult = await CheckInRequest(ct);
				if (response.ClanOperationResult == GameClanOperationResult.Success)
				{
					PlayerProfileComponent profile = base.World.Profile?.GetUserComponent<PlayerProfileComponent>();
					if (!profile.AlreadyReceveidGuildCreateJoinReward)
					{
						await profile.JoinCreateGuildRewardRequest();
						// The check comes after the reward request, so a cancellation during it
						// skips the event and takes the timeout path.
						ct.ThrowIfCancellationRequested();
					}
					GuildInteractionArgs args = new GuildInteractionArgs();
					args.GuildAction = Game.Tracking.GuildAction.CHECK_IN;
					args.GuildMembers = Clan.Members.Count;
					args.GuildXpEarned = 0;
					args.GuildXpSpent = 0;
					args.GuildLevel = Clan.GetClanLevel();
					args.BattleRating = Clan.GetClanBattleRating();
					args.CurrentXP = Clan.GetClanGuildBankMoney();
					args.GuildName = Clan.Name;
					args.GuildTag = Clan.GetClanAlias();
					args.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved;
					Game.Tracking.GuildRank rank = Game.Tracking.GuildRank.LEADER;
					if (Clan.Me.GetRank() == ClanHierarchy.Leader)
					{
						rank = Game.Tracking.GuildRank.LEADER;
					}
					else if (Clan.Me.GetRank() == ClanHierarchy.Member)
					{
						rank = Game.Tracking.GuildRank.MEMBER;
					}
					else if (Clan.Me.GetRank() == ClanHierarchy.Officer)
					{
						rank = Game.Tracking.GuildRank.OFFICER;
					}
					args.rank = rank;
					this.GuildInteractionEvent?.Invoke(this, args);
				}
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(false);
			}
			catch (Exception)
			{
			}
			callback?.Invoke(response);
		}

		/// <summary>
		/// When the player is under legal restrictions, nothing runs and the default response is
		/// returned. Otherwise the alias custom property is filtered in the profile's language,
		/// falling back to "en", and the clan is created only if the filter reports no bad words.
		/// </summary>
		public async Task<ClanOperationRequestResponse> CreateClanWithProfanity(ClanCreationData creationData, CancellationToken ct)
		{
			ClanOperationRequestResponse requestResponse = new ClanOperationRequestResponse();
			try
			{
				if (!base.World.GetProfileComponent().IsUnderLegalRestrictions)
				{
					ClanSpecsData clanSpecsData = GetClanSpecs();
					StorageService storageService = Session.GetService<StorageService>();
					ProfanityService profanityService = Session.GetService<ProfanityService>();
					if (storageService != null && profanityService != null)
					{
						// A missing alias, or a stored null, becomes an empty string before
						// filtering.
						string alias = creationData.CustomProperties.Get(ALIAS_PROPNAME, string.Empty);
						if (alias == null)
						{
							alias = string.Empty;
						}
						string profaneName = alias;
						StandardProfile profile = await storageService.GetProfile().GetStandardProfile(ct);
						FilteredMessage filteredMessage = await profanityService.FilterMessage(profile?.Language ?? "en", profaneName, ct);
						if (filteredMessage.HasBadWords)
						{
							requestResponse.ClanOperationResult = GameClanOperationResult.AliasProfanityCheckFailed;
						}
					}
					else
					{
						requestResponse.ClanOperationResult = GameClanOperationResult.ServiceOrComponentIsNull;
					}
					// After a clean filter the result still holds its default, so only the two
					// failure codes stop creation.
					if (requestResponse.ClanOperationResult != GameClanOperationResult.AliasProfanityCheckFailed && requestResponse.ClanOperationResult != GameClanOperationResult.ServiceOrComponentIsNull)
					{
						requestResponse.ClanOperationResult = ToGameResult(await CreateClan(ct, creationData.Name, GetCategory(), creationData.Description ?? string.Empty, clanSpecsData.MaxMembers, creationData.Membership, creationData.Avatar, int.MinValue, int.MinValue, string.Empty, null, creationData.CustomProperties));
					}
					// A cancellation that arrives after the create call still produces the timeout
					// response, and JoinClanEvent is not raised.
					ct.ThrowIfCancellationRequested();
					if (requestResponse.ClanOperationResult == GameClanOperationResult.Success)
					{
						this.JoinClanEvent?.Invoke(this, new JoinClanEventData(Clan, base.World.GetProfileComponent()));
					}
				}
			}
			catch (OperationCanceledException)
			{
				requestResponse.SetTimeout(false);
			}
			catch (Exception)
			{
			}
			return requestResponse;
		}

		/// <summary>
		/// Without a clan or members this returns OK and does nothing. A positive difference
		/// increments the score field, a negative one decrements it by its absolute value (-5
		/// decrements by 5), and zero makes no call. Any exception is reported as Cancelled.
		/// </summary>
		private async Task<ClanOperationResult> CheckAndUpdateClanScore(int scoreDifference, CancellationToken ct)
		{
			if (!HasClan || Clan.Members.Count <= 0)
			{
				return ClanOperationResult.OK;
			}
			try
			{
				// The flag passed to both field updates is true whenever this world is not the
				// multiplayer server.
				bool environmentIsNewExchange = !base.World.IsMultiplayerServer();
				if (scoreDifference > 0)
				{
					await Clan.IncrementField(SCORE_PROPNAME, scoreDifference, ct, environmentIsNewExchange);
				}
				else if (scoreDifference < 0)
				{
					await Clan.DecrementField(SCORE_PROPNAME, -scoreDifference, ct, environmentIsNewExchange);
				}
			}
			catch (Exception)
			{
				return ClanOperationResult.Cancelled;
			}
			return ClanOperationResult.OK;
		}
	}
}
