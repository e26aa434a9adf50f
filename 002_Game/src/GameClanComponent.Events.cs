using System;
using System.Threading.Tasks;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
	// The clan's events that the achievements and the tracking listen to.
	public partial class GameClanComponent
	{
		/// <summary>
		/// A guild event with the guild's id and its check-ins of the day.
		/// </summary>
		public class GuildMemberInteractionArgs : GuildInteractionArgs
		{
			public string GuildID;
			public int MemberCheckin;
		}

		/// <summary>
		/// A clan request answered, for the tracking.
		/// </summary>
		public class ClanRequestInteractionArgs : EventArgs
		{
			public enum RequestAction
			{
				ACCEPT,
				REJECT,
			}

			public RequestAction requestAction;
			public string guildID;
			public string playerID;
		}

		public event EventHandler<ClanRequestInteractionArgs> ClanRequestInteractionEvent;

		private void SendRequestTracking(ClanRequestInteractionArgs args)
		{
			ClanRequestInteractionEvent?.Invoke(this, args);
		}

		public event Action<object, JoinClanEventData> JoinClanEvent;

		public event EventHandler SendGiftEvent;

		public event EventHandler CheckInEvent;

		public event EventHandler<GuildMemberInteractionArgs> GuildMemberInteractionEvent;

		private Clan _notifyKickedFrom;

		/// <summary>
		/// The clan the player was kicked from, as the server tells it; the local player's copy
		/// reacts when it is set.
		/// </summary>
		[SyncReliable(false, -1)]
		protected Clan NotifyKickedFrom
		{
			get { return _notifyKickedFrom; }
			set
			{
				if (NotifySet(ref _notifyKickedFrom, value, "NotifyKickedFrom"))
					if (value != null && BelongsToLocalPlayer)
						GameClanComponent_ClanKickedMeYouBastard(this, _notifyKickedFrom);
			}
		}

		// The player's request to join the clan was accepted: the player's clan is read again and
		// the join told.
		private void GameClanComponent_ClanJoinRequestAccepted(ClanComponent sender, Clan clan)
		{
			JoinAccepted().FireAndForgetTask();
		}

		private async Task JoinAccepted()
		{
			await ReloadClan(CancellationToken);
			if (HasClan)
				JoinClanEvent?.Invoke(this, new JoinClanEventData(Clan, World.GetProfileComponent()));
		}

		private void GameClanComponent_ClanJoinRequestDeclined(ClanComponent sender, Clan clan)
		{
			ShowTimedAlert("clan.ClanJoinRequestDeclined", clan?.Name);
		}

		// Someone asks to join the player's clan: its pending requests are read again.
		private void GameClanComponent_ClanJoinRequestReceived(ClanComponent sender, Clan clan)
		{
			if (clan != null)
				GetPendingRequests(CancellationToken, clan.Id, null).FireAndForgetTask();
		}
	}
}
