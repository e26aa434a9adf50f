/*
 * Wraps clan invitation, join-request and rank-change calls in callback-style methods that each
 * build a ClanOperationRequestResponse, await the underlying request, and then pass that response
 * to the caller's callback. When a request succeeds, the methods update the shared
 * PendingInvitations or PendingRequests lists, raise JoinClanEvent or GuildInteractionEvent for
 * tracking, and, on joins, post a guild_joined member chat event. Cancellation is recorded with
 * SetTimeout(false), and any other exception is swallowed. In both cases control falls through to
 * the callback with whatever result had been set so far.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	public partial class GameClanComponent : ClanComponent, IFastAccess
	{
		/// <summary>
		/// Accepts an invitation and, only if the server returns the joined clan and GetClan then
		/// finds it, announces the join, drops the invitation locally and reports Success;
		/// otherwise the response keeps its initial result.
		/// </summary>
		public async Task AcceptPendingInvitationSimple(CancellationToken ct, string id, Action<ClanOperationRequestResponse> callback)
		{
			ClanOperationRequestResponse inviteRequestResponse = new ClanOperationRequestResponse();
			try
			{
				// Both profile timestamps are written before the accept request is sent, so they
				// change even when the accept later fails.
				PlayerProfileComponent profile = ((ManagerBase)this.World.Profile)?.GetUserComponent<PlayerProfileComponent>();
				await profile.SetLastMemberEventSeen(this.World.CancellationToken, DateTime.UtcNow);
				profile.LastClanEventNotificationSent = DateTime.UtcNow;
				ClanRequestResult requestResult = await AcceptPendingInvitationRequest(ct, id);
				if (requestResult.Result == ClanOperationResult.Success && requestResult.Request?.Clan != null)
				{
					// Cache is replaced with a new ClanCache built from ClanCacheExpiration before
					// GetClan runs for the newly joined clan.
					Cache = new ClanCache(this.ClanCacheExpiration);
					GetClanResult getResult = await GetClan(ct, requestResult.Request.Clan.Id);
					if (getResult.Clan != null)
					{
						Action<object, GameClanComponent.JoinClanEventData> joinClanEvent = this.JoinClanEvent;
						if (joinClanEvent != null)
						{
							joinClanEvent(this, new JoinClanEventData(requestResult.Request.Clan, this.World.GetProfileComponent()));
						}
						// Every invitation whose Id equals id is removed, which also handles
						// duplicates; when GetClan returns no clan, the invitation stays in the
						// list.
						this.PendingInvitations.RemoveAll((SocialRequestObject x) => x.Id == id);
						inviteRequestResponse.ClanOperationResult = GameClanOperationResult.Success;
						GameClanComponent.GuildInteractionArgs arg = new GameClanComponent.GuildInteractionArgs();
						arg.GuildAction = Game.Tracking.GuildAction.ACCEPTING_APPLY;
						arg.GuildMembers = getResult.Clan.Members.Count;
						arg.GuildXpEarned = 0;
						arg.GuildXpSpent = 0;
						arg.GuildLevel = ClanExtensions.GetClanLevel(getResult.Clan);
						arg.BattleRating = ClanExtensions.GetClanBattleRating(getResult.Clan);
						arg.CurrentXP = ClanExtensions.GetClanGuildBankMoney(getResult.Clan);
						arg.GuildName = getResult.Clan.Name;
						arg.GuildTag = ClanExtensions.GetClanAlias(getResult.Clan);
						arg.IsPrivate = getResult.Clan.Membership == ClanMembership.OwnerApproved;
						// LEADER is the fallback, so a rank of Me that matches none of the three
						// checks below is reported to tracking as LEADER.
						Game.Tracking.GuildRank rank = Game.Tracking.GuildRank.LEADER;
						if (ClanExtensions.GetRank(getResult.Clan.Me) == ClanHierarchy.Leader)
						{
							rank = Game.Tracking.GuildRank.LEADER;
						}
						else if (ClanExtensions.GetRank(getResult.Clan.Me) == ClanHierarchy.Member)
						{
							rank = Game.Tracking.GuildRank.MEMBER;
						}
						else if (ClanExtensions.GetRank(getResult.Clan.Me) == ClanHierarchy.Officer)
						{
							rank = Game.Tracking.GuildRank.OFFICER;
						}
						arg.rank = rank;
						EventHandler<GameClanComponent.GuildInteractionArgs> guildInteractionEvent = this.GuildInteractionEvent;
						if (guildInteractionEvent != null)
						{
							guildInteractionEvent(this, arg);
						}
						// The joining player is this user, so the message carries the player's own
						// FedId and profile name with an empty avatar.
						await this.SentMemberEventMessage(ClanChatMemberEvent.guild_joined, getResult.Clan.Name, (string)this.FedId, profile.PlayerName, "", "");
					}
				}
			}
			catch (OperationCanceledException)
			{
				inviteRequestResponse.SetTimeout(false);
			}
			catch (Exception)
			{
			}
			if (callback != null)
			{
				callback(inviteRequestResponse);
			}
		}

		/// <summary>
		/// The request is only sent when CanAcceptRequests passes and the clan is not full;
		/// otherwise the callback gets the initial result or MaximumNumberOfMembersAttained.
		/// </summary>
		public async Task AcceptPendingRequestSimple(CancellationToken ct, string id, Action<ClanOperationRequestResponse> callback)
		{
			ClanOperationRequestResponse inviteRequestResponse = new ClanOperationRequestResponse();
			try
			{
				if (this.CanAcceptRequests())
				{
					if (this.IsClanFull())
					{
						inviteRequestResponse.ClanOperationResult = GameClanOperationResult.MaximumNumberOfMembersAttained;
					}
					else
					{
						// The numeric cast maps the base result onto GameClanOperationResult, so
						// Success here depends on both enums sharing that value.
						inviteRequestResponse.ClanOperationResult = (GameClanOperationResult)await AcceptPendingRequest(ct, id);
						if (inviteRequestResponse.ClanOperationResult == GameClanOperationResult.Success)
						{
							// The pending entry is read before it is removed because its ExtraData
							// supplies the new member's FedId, name and avatar for the chat
							// message.
							GameSocialRequestObject pendingreq = this.PendingRequests.Find((GameSocialRequestObject x) => x.RequestData.Id == id);
							// The avatar path is reduced to a bare name, for example
							// "heroPortraits/knight.png" becomes "knight".
							await this.SentMemberEventMessage(ClanChatMemberEvent.guild_joined, this.Clan?.Name ?? "", pendingreq.ExtraData.FedId, pendingreq.ExtraData.Name, "", pendingreq.ExtraData.Avatar.Replace("heroPortraits/", "").Replace(".png", ""));
							this.PendingRequests.RemoveAll((GameSocialRequestObject x) => x.RequestData.Id == id);
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				inviteRequestResponse.SetTimeout(false);
			}
			catch (Exception)
			{
			}
			if (callback != null)
			{
				callback(inviteRequestResponse);
			}
		}

		/// <summary>
		/// Works like accepting a request but skips the full-clan check and sends no chat message;
		/// the local entry is removed only on Success.
		/// </summary>
		public async Task DeclinePendingRequestSimple(CancellationToken ct, string id, Action<ClanOperationRequestResponse> callback)
		{
			ClanOperationRequestResponse inviteRequestResponse = new ClanOperationRequestResponse();
			try
			{
				if (this.CanAcceptRequests())
				{
					inviteRequestResponse.ClanOperationResult = (GameClanOperationResult)await DeclinePendingRequest(ct, id);
					if (inviteRequestResponse.ClanOperationResult == GameClanOperationResult.Success)
					{
						this.PendingRequests.RemoveAll((GameSocialRequestObject x) => x.RequestData.Id == id);
					}
				}
			}
			catch (OperationCanceledException)
			{
				inviteRequestResponse.SetTimeout(false);
			}
			catch (Exception)
			{
			}
			if (callback != null)
			{
				callback(inviteRequestResponse);
			}
		}

		/// <summary>
		/// Changes the rank of the member whose FormattedCredential equals credential, then raises
		/// a PROMOTE or DEMOTE tracking event built from this.Clan.
		/// </summary>
		public async Task ChangeRankSimple(string credential, bool promote, CancellationToken ct, Action<ClanOperationRequestResponse> callback)
		{
			ClanOperationRequestResponse data = new ClanOperationRequestResponse();
			try
			{
				ChangeRankResult requestResult = await this.ChangeRankRequest(credential, promote, ct, null);
				// If cancellation arrives while the request is in flight, the response is marked
				// as a timeout even when the server reported success.
				ct.ThrowIfCancellationRequested();
				// These defaults stay when the request fails or the member is not found in
				// Clan.Members, giving the not-saved text with empty arguments.
				string toastTextLocId = "clan.NotSavedTxt";
				string localizedRank = "";
				string message = "";
				if (requestResult.Success)
				{
					ClanMember member = this.Clan.Members.FirstOrDefault((ClanMember x) => x.FedId.FormattedCredential == credential);
					if (member != null)
					{
						toastTextLocId = (promote ? "clan.YouPromotedSomeone" : "clan.YoudemotedSomeone");
						// NewRank indexes the hierarchy specs, and a null spec yields a null
						// localizedRank rather than an exception.
						localizedRank = this.GetClanHierarchySpecsCollection()[requestResult.NewRank]?.LocId;
						message = member.Name;
					}
					GameClanComponent.GuildInteractionArgs arg = new GameClanComponent.GuildInteractionArgs();
					if (promote)
					{
						arg.GuildAction = Game.Tracking.GuildAction.PROMOTE;
					}
					else
					{
						arg.GuildAction = Game.Tracking.GuildAction.DEMOTE;
					}
					arg.GuildMembers = this.Clan.Members.Count;
					arg.GuildXpEarned = 0;
					arg.GuildXpSpent = 0;
					arg.GuildLevel = ClanExtensions.GetClanLevel(this.Clan);
					arg.BattleRating = ClanExtensions.GetClanBattleRating(this.Clan);
					arg.CurrentXP = ClanExtensions.GetClanGuildBankMoney(this.Clan);
					arg.GuildName = this.Clan.Name;
					arg.GuildTag = ClanExtensions.GetClanAlias(this.Clan);
					arg.IsPrivate = this.Clan.Membership == ClanMembership.OwnerApproved;
					arg.SubjectPlayer = credential;
					Game.Tracking.GuildRank myRank = Game.Tracking.GuildRank.LEADER;
					if (ClanExtensions.GetRank(this.Clan.Me) == ClanHierarchy.Leader)
					{
						myRank = Game.Tracking.GuildRank.LEADER;
					}
					else if (ClanExtensions.GetRank(this.Clan.Me) == ClanHierarchy.Member)
					{
						myRank = Game.Tracking.GuildRank.MEMBER;
					}
					else if (ClanExtensions.GetRank(this.Clan.Me) == ClanHierarchy.Officer)
					{
						myRank = Game.Tracking.GuildRank.OFFICER;
					}
					// As with myRank, LEADER is the fallback when NewRank matches none of the
					// checks.
					Game.Tracking.GuildRank newRank = Game.Tracking.GuildRank.LEADER;
					if (requestResult.NewRank == ClanHierarchy.Leader)
					{
						newRank = Game.Tracking.GuildRank.LEADER;
					}
					else if (requestResult.NewRank == ClanHierarchy.Member)
					{
						newRank = Game.Tracking.GuildRank.MEMBER;
					}
					else if (requestResult.NewRank == ClanHierarchy.Officer)
					{
						newRank = Game.Tracking.GuildRank.OFFICER;
					}
					arg.NewRank = newRank;
					arg.rank = myRank;
					EventHandler<GameClanComponent.GuildInteractionArgs> guildInteractionEvent = this.GuildInteractionEvent;
					if (guildInteractionEvent != null)
					{
						guildInteractionEvent(this, arg);
					}
				}
				this.World.Localization?.FormatString((LocId)toastTextLocId, new object[]
				{
					message,
					localizedRank
				});
				// Success is reported only after the tracking event has been raised, so the
				// callback sees the initial result whenever the request fails.
				if (requestResult.Success)
				{
					data.ClanOperationResult = GameClanOperationResult.Success;
				}
			}
			catch (OperationCanceledException)
			{
				// Cancellation during the request or at the ThrowIfCancellationRequested check
				// both end here.
				data.SetTimeout(false);
			}
			catch (Exception)
			{
			}
			if (callback != null)
			{
				callback(data);
			}
		}
	}
}
