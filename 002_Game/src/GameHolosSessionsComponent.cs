/*
 * Tracks which of the local player's friends and clan members are online, and keeps the online
 * flags in the social and clan data in step with that. On init, the local player's instance hooks
 * the friends-list refresh event and the clan reload and kick events. Each of these builds a
 * credential list, queries for online sessions and marks the players found as online. It then
 * registers the union of friends and clan members as alert targets. Session alerts then switch a
 * single player online or offline, and OnlineStatusChanged fires only when a flag actually
 * changed.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace Game
{
	[Component("Meta/SocialHolosSessions", false)]
	public class GameHolosSessionsComponent : HolosSessionsComponent
	{
		/// <summary>
		/// Assigned in InitAsync only when BelongsToLocalPlayer; stays null otherwise.
		/// </summary>
		public GameSocialComponent socialComponent { get; set; } = null;

		public GameClanComponent clanComponent { get; set; } = null;

		/// <summary>
		/// Replaced as a whole only when a refresh yields a non-empty list; unioned with
		/// ClanMembersCredentialList to form the alert targets.
		/// </summary>
		public List<Credential> FriendsCredentialList { get; set; } = new List<Credential>();

		public List<Credential> ClanMembersCredentialList { get; set; } = new List<Credential>();

		/// <summary>
		/// Makes the friends refresh path load clan member status only on its first successful run;
		/// later clan changes arrive through ClanReloaded.
		/// </summary>
		private bool ClanWasInitialized = false;

		/// <summary>
		/// Raised with null args after bulk refreshes and with the alert's args for single-player
		/// session alerts.
		/// </summary>
		public event EventHandler<HolosSessionAlertEventArgs> OnlineStatusChanged;


		public GameHolosSessionsComponent()
		{
			// Subscribed in the constructor, before InitAsync runs, and removed again in
			// OnDestroy.
			OnHolosSessionAlertReceived += GameHolosSessionsComponent_OnHolosSessionAlertReceived;
		}

		override protected async Task InitAsync(CancellationToken ct)
		{
			// Base init must complete before World.Social and World.Clan are queried.
			await base.InitAsync(ct);
			if (BelongsToLocalPlayer)
			{
				socialComponent = await World.Social.GetUserComponentAsync<GameSocialComponent>(ct);
				if (socialComponent != null)
				{
					socialComponent.FriendsListRefreshed += SocialComponent_FriendsListRefreshed;
				}

				clanComponent = await World.Clan.GetUserComponentAsync<GameClanComponent>(ct);
				if (clanComponent != null)
				{
					clanComponent.ClanReloaded += ClanComponent_ClanReloaded;
					clanComponent.KickedFromClan += ClanComponent_KickedFromClan;
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Detaching every handler keeps events from the social and clan components from
			// reaching a destroyed instance.
			OnHolosSessionAlertReceived -= GameHolosSessionsComponent_OnHolosSessionAlertReceived;

			if (socialComponent != null)
			{
				socialComponent.FriendsListRefreshed -= SocialComponent_FriendsListRefreshed;
			}
			if (clanComponent != null)
			{
				clanComponent.ClanReloaded -= ClanComponent_ClanReloaded;
				clanComponent.KickedFromClan -= ClanComponent_KickedFromClan;
			}
		}

		private void SocialComponent_FriendsListRefreshed(object sender, EventArgs e)
		{
			if (socialComponent != null)
			{
				// The handler is synchronous, so the async refresh is started without awaiting and
				// uses the component's own CancellationToken.
				this.FireAndForgetTask(RefreshFriendsOnlineStatus(CancellationToken));
			}
		}

		private async Task RefreshFriendsOnlineStatus(CancellationToken ct)
		{
			try
			{
				if (socialComponent != null)
				{
					var newFriendsList = socialComponent.SocialData
						.Where(x => (x.Type == SocialConnectionType.Friend && x.FedId != "friend"))
						.Select(x => { return new Credential(x.FedId); })
						.ToList();

					// The online lookup runs for every non-empty list, so added friends are
					// picked up on later refreshes.
					if (newFriendsList.Count > 0)
					{
						// The lookup runs before the stored list is replaced;
						// GetOnlineStatusClient turns lookup failures into an empty list, so no
						// flags change then.
						List<Credential> playersOnline = await GetOnlineStatusClient(newFriendsList, ct);
						FriendsCredentialList = newFriendsList;

						// Only players found online are marked; those missing from the result are
						// not set offline here.
						bool wasAnyOnline = false;
						foreach (Credential fedId in playersOnline)
						{
							// The |= still calls RefreshOnlineStatus for every player and records
							// whether any flag flipped. For example, three online with one already
							// marked still yields true.
							wasAnyOnline |= RefreshOnlineStatus(fedId, true);
						}
						if (wasAnyOnline)
						{
							OnlineStatusChanged?.Invoke(this, null);
						}
					}

					// Checks the stored list, so targets are still registered when this refresh
					// found no friends but an earlier one did.
					if (FriendsCredentialList.Count > 0)
					{
						await RegisterTargetsForHolosSession(ct);
					}
				}

				if (!ClanWasInitialized)
				{
					await RefreshClanMembersOnlineStatus(clanComponent.Clan, ct);
					// Set only after the clan refresh returns without throwing.
					ClanWasInitialized = true;
				}
			}
			catch (Exception ex) { }
		}

		private async Task RegisterTargetsForHolosSession(CancellationToken ct)
		{
			try
			{
				// Union drops duplicates by Credential's default equality, so a player who is both
				// friend and clan member appears once if credentials compare equal.
				var holosTargetsList = FriendsCredentialList.Union(ClanMembersCredentialList).ToList();

				// A true result leads to the follow-up registration of the alert targets.
				var needsSessionCreation = await SetHolosSessionAlertTargets(holosTargetsList, true, ct);
				if (needsSessionCreation)
				{
					await RegisterTargetsForHolosSessionAlert(ct);
				}
			}
			catch (Exception ex) { }
		}

		private void ClanComponent_KickedFromClan(ClanComponent sender, Clan data)
		{
			// Nothing is re-registered when the list was already empty; after clearing, only
			// friends remain as targets.
			if (ClanMembersCredentialList.Count > 0)
			{
				ClanMembersCredentialList.Clear();
				this.FireAndForgetTask(RegisterTargetsForHolosSession(CancellationToken));
			}
		}

		private void ClanComponent_ClanReloaded(ClanComponent sender, Clan data)
		{
			// A null or memberless clan is ignored, leaving the previous member list in place.
			if (data != null && data.MemberCount > 0)
			{
				this.FireAndForgetTask(RefreshClanMembersOnlineStatus(data, CancellationToken));
			}
		}

		private async Task RefreshClanMembersOnlineStatus(Clan data, CancellationToken ct)
		{
			try
			{
				if (clanComponent != null && data != null)
				{
					// Skips reload data for a clan other than the one currently held.
					if (clanComponent.Clan?.Id == data.Id)
					{
						// The local player's own FedId is excluded from the lookup.
						var newClanMembersList = data.Members
							.Where(x => ((string)x.FedId != (string)Session.FedId))
							.Select(x => { return new Credential((string)x.FedId); })
							.ToList();

						if (newClanMembersList.Count > 0)
						{
							List<Credential> playersOnline = await GetOnlineStatusClient(newClanMembersList, ct);
							ClanMembersCredentialList = newClanMembersList;

							bool wasAnyOnline = false;
							foreach (Credential fedId in playersOnline)
							{
								wasAnyOnline |= RefreshOnlineStatus(fedId, true);
							}
							if (wasAnyOnline)
							{
								OnlineStatusChanged?.Invoke(this, null);
							}
						}

						if (ClanMembersCredentialList.Count > 0)
						{
							await RegisterTargetsForHolosSession(ct);
						}
					}
				}
			}
			catch (Exception ex) { }
		}

		private void GameHolosSessionsComponent_OnHolosSessionAlertReceived(object sender, HolosSessionAlertEventArgs e)
		{
			// Any action other than SessionCreated is treated as going offline.
			if (RefreshOnlineStatus(e.SessionOwner, e.SessionAction == HolosSessionAlert.HolosSessionAction.SessionCreated))
			{
				OnlineStatusChanged?.Invoke(this, e);
			}
		}


		/// <summary>
		/// Applies the status to the matching social entry and clan member, whichever exist, and
		/// returns true only if at least one value changed.
		/// </summary>
		private bool RefreshOnlineStatus(Credential fedId, bool isOnline)
		{
			bool shouldMarkAsDirty = false;

			if (socialComponent != null)
			{
				SocialDataObject socialDataObject = socialComponent.SocialData.Find(x => x.FedId == (string)fedId);
				if (socialDataObject != null && socialDataObject.IsOnline != isOnline)
				{
					socialDataObject.IsOnline = isOnline;
					shouldMarkAsDirty = true;
				}
			}

			if (clanComponent != null && clanComponent.Clan != null)
			{
				ClanMember clanMember = clanComponent.Clan.Members.Find(x => (string)x.FedId == (string)fedId);
				if (clanMember != null && clanMember.Online != isOnline)
				{
					clanMember.Online = isOnline;
					shouldMarkAsDirty = true;
				}
			}

			return shouldMarkAsDirty;
		}


		[Remote(RemoteAttribute.Permission.Anyone, RemoteAttribute.Permission.Server, true)]
		public async Task<List<Credential>> GetOnlineStatus(List<Credential> credentialList, CancellationToken ct = default)
		{
			// A default token is replaced by the component's own CancellationToken.
			if (ct == default)
			{
				ct = CancellationToken;
			}
			var remote = this.RemoteRequest(nameof(GetOnlineStatus));
			// When ShouldInvoke is set the call is forwarded remotely; otherwise FindHolosSessions
			// runs here, with null replaced by an empty list.
			if (remote.ShouldInvoke)
			{
				return (List<Credential>)await remote.InvokeAsync(credentialList, ct);
			}
			return await FindHolosSessions(credentialList, ct) ?? new List<Credential>();
		}

		/// <summary>
		/// Calls FindHolosSessions directly; any exception is swallowed and the empty list created
		/// above is returned.
		/// </summary>
		public async Task<List<Credential>> GetOnlineStatusClient(List<Credential> credentialList, CancellationToken ct)
		{
			var onlinePlayers = new List<Credential>();

			try
			{
				onlinePlayers = await FindHolosSessions(credentialList, ct);
			}
			catch (Exception ex)
			{

			}

			return onlinePlayers;
		}

	}
}
