using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	// The arena's opponents: the other players it offers to fight and their refresh, the one picked
	// for a fight, and the revenge list of those who attacked the player's defense.
	public partial class PlayerProfileComponent
	{
		// How many attackers the revenge list keeps, the latest.
		private const int REVENGE_LIST_SIZE = 5;

		/// <summary>
		/// Another player whom the arena offers to fight: who it is, what its card shows and how
		/// the player's attacks on it went.
		/// </summary>
		public class ArenaOpponent
		{
			public string FedId { get; set; }
			public string PlayerName { get; set; }
			public string Avatar { get; set; }
			public int Level { get; set; }
			public int Score { get; set; }
			public int BattleRating { get; set; }
			public int DefenseLeaderTraitIdx { get; set; }
			public List<LoadoutDataSimplified> HeroesDefenseList { get; set; }
			public ArenaOpponent ArenaOpponentInfo { get; set; }
			public bool IsDefeated { get; set; }
			public bool IsAttemptMaxed { get; set; }

			// The player as the debug arena search found it, its defense team and story.
			public MatcherComponent.MatcherArenaPlayer Player { get; set; }
			public int Ranking { get; set; }
			public List<LoadoutDataSimplified> PlayerDefense { get; set; }
			public int CrowdStrength { get; set; }
			public JObject ArenaDefenseStory { get; set; }

			public ArenaOpponent()
			{
			}

			// An opponent of the debug arena search: its ranking is its arena score, its defense
			// team the one its card shows.
			public ArenaOpponent(MatcherComponent.MatcherArenaPlayer player, int ranking, int battleRating, List<LoadoutDataSimplified> playerDefense, int crowdStrength, JObject arenaDefenseStory)
			{
				Player = player;
				FedId = player?.PlayerFedID;
				PlayerName = player?.NickName;
				Ranking = ranking;
				Score = ranking;
				BattleRating = battleRating;
				PlayerDefense = playerDefense;
				HeroesDefenseList = playerDefense;
				CrowdStrength = crowdStrength;
				ArenaDefenseStory = arenaDefenseStory;
			}
		}

		public List<ArenaOpponent> ArenaOpponentList { get; set; } = new List<ArenaOpponent>();

		// When the opponent list may be refreshed again for free (at the start of the next day).
		public DateTime NextFreeRefresh { get; set; }

		public bool CanRefreshOpponentList()
		{
			return GetServerTime() >= NextFreeRefresh;
		}

		private void ResetNextFreeRefresh()
		{
			NextFreeRefresh = GetServerTime().Date.AddDays(1);
		}

		// Makes the arena's opponents from the profile cards that the searches found: each other
		// player once, with a defense team, weakest first. A reset replaces the list.
		private RefreshArenaOpponentListResult.Result ParseArenaOpponent(List<List<JObject>> resultList, bool isReset)
		{
			if (!SceneExtentions.IsServer(this.World))
			{
				return RefreshArenaOpponentListResult.Result.Failure;
			}
			var opponents = isReset ? new List<ArenaOpponent>() : ArenaOpponentList.ToList();
			foreach (var card in resultList.Where(x => x != null).SelectMany(x => x).Select(x => new MatcherComponent.MatcherPlayerProfileItem(x)))
			{
				if (!string.IsNullOrEmpty(card.FedId) && card.FedId != (string)FedId && card.HeroesDefenseList?.Count > 0 && !opponents.Any(x => x.FedId == card.FedId))
				{
					var opponent = new ArenaOpponent { FedId = card.FedId, PlayerName = card.PlayerName, Avatar = card.Avatar, Level = card.Level, Score = card.ArenaScore, BattleRating = card.BattleRating, HeroesDefenseList = card.HeroesDefenseList };
					opponent.ArenaOpponentInfo = opponent;
					opponents.Add(opponent);
				}
			}
			ArenaOpponentList = opponents.OrderBy(x => x.BattleRating).ThenBy(x => x.Score).ToList();
			return RefreshArenaOpponentListResult.Result.Success;
		}

		// The selected arena opponent's name and team, as the arena level spawns them.
		public string ArenaOpponentName { get; set; }

		public LoadoutHeroCollection ArenaSpawnInfoList { get; set; }

		public bool IsArenaOpponentLoaded() => ArenaOpponentList != null && ArenaOpponentList.Count > 0;

		/// <summary>
		/// Refreshes the arena's opponents (free or paid) and tells the result.
		/// </summary>
		public void GetArenaOpponent(bool isFreeRefresh, Action<RefreshArenaOpponentListResult> callback)
		{
			MoreAsync.FireAndForgetTask(GetArenaOpponentTask(World.CancellationToken, isFreeRefresh, false, callback));
		}

		/// <summary>
		/// The opponents the player has, fetched for free when it has none yet.
		/// </summary>
		public void LoadArenaOpponent(Action<RefreshArenaOpponentListResult> callback)
		{
			if (IsArenaOpponentLoaded())
			{
				callback?.Invoke(new RefreshArenaOpponentListResult { ResultState = RefreshArenaOpponentListResult.Result.Success });
				return;
			}
			MoreAsync.FireAndForgetTask(GetArenaOpponentTask(World.CancellationToken, true, true, callback));
		}

		async Task GetArenaOpponentTask(CancellationToken ct, bool isFreeRefresh, bool automatic, Action<RefreshArenaOpponentListResult> callback)
		{
			RefreshArenaOpponentListResult response = new RefreshArenaOpponentListResult();
			try
			{
				response.ResultState = await GetArenaOpponentRequest(ct, isFreeRefresh, automatic);
				if (response.ResultState == RefreshArenaOpponentListResult.Result.Failure)
					response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(false);
			}
			catch (Exception)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			callback?.Invoke(response);
		}

		/// <summary>
		/// The revenge list is the profile's (synchronized from the server): it is there once
		/// the profile is.
		/// </summary>
		public void LoadArenaRevengeOpponent(Action<RefreshArenaOpponentListResult> callback)
		{
			callback?.Invoke(new RefreshArenaOpponentListResult { ResultState = RefreshArenaOpponentListResult.Result.Success });
		}

		// Where an attack on the player's arena defense stands for the revenge list.
		public enum RevengeStatus
		{
			NotAvailable,
			NotAttacked,
			Attacked,
			Defended,
			DefendedOther,
			Revenged,
			RevengedOther,
		}

		/// <summary>
		/// A player who attacked the player's arena defense, whom the player may fight back: who it
		/// is (as an arena opponent), its attack and what it won.
		/// </summary>
		public class ArenaRevengeOpponent : ArenaOpponent
		{
			public int RevengeId { get; set; }
			public string ClanAlias { get; set; }
			public int RevengePoints { get; set; }
			public DateTime RevengeDate { get; set; }
			public int AttackLeaderTraitIdx { get; set; }
			public List<LoadoutDataSimplified> HeroesAttackList { get; set; } = new List<LoadoutDataSimplified>();

			/// <summary>
			/// Revenged once the player beat the attacker back; Defended when the defense held
			/// (the attack gave the player points); NotAvailable once the attempts ran out; else
			/// the revenge is still to be fought (NotAttacked).
			/// </summary>
			public RevengeStatus GetStatus()
			{
				if (IsDefeated)
					return RevengeStatus.Revenged;
				if (RevengePoints > 0)
					return RevengeStatus.Defended;
				if (IsAttemptMaxed)
					return RevengeStatus.NotAvailable;
				return RevengeStatus.NotAttacked;
			}
		}

		/// <summary>
		/// The latest attackers of the player's arena defense, newest first.
		/// </summary>
		[SyncReliable, TemplateIgnore(false)]
		public List<ArenaRevengeOpponent> ArenaRevengeOpponentList { get; set; } = new List<ArenaRevengeOpponent>();

		/// <summary>
		/// An attack on the player's defense (the "NewRevenge" message's data) joins the revenge
		/// list, newest first, with an id of its own; the oldest beyond the list's size leave it.
		/// </summary>
		public void AddRevengeOpponentEntry(JObject data)
		{
			ArenaRevengeOpponent entry = data?.ToObject<ArenaRevengeOpponent>();
			if (entry == null || string.IsNullOrEmpty(entry.FedId))
				return;
			entry.RevengeId = ArenaRevengeOpponentList.Count == 0 ? 0 : ArenaRevengeOpponentList.Max(x => x.RevengeId) + 1;
			if (entry.RevengeDate == default(DateTime))
				entry.RevengeDate = GetServerTime();
			ArenaRevengeOpponentList.Insert(0, entry);
			if (ArenaRevengeOpponentList.Count > REVENGE_LIST_SIZE)
				ArenaRevengeOpponentList.RemoveRange(REVENGE_LIST_SIZE, ArenaRevengeOpponentList.Count - REVENGE_LIST_SIZE);
		}

		public List<ArenaRevengeOpponent> GetRevengeOpponentList()
		{
			return ArenaRevengeOpponentList;
		}
	}
}
