#pragma warning disable 1587, 1591

using DataCollections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Collections;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using SequenceLite;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;
using GameLogical.Sequences.Custom;

#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
#pragma warning disable 1591, 0109

namespace Game
{
    public partial class GameClanComponent : ClanComponent, IFastAccess
    {
        private ClanBonus clanBonus;
        private List<ClanStatsBonusData> clanStatsBonusDataList;
        #region clan check in
        private const string CheckInLeaderboardFormat = "CheckIn";
        private const string CheckInDateFormat = "yyyy_MM_dd";

        private ClanCheckInRewardCollection clanCheckInRewardCollection;

        [SyncReliable]
        private int nbCheckIn = 0;
        #endregion clan check in

        #region clan war
        private const int REFRESH_TIME = 5;
        #endregion clan war


        /// <summary>
		/// Призак для проверки какую таблицу использовать, Dev или Prod
		/// </summary>
        private const string dev_key = "_dev";

        private const string category_key = "Clan";

        #region Properties

        #region Public

        /// <summary>
        /// Свойство для кланового освоения
        /// </summary>
        public const string SCORE_PROPNAME = "score";

        /// <summary>
        /// Свойство для уровин клана
        /// </summary>
        public const string LEVEL_PROPNAME = "level";

        public const string LOCATION_PROPNAME = "location";

        /// <summary>
        /// Свойство для Альяса клана
        /// </summary>
        public const string ALIAS_PROPNAME = "alias";

        /// <summary>
        /// Свойство для имени клана
        /// </summary>
        public const string NAME_PROPNAME = "name";


        /// <summary>
        /// Свойство для уникального идентификатора клана
        /// </summary>
        public const string ID_PROPNAME = "id";

        public const string LAST_LOGIN = "_last_login";
        #endregion

        #region Private
        private bool isLeavingClan = false;

        public const string MEMBER_SIZE_PROPNAME = "member_size";

        public const string TROPHIES_REQUIREMENT_PROPNAME = "trophies_requirement";

        public const string CLAN_LEVEL_PROPNAME = "_level";

        /// <summary>
        /// Свойсвто для банка клана
        /// </summary>
        public const string GUILDBANK_MONEY_PROPNAME = "_guildbank_money";

        public const string KICKED_MEMBERS = "_kicked_members";

        public const string LEAGUE_PROPNAME = "_league_id";

        public const string RANK_PROPNAME = "rank";


        public const string MOBA_SCORE_PROPNAME = "_mobaScore";

        public const string MOBA_RANK_PROPNAME = "_mobaRank";

        public const string ARENA_SCORE_PROPNAME = "_arenaScore";

        public const string ARENA_RANK_PROPNAME = "_arenaRank";

        public const string GUILDWAR_SCORE_PROPNAME = "_guildwarScore";

        public const string GUILDWAR_RANK_PROPNAME = "_guildwarRank";

        public const string GUILDWAR_READY_PROPNAME = "_guildwarRdy";

        public const string GUILDWAR_DEF_BR_PROPNAME = "_guildwarDefBR";

        public const string CURRENT_SEASON_PROPNAME = "_current_season_id";

        public const string BATTLE_RATING_PROPNAME = "_battle_rating";

        public const string LAST_BR_UPDATE_PROPNAME = "_last_br_update";


        /// <summary>
        /// Свойство для аватара клана
        /// </summary>
        public const string AVATAR_PROPNAME = "_avatar";

        /// <summary>
        /// Свойство для внесения вклада в клан
        /// </summary>
        public const string CONTRIBUTION_PROPNAME = "_contribution";

        public const string MIN_BATTLE_RATING_PROPNAME = "_min_battle_rating";

        public const string MIN_LEVEL_PROPNAME = "_min_level";

        public const string MESSAGE_OF_THE_DAY_PROPNAME = "_message_of_the_day";

        public const string GUILDWAR_PROPNAME = "_guildwar";

        public const string LD_GUILDWAR_LAST_MATCHES = "_lastMatches";

        public const string LD_GUILDWAR_END_MATCH = "_endMatch";

        public const string LD_GUILDWAR_NB_MATCH = "_nbMatch";

        public const string LD_GUILDWAR_GHOST = "_ghost";

        public const string LD_GUILDWAR_VERSION = "_ver";

        public const string LD_GUILDWAR_DEV_VERSION = "_dev_version";

        public const string ClanGiftType = "clan_gift";

        public const string ClanBattleRatingLeaderboardId = "clan_battle_rating";

        public const string ClanMemberEventMsgTag = "GuildMemEvent";

        #endregion Private
        #endregion

        private void InitClanBonus()
        {
            if(clanBonus == null)
            {
                clanBonus = new ClanBonus();
            }
        }

        public event EventHandler ClanBonusUpdated;

        private void ReloadClanBonus(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            SortedDictionary<Stats.Type, StatValue> statsBonus = new SortedDictionary<Stats.Type, StatValue>();

            // player in a clan
            if(clan != null)
            {
                int clanLevel = clan.GetClanLevel();
                var clanStatsBonus = GetClanBonusData(clanLevel);
                statsBonus = clanStatsBonus?.StatsList ?? new SortedDictionary<Stats.Type, StatValue>();
            }

            clanBonus.StatsList = new Dictionary<Stats.Type, StatValue>(statsBonus);

            ClanBonusUpdated?.Invoke(this, new EventArgs());
        }

        private List<ClanStatsBonusData> GetClanBonusData()
        {
            if(clanStatsBonusDataList == null)
            {
                List<ClanStatsBonusData> clanBonusData = null;
                Database clanDatabase = this.GetDatabase();
                Database.Table table;
                if(clanDatabase.Tables.TryGetValue(ClanStatsBonusTableName, out table))
                {
                    clanBonusData = SmartTableLoader.LoadTableAsList<ClanStatsBonusData>(table);
                }
                var previousStatsList = new List<StatValue>();

                foreach(var data in clanBonusData)
                {
                    foreach(var tableName in data.StatsListId)
                    {
                        if(clanDatabase.Tables.TryGetValue(tableName, out table))
                        {
                            var statsList = SmartTableLoader.LoadTableAsList<StatValueData>(table);
                            data.AddStatList(statsList);
                        }
                    }

                    // all level include the bonus of the previous level
                    // so we add those bonus here to make 1 complete list
                    data.AddStatList(previousStatsList);
                    previousStatsList = data.StatsList.Values.ToList();
                }

                clanStatsBonusDataList = clanBonusData;
            }

            return clanStatsBonusDataList;
        }

        public ClanStatsBonusData GetClanBonusData(int clanLevel)
        {
            ClanStatsBonusData clanStatsBonusData = null;

            var clanStatsBonusDataIndex = GetClanBonusData().FindIndex(item => item.Level == clanLevel);
            if(clanStatsBonusDataIndex != -1)
            {
                clanStatsBonusData = GetClanBonusData().ElementAt(clanStatsBonusDataIndex);
            }

            return clanStatsBonusData;
        }

        public ClanBonus ClanBonus { get { return clanBonus; } }

        public int GetClanStatCount(int clanLevel)
        {
            int count = 0;

            var clanStatBonus = GetClanBonusData(clanLevel);
            if(clanStatBonus != null)
            {
                count = clanStatBonus.StatsList.Count;
            }

            return count;
        }

        public StatValue GetClanStatAtIndex(int clanLevel, int index)
        {
            StatValue statValue = null;

            var clanStatBonus = GetClanBonusData(clanLevel);
            if(clanStatBonus != null)
            {
                statValue = clanStatBonus.StatsList.Values.ToList()[index];
            }

            return statValue;
        }

        public int GetClanIncreaseLevelCost(int clanLevel)
        {
            return GetClanBonusData(clanLevel)?.LevelIncreaseCost ?? 0;
        }
    }

    #region Game Custom Client

    public partial class GameClanComponent
    {
        private Clan _notifyClanJoinRequestAccepted = null;
        private Clan _notifyClanJoinRequestDeclined = null;
        bool IsRefreshing = false;
        DateTime lastClientLoginTime;

        CancellationTokenSource giftCancellationSource;
        private bool disableTracking;
    }

    #endregion

    #region Game Client Design
    public partial class GameClanComponent
    {
        private const string DatabasePath = "Design/Clan.xlsx";
        private const string GeneralInfoTableName = "ClanGeneralInfo";
        private const string ClanRightsTableName = "ClanMembersRight";

        private const string ClanEditableAmountInfoTableName = "ClanEditableAmount";
        private const string ClanLocationsTableName = "ClanLocation";
        private const string ClanEmblemsTableName = "ClanEmblems";
        private const string ClanEditParamTableName = "ClanEditableParameters";
        private const string ClanUpgradeLimitTableName = "ClanLimitUpgradePrice";
        private const string ClanEnergyConverterTableName = "EnergyGuildBankMoneyConverter";
        private const string ClanStatsBonusTableName = "GuildStats";

        private ClanSpecsData clanSpecsData;

        private ClanLocationDataCollection locations;

        private ClanHierarchySpecsCollection hierarchySpecs;

        private ClanUpgradeLimitDataCollection clanUpgradeLimitDataCollection;

        private ClanEditAmountsDataCollection clanEditAmountDataCollection;

        private ClanEnergyConverterDataCollection clanEnergyConverterDataCollection;

        private List<string> emblems;

        private Dictionary<string, bool> editableParameters;

        public bool CanEditClan()
        {
            if(Clan?.Me != null)
            {
                var hierarchyLevel = Clan.Me.GetRank();
                var hierarchySpec = GetClanHierarchySpecsCollection();
                if(hierarchySpec == null) return false;

                return hierarchySpec[hierarchyLevel]?.Rights[GameClanRight.EditClan] == true;
            }

            return false;
        }

        private Func<ClanMember, ClanMember, int> ClanFilter;

        #endregion

        static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();
    }

    #region Game Client API
    public partial class GameClanComponent
    {
        #region Clan Actions
        public void CreateClan(ClanCreationData creationData, Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(GamePreCreateClan(CancellationToken, creationData, callback));
        }

        public void JoinClan(string clanId, Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(GameJoinClan(CancellationToken, clanId, callback));
        }

        public void LeaveClan(Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(GameLeaveClan(CancellationToken, callback));
        }

        public void SearchClan(Dictionary<string, object> filter, Action<ClanOperationRequestResponse> callback)
        {
            var searchData = new ClanSearchData(filter);
            MoreAsync.FireAndForgetTask(GameSearchClan(CancellationToken, searchData, callback));
        }

        public void EditClan(ClanCreationData updateClan, Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(GameEditClan(CancellationToken, updateClan, callback));
        }

        public void GetClan(string clanId, Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(GameGetClan(CancellationToken, clanId, callback));
        }

        public void KickMember(ClanMember member, Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(KickAsync(CancellationToken, member, callback));
        }

        public void SendInvitation(string credential, Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(SendInvitationAsync(CancellationToken, credential, callback));
        }
        #endregion


        #region Invitations
        public void GetPendingInvitations(CancellationToken ct, Action<ClanOperationRequestResponse> callback, bool forceRefresh = false)
        {
            if(forceRefresh || DateTime.Now > NextPendingInvitationsRefresh)
            {
                MoreAsync.FireAndForgetTask(GetPendingInvitationsAsync(ct, callback));
            }
            else
            {
                if(callback != null)
                {
                    var response = new ClanOperationRequestResponse();
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                    callback(response);
                }
            }
        }

        public void AcceptPendingInvitation(string id, Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(AcceptInvitationAsync(CancellationToken, id, callback));
        }

        public void DeclinePendingInvitation(string id, Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(DeclineInvitationAsync(CancellationToken, id, callback));
        }
        #endregion

        #region Requests
        public void GetPendingRequest(string clanId, Action<ClanOperationRequestResponse> callback, bool forceRefresh = false)
        {
            if(forceRefresh || DateTime.Now > NextPendingRequestRefresh)
            {
                MoreAsync.FireAndForgetTask(GetPendingRequests(CancellationToken, clanId, callback));
                NextPendingRequestRefresh = DateTime.Now.AddMinutes(REFRESH_TIME);
            }
            else
            {
                if(callback != null)
                {
                    var response = new ClanOperationRequestResponse();
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                    callback(response);
                }
            }
        }

        public void GetSentPendingRequest(string clanId, Action<ClanOperationRequestResponse> callback, bool forceRefresh = false)
        {
            if(forceRefresh || DateTime.Now > NextSentPendingRequestRefresh)
            {
                MoreAsync.FireAndForgetTask(GetSentPendingRequests(CancellationToken, clanId, callback));
                NextSentPendingRequestRefresh = DateTime.Now.AddMinutes(REFRESH_TIME);
            }
            else
            {
                if(callback != null)
                {
                    var response = new ClanOperationRequestResponse();
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                    callback(response);
                }
            }
        }

        public void AcceptPendingRequest(string id, Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(AcceptRequestAsync(CancellationToken, id, callback));
        }

        public void DeclinePendingRequest(string id, Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(DeclineRequestAsync(CancellationToken, id, callback));
        }
        #endregion

        #region Others
        public void PromoteMember(string credential, Action<ClanOperationRequestResponse> callback)
        {
            const bool promote = true;
            MoreAsync.FireAndForgetTask(ChangeRankAsync(CancellationToken, promote, credential, callback));
        }

        public void DemoteMember(string credential, Action<ClanOperationRequestResponse> callback)
        {
            const bool promote = false;
            MoreAsync.FireAndForgetTask(ChangeRankAsync(CancellationToken, promote, credential, callback));
        }

        public void SendGiftToClan(string credential, Action<List<ClanGiftOperationRequestResponse>> callback)
        {
            List<Credential> credentials = new List<Credential>() { credential };
            MoreAsync.FireAndForgetTask(SendGiftAsync(CancellationToken, credentials, callback));
        }

        public void SendGiftToAllClan(Action<List<ClanGiftOperationRequestResponse>> callback)
        {
            List<Credential> clanMembers = new List<Credential>();
            if(HasClan)
            {
                clanMembers = Clan.Members.Select(member => member.FedId).ToList();
                clanMembers.Remove(FedId);
            }

            MoreAsync.FireAndForgetTask(SendGiftAsync(CancellationToken, clanMembers, callback));
        }
        #endregion
    }
    #endregion
    #region Clan CheckIn
    public partial class GameClanComponent
    {
        public void CheckIn(Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(CheckInAsync(CancellationToken, callback));
        }

        public void UpgradeClanLevel(Action<ClanOperationRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(UpgradeClanLevelAsync(CancellationToken, callback));
        }

        private void RefreshNbCheckIn(object sender, System.Timers.ElapsedEventArgs e)
        {
            MoreAsync.FireAndForgetTask(FetchNbCheckCoreAsync(World.CancellationToken));
        }

        private void RefreshCheckInOnClanReload(ClanComponent sender, Clan clan)
        {
            MoreAsync.FireAndForgetTask(FetchNbCheckCoreAsync(World.CancellationToken));
        }

        public int NbCheckIn
        {
            get { return nbCheckIn; }
            set { nbCheckIn = value; }
        }

        private ClanCheckInRewardCollection GetClanCheckInDataCollection()
        {
            // Should not change in-game
            if(clanCheckInRewardCollection == null)
            {
                clanCheckInRewardCollection = this.GetTable<ClanCheckInRewardCollection>("ClanCheckIn");

                foreach(var data in clanCheckInRewardCollection)
                {
                    data.CheckInDataTable = this.GetTable<ClanCheckInRewardDataCollection>(data.CheckInTable).Table;

                    var previousRewardList = new List<LevelRewardData>();
                    foreach(var dataInfo in data.CheckInDataTable)
                    {
                        Database.Table table;
                        if(this.GetDatabase().Tables.TryGetValue(dataInfo.Rewards, out table))
                        {
                            dataInfo.LevelRewardData = SmartTableLoader.LoadTableAsList<LevelRewardData>(table);

                            dataInfo.AddRewardList(previousRewardList);
                            previousRewardList = dataInfo.LevelRewardData;
                        }
                    }
                }
            }
            return clanCheckInRewardCollection;
        }

        private string GetCheckInLeaderboardId(DateTime date)
        {
            string dateString = date.ToString(CheckInDateFormat);
            string idString = $"{CheckInLeaderboardFormat}_{Clan.Id}_{dateString}";
            if(World.IsDev()) idString += dev_key;

            return idString;
        }

        public Leaderboard GetLeaderboard(string leaderboardId)
        {
            return Session.GetService<LeaderboardService>().GetLeaderboard(leaderboardId, Leaderboard.LeaderboardSort.Descending);
        }

        private async Task<bool> HasParticipated(Leaderboard leaderboard, CancellationToken ct)
        {
            var self = await leaderboard.SelfEntry(ct);
            return self != null;
        }

        private bool HasClaimedReward(PlayerProfileComponent profile, string leaderboardId)
        {
            return profile.LastClaimedClanCheckIn == leaderboardId;
        }

        private bool HasCheckedIn(PlayerProfileComponent profile, DateTime checkInDate)
        {
            return profile.LastClanCheckIn == checkInDate;
        }

        private async Task<float> GetCheckInRatio(Leaderboard leaderboard, CancellationToken ct)
        {
            float ratio = 0;

            float nbCheckedIn = leaderboard.GroupSize;
            var data = await leaderboard.Top(0, 1, ct, null);
            if(data != null && data.entries.Count > 0)
            {
                float nbMembers = data.entries[0].Score;
                if(nbMembers > 0)
                {
                    ratio = nbCheckedIn / nbMembers;
                }
            }

            return ratio;
        }

        private void SendCheckInReward(PlayerProfileComponent profile, List<LevelRewardData> rewardList)
        {
            InboxMessage.Sender sender = InboxMessage.Sender.Ixtarex;

            InboxMessage.LocInfo title = new InboxMessage.LocInfo("guild.checkin_inbox_title");
            InboxMessage.LocInfo subTitle = new InboxMessage.LocInfo("guild.checkin_inbox_subtitle");
            InboxMessage.LocInfo message = new InboxMessage.LocInfo("guild.checkin_inbox_msg");

            foreach(var rewardData in rewardList)
            {
                rewardData.Source = new TrackingSource
                {
                    From = Tracking.IncomeSource.GUILD_CHECK_IN
                };
            }

            InboxMessage checkInReward = new InboxMessage(InboxMessage.Category.Inbox, title, subTitle, message, sender.ToString(),7)
                {Rewards = rewardList};

            profile.AddMessage(checkInReward);
        }

        public int GetCheckInStepCount()
        {
            int count = 0;
            if(HasClan)
            {
                count = GetClanCheckInDataCollection().Table[Clan.MemberLimit].CheckInDataTable.Count;
            }
            return count;
        }

        public int GetCheckInCurrentStep()
        {
            int index = -1;

            if(HasClan)
            {
                index = GetClanCheckInDataCollection().Table[Clan.MemberLimit].GetCheckInRewardDataIndex(NbCheckIn);
            }

            return index;
        }

        public float GetCheckInRatioAtStep(int step)
        {
            float ratio = 0;
            if(Clan != null)
            {
                ratio = (float)step / Clan.MemberLimit;
            }

            return ratio;
        }

        public ClanCheckInRewardData GetCheckInRewardAtIndex(int index)
        {
            ClanCheckInRewardData data = null;

            if(HasClan)
            {
                data = GetClanCheckInDataCollection().Table[Clan.MemberLimit].GetCheckInRewardDataAtIndex(index);
            }

            return data;
        }

        public bool HasCheckedIn()
        {
            bool checkedIn = false;
            var pProfile = World.GetProfileComponent(FedId);
            if(pProfile != null)
            {
                var now = World.GetWorldServerTime().Date;
                checkedIn = pProfile.LastClanCheckIn == now;
            }

            return checkedIn;
        }
    }
    #endregion clan check in

    #region Game Client Server
    public partial class GameClanComponent
    {
        public event EventHandler<GuildInteractionArgs> GuildInteractionEvent;
    }
    #endregion

    public partial class GameClanComponent
    {
        public int GetSearchedClanCount(bool fromSearch)
        {
            return GetSearchedClanList(fromSearch).Count;
        }

        public Clan GetSearchedClanAtIndex(int index, bool fromSearch)
        {
            return GetSearchedClanList(fromSearch).ElementAtOrDefault(index);
        }
    }

    public partial class GameClanComponent
    {
        public int GetPendingRequestCount()
        {
            return PendingRequests.Count;
        }

        public GameSocialRequestObject GetPendingRequestAtIndex(int index)
        {
            return PendingRequests.ElementAtOrDefault(index);
        }

        public bool HasPlayerRequestedToJoin(string fedId)
        {
            return PendingRequests.Any(x => x.ExtraData.FedId == fedId);
        }

        public int GetSentPendingRequestCount()
        {
            return SentPendingRequests.Count;
        }

        public GameSocialRequestObject GetSentPendingRequestAtIndex(int index)
        {
            return SentPendingRequests.ElementAtOrDefault(index);
        }

        public bool HasSentPendingRequest(string fedId)
        {
            return SentPendingRequests.Find(x => x.ExtraData != null && x.ExtraData.FedId == fedId) != null;
        }
    }

    public partial class GameClanComponent
    {
        public int GetPendingInvitationCount()
        {
            return PendingInvitations?.Count ?? 0;
        }

        public SocialRequestObject GetPendingInvitationAtIndex(int index)
        {
            return PendingInvitations?.ElementAtOrDefault(index);
        }
    }
}
