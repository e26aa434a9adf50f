using System.Linq;
using Ixtarex.OnlinePlatform;
using Database = Ixtarex.Engine.Database;

namespace Game
{
	// The clan design (Design/Clan.xlsx): the general specs and each rank's rights.
	public partial class GameClanComponent
	{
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
			// The ranks' collection fills itself (it reads each rank's "Right.<name>" columns).
			return hierarchySpecs ?? (hierarchySpecs = GetDatabase()?.GetTable<ClanHierarchySpecsCollection>(ClanRightsTableName));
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

		// The guild war's rights of the player's rank: registering the clan and choosing its
		// benches, starting a matchup.
		public bool CanRegisterGuildwar() => HasRight(GameClanRight.GuildwarRegistration);

		public bool CanEditGuildwarBench() => HasRight(GameClanRight.GuildwarRegistration);

		public bool CanStartGuildwarMatchup() => HasRight(GameClanRight.GuildwarMatchup);
	}
}
