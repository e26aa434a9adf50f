/*
 * Serves arena (asynchronous PvP) data to the UI by forwarding calls to the player profile and the
 * world's ArenaTableComponent, and wrapping results in view objects. Opponent and revenge lists
 * live on the profile; the selected opponent is resolved by matching its FedId against the
 * pre-mission state, regular list first, then revenge list. CachedArenaScore is shared state that
 * every CreateOpponentVO call passes to ComputeArenaPoint. Arena status refreshes run as
 * fire-and-forget tasks on the world's cancellation token, and without a caller callback the
 * result raises ArenaStateUpdate.
 */
using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Managers;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.AsyncPVP.VO;
using EventType = Game.PlayerProfileComponent.EventType;

namespace UserInterface.Bridges.AsyncPVP
{
    public class ArenaEventArgs
    {
        public PlayerProfileComponent.EventStatus EventStatus { get; set; }
    }
	
	public class AsyncPVPBridge : Bridge 
	{
		public delegate void ArenaEventHandler(object sender, ArenaEventArgs args);
        public event ArenaEventHandler ArenaStateUpdate;
        public string PVPEnergy { get { return "Energy"; } }
		public string PVPCurrency { get { return "Pvp"; } }
		public string PVPTrophy { get { return "AsyncPVPTrophy"; } }
        /// <summary>
        /// Until a caller assigns it, -1 is the player score handed to ComputeArenaPoint for every
        /// opponent view object.
        /// </summary>
        public int CachedArenaScore { get; set; } = -1;
		public AsyncOpponentVO PreSelectedOpponent { get; set; }
		//use same flag for all UI to check for Arena availability
		public bool IsArenaAvailable { get { return Root?.Profile?.IsCurrentEventAvailable( EventType.Arena) == true;} } 
		
		public AsyncPVPBridge (RootManager root) : base( root)
		{
		}
		
		public override void Destroy()
		{
			base.Destroy();
		}

		/// <summary>
		/// Data may be null; the view object is still built and its expected score is computed from
		/// whatever Score it holds.
		/// </summary>
		public AsyncOpponentVO CreateOpponentVO(PlayerProfileComponent.ArenaOpponent data = null)
		{
			AsyncOpponentVO vo = new AsyncOpponentVO(data);
            vo.ExpectedScore = Profile.ComputeArenaPoint(true, CachedArenaScore, vo.Score);
            return vo;
		}

		public bool CanRefreshOpponents()
		{
			return Profile.CanRefreshOpponentList();
		}

        public Time GetRefreshTimer()
        {
            // Seconds until the next free refresh by server time; this is not clamped, so once the
            // refresh time has passed the value is negative.
            return Time.FromSeconds( (float)(Profile.NextFreeRefresh - Profile.GetServerTime()).TotalSeconds);
        }

		public bool IsNewArenaSeason()
		{
			// A new season is signalled whenever the arena event id stored on the profile differs
			// from the current arena event index.
			return !(Profile.ArenaCurEventId == Profile.GetCurrentEventIndex(EventType.Arena));
        }

        public bool IsOpponentLoaded()
        {
            return Profile.IsArenaOpponentLoaded();
        }

		public void LoadOpponents(System.Action<UserInterfaceRequestResponse> callback)
		{
			Profile.LoadArenaOpponent(callback);
		}
		
		public void RequestOpponents(bool isFreeRefresh, System.Action<PlayerProfileComponent.RefreshArenaOpponentListResult> callback)
		{
			Profile.GetArenaOpponent(isFreeRefresh, callback);
		}

		public AsyncOpponentVO GetSelectedOpponent()
		{
			int index = -1;
			if(Profile.ArenaOpponentList != null)
			{
				// The regular list is searched first, so a FedId found there wins over a revenge
				// entry with the same id.
				index = Profile.ArenaOpponentList.FindIndex(x => x.FedId == Profile.PreMissionState.SelectedArenaOpponent);
				if(index >= 0)
				return GetOpponent(index);
			}
			if(Profile.ArenaRevengeOpponentList != null)
			{
				// The index comes from GetRevengeOpponentList, the same sequence
				// GetRevengeOpponent reads, so the index addresses the matched entry.
				index = Profile.GetRevengeOpponentList().FindIndex(x => x.FedId == Profile.PreMissionState.SelectedArenaOpponent);
				if(index >= 0)
				return GetRevengeOpponent(index);
			}
			// Null when neither list holds the selected FedId.
			return null;
		}

        public void RefreshArenaState(System.Action<PlayerProfileComponent.EventStatusResponse> callback = null)
        {
            // The call returns before the response arrives; when a callback is given,
            // ArenaStateUpdate is not raised for this refresh.
            if (callback == null)
                Profile.GetEventStatusTask(Stage.World.CancellationToken, PlayerProfileComponent.EventType.Arena, RefreshArenaStateCallback).FireAndForgetTask();
            else
                Profile.GetEventStatusTask(Stage.World.CancellationToken, PlayerProfileComponent.EventType.Arena, callback).FireAndForgetTask();
        }

        private void RefreshArenaStateCallback(PlayerProfileComponent.EventStatusResponse obj)
        {
            ArenaEventArgs args = new ArenaEventArgs() { EventStatus = obj.EventStatus };
            // With no subscribers this does nothing.
            if (ArenaStateUpdate != null) ArenaStateUpdate(this, args);
        }

		public async Task<PlayerProfileComponent.ArenaRankResult> GetPVPRank(CancellationToken ct)
		{
			return await Profile.GetArenaRankTask(ct);
		}

		public void GetArenaScore(System.Action<int> callback)
		{
			Profile.GetArenaScore(callback);
		}
		
		public int GetLeagueCount()
		{
			return Stage.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueDefinitions(Profile, EventType.Arena).Count;
		}

		public ArenaLeagueVO GetArenaLeagueByIndex(int index, bool isDescending = true)
		{
			// Flips the index so 0 means the last league; with 5 leagues, index 0 becomes 4 and
			// index 4 becomes 0.
			if(isDescending)
				index = GetLeagueCount() - 1 - index;
			PlayerProfileComponent.EventType type = EventType.Arena;
			List<ArenaTableComponent.LeagueInfo> config = Stage.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueDefinitions(Profile, type);
			// Returns null before any reward lookup when there is no CRM or no GameCrmComponent
			// for the player.
			if(Stage.World.CRM?.GetUserComponent<GameCrmComponent>(Profile.FedId) == null)
				return null;
			int seasonIndex = Profile.GetCurrentEventIndex(type);
			List<LevelRewardData> rewardData = Stage.World.GetGlobalComponent<ArenaTableComponent>().GetRewardListByIndex(Profile, type, seasonIndex, index);
			var data = config.ElementAtOrDefault(index);
			// An out-of-range index yields null through ElementAtOrDefault.
			if(data == null)
				return null;
			
			var vo = new ArenaLeagueVO(data);
			vo.Rewards = new List<RewardVO>();
			foreach (var rewardVO in rewardData)
			{
				vo.Rewards.Add(new RewardVO(rewardVO, Root.GetBridge<InventoryBridge>()));
			}
			
			return vo;
		}

		public int GetAttackTargetCount()
		{
			// Unlike GetSelectedOpponent, this and the next count require ArenaOpponentList to be
			// non-null.
			return Profile.ArenaOpponentList.FindAll(x => x.ArenaOpponentInfo != null).Count;
		}

		public int GetAvailableAttackTargetCount()
		{
			return Profile.ArenaOpponentList.FindAll(x => !x.IsAttemptMaxed && !x.IsDefeated).Count;
		}

		public AsyncOpponentVO GetOpponent(int index)
		{
			// A null list or out-of-range index gives null data, which CreateOpponentVO still
			// wraps.
			var data = Profile.ArenaOpponentList?.ElementAtOrDefault(index);
			return CreateOpponentVO(data);
		}

		public void RequestRevengeTargets(System.Action<PlayerProfileComponent.RefreshArenaOpponentListResult> callback)
		{
			Profile.LoadArenaRevengeOpponent(callback);
		}

		public int GetRevengeTargetCount()
		{
			return Profile.GetRevengeOpponentList().Count;
		}

		public bool RevengeListCleanable()
		{
			// True when any revenge entry has a status other than NotAvailable; an empty list
			// gives false.
			return Profile.GetRevengeOpponentList().Any(x => x.GetStatus() != PlayerProfileComponent.RevengeStatus.NotAvailable);
		}

		public int GetAvailableRevengeTargetCount()
		{
			return Profile.GetRevengeOpponentList().FindAll(x => !x.IsDefeated && !x.IsAttemptMaxed).Count;
		}

		public RevengeOpponentVO GetRevengeOpponent(int index)
		{
			var data = Profile.GetRevengeOpponentList().ElementAtOrDefault(index);
			return new RevengeOpponentVO(data);
		}

		public void SetDefense(List<int> uniqueIDs, int leaderTraitIdx, System.Action<PlayerProfileComponent.ArenaDefenseResponse> callback)
        {
            var bridge = Root.GetBridge<PlayerProfileBridge>();
            // Drops the player's own entry from PlayerProfileDict before sending the new defense,
            // so that dictionary no longer holds the profile with the previous defense.
            if (bridge.PlayerProfileDict.ContainsKey((string)bridge.Profile.FedId))
            {
                bridge.PlayerProfileDict.Remove((string)bridge.Profile.FedId);
            }
            
            Profile.SetArenaDefense(uniqueIDs, leaderTraitIdx, callback);
        }

		public int GetRefreshCost()
		{
			// A fixed value that reads nothing from the profile or tables.
			return 10;
		}

		public int GetCurrentSeason()
		{
			return Profile.DebugGetCurrentSeasonIndex(EventType.Arena);
		}

		public int GetGuildRewardCount()
		{
			return Stage.World.GetGlobalComponent<ArenaTableComponent>().GetArenaGuildRewardDefinitions().Count;
		}
		
		public ArenaGuildLeagueVO GetGuildRewardByIndex(int index)
		{
			List<ArenaTableComponent.ArenaGuildRewardInfo> config = Stage.World.GetGlobalComponent<ArenaTableComponent>().GetArenaGuildRewardDefinitions();
			var vo = new ArenaGuildLeagueVO(config.ElementAtOrDefault(index));
			// Each tier starts one past the previous tier's MinimumRank; with limits 10 and 50,
			// index 1 covers 11 to 50, while index 0 keeps RankFrom at 0.
			if (index > 0)
				vo.RankFrom = config[index - 1].MinimumRank + 1;
			return vo;
		}

		public int GW_GetGuildRewardCount()
        {
            return Stage.World.GetGlobalComponent<ArenaTableComponent>().GW_GetGuildRewardDefinitions().Count;
        }

        public int GW_GetGuildRewardCurrentIndex(int rank, int totalEntries)
        {
            return Profile.GW_GetRewardListIndex(rank, totalEntries);
        }

		public ArenaLeagueVO GW_GetGuildRewardByIndex(int index)
        {
            List<ArenaTableComponent.GuildwarLeagueInfo> config = Stage.World.GetGlobalComponent<ArenaTableComponent>().GW_GetGuildRewardDefinitions();
            var data = config.ElementAtOrDefault(index);
            var vo = new ArenaLeagueVO(data);
            // Only the first RewardTable entry's bench-size table is used; null when there are no
            // entries.
            List<ArenaTableComponent.GuildwarLeagueRewardDetail> rewardTable = data.RewardTable.Count > 0? data.RewardTable[0].RewardTable : null;
            // Zero when any link in the chain is null, which skips the bench-size override.
            var defenseCount = Root?.Profile?.GetGuildwarInfo()?.DefBench?.Count ?? 0;
            if (rewardTable != null && defenseCount > 0)
            {
                // The first and last BenchSize serve as lower and upper bounds; with sizes 3 to 8,
                // a bench of 12 becomes 8 and a bench of 1 becomes 3.
                var tmpIdx = GameMath.Clamp(defenseCount, 
                    rewardTable[0].BenchSize, 
                    rewardTable[rewardTable.Count-1].BenchSize);
                // Rewards[0] exists because the constructor built one reward per RewardTable entry
                // and the table is non-empty here; no entry with exactly that bench size gives -1.
                vo.Rewards[0].Amount = rewardTable.Find(x => x.BenchSize == tmpIdx)?.ClanReward ?? -1;
                vo.Rewards[0].MaxAmount = 0;
            }

            // Percentage limits have no numeric starting rank, so RankFrom stays 0 for them.
            if (index > 0 && !data.MinimumRank.Contains('%'))
                vo.RankFrom = Convert.ToInt32(config[index - 1].MinimumRank) + 1;
            return vo;
        }

		public void DebugRequestWorthyOpponents(bool isFreeRefresh, System.Action<PlayerProfileComponent.RefreshArenaOpponentListResult> callback)
		{
			Profile.DebugGetWorthyArenaOpponent(isFreeRefresh, callback);
		}
	}
}
