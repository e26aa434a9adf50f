using System;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Database = Ixtarex.Engine.Database;

namespace Game
{
	// The clan's events that the achievements and the tracking listen to, and the clan design
	// (Design/Clan.xlsx): the general specs and each rank's rights.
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

		private readonly Util.DatabaseLoader clanDatabaseLoader = new Util.DatabaseLoader();

		/// <summary>
		/// The clan design database, loaded on first use.
		/// </summary>
		public Database GetDatabase()
		{
			if (clanDatabaseLoader.LoadTask == null)
				clanDatabaseLoader.LoadAsync(DatabasePath, World, true);
			clanDatabaseLoader.EnsureLoaded();
			return clanDatabaseLoader.Database;
		}

		public T GetTable<T>(string tableName) where T : Ixtarex.Engine.TableLoader.TableBase, new()
		{
			Database.Table table;
			return GetDatabase()?.Tables.TryGetValue(tableName, out table) == true ? Util.TableLoader.LoadTable<T>(table) : null;
		}

		public ClanSpecsData GetClanSpecs()
		{
			return clanSpecsData ?? (clanSpecsData = GetTable<ClanSpecsDataCollection>(GeneralInfoTableName)?.FirstOrDefault() ?? new ClanSpecsData());
		}

		public ClanHierarchySpecsCollection GetClanHierarchySpecsCollection()
		{
			return hierarchySpecs ?? (hierarchySpecs = GetTable<ClanHierarchySpecsCollection>(ClanRightsTableName));
		}

		/// <summary>
		/// Whether the player's rank has the right.
		/// </summary>
		public bool HasRight(GameClanRight right)
		{
			if (Clan?.Me == null)
				return false;
			bool allowed;
			ClanHierarchySpecs rank = GetClanHierarchySpecsCollection()?[(int)Clan.Me.GetRank()];
			return rank != null && rank.Rights.TryGetValue(right, out allowed) && allowed;
		}

		public bool CanAcceptRequests() => HasRight(GameClanRight.AcceptInvite);

		// A member of a lower rank (a higher number) than the player's can be kicked, promoted or
		// demoted by a player with the right; a member can be promoted up to the rank under the
		// player's and demoted down to the lowest.
		public bool CanKick(Clan clan, ClanHierarchy hierarchy) => clan?.Me != null && hierarchy > clan.Me.GetRank() && HasRight(GameClanRight.Kick);

		public bool CanPromote(Clan clan, ClanHierarchy hierarchy) => clan?.Me != null && hierarchy - 1 > clan.Me.GetRank() && HasRight(GameClanRight.Promote);

		public bool CanDemote(Clan clan, ClanHierarchy hierarchy) => clan?.Me != null && hierarchy > clan.Me.GetRank() && hierarchy < ClanHierarchy.Member && HasRight(GameClanRight.Demote);

		/// <summary>
		/// Server-only members call this first.
		/// </summary>
		public void AssertIsServer()
		{
			if (!World.IsServer())
				throw new InvalidOperationException("A clan server operation ran on a client");
		}
	}
}
