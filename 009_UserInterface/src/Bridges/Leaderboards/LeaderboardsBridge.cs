/*
 * Exposes the game's leaderboards to the menus as LeaderboardVOs kept in a list, whose positions
 * are the indexes callers use. Init builds the list from the LeaderboardsComponent definitions.
 * Each request method finds a VO and asks the component to fetch that board by id. On success,
 * Fetch overwrites the VO's Ranks and Rank from the answer's "global" table before the caller's
 * callback runs. The getters then read those cached rows by index and return null or 0 for an
 * index out of range. Init must therefore run first, and a fetch must finish before any rows
 * appear.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Leaderboards
{
	/// <summary>
	/// The game's leaderboards by index (in LeaderboardsComponent's order); a request fetches one
	/// and fills its VO's rows and the player's own rank from the answer's "entries" and
	/// "myEntry".
	/// </summary>
	public class LeaderboardsBridge : Bridge
	{
		/// <summary>
		/// Each VO's index equals its position in this list. Init replaces the list whole and
		/// GetOnlineLeaderboard appends at the end, so the two stay equal.
		/// </summary>
		private List<LeaderboardVO> _leaderboards = new List<LeaderboardVO>();

		/// <summary>
		/// This is null while there is no Stage, and the null-conditional calls below then do
		/// nothing.
		/// </summary>
		private LeaderboardsComponent Component => Stage?.World.GetGlobalComponent<LeaderboardsComponent>();

		public LeaderboardsBridge(RootManager root) : base(root)
		{
		}

		public void Init()
		{
			// Without a component the list becomes empty, so every index lookup misses. For
			// example, three definitions get indexes 0, 1 and 2 in definition order, and any event
			// boards added earlier are dropped.
			_leaderboards = (Component?.Leaderboards ?? new List<LeaderboardsComponent.LeaderboardDefinition>())
				.Select((x, i) => new LeaderboardVO(x.DisplayScore) { index = i, Id = x.LeaderboardId, Label = x.TabStringId, Description = x.TitleStringId })
				.ToList();
		}

		public int GetLeaderboardIndexById(string id)
		{
			return _leaderboards.FindIndex(x => x.Id == id);
		}

		public void GetRawDataRequest(int index, Action<LeaderboardsComponent.UILeaderboardRequestResponse, LeaderboardVO> callback, bool aroundMe)
		{
			// ElementAtOrDefault gives null for a negative or too-large index; the request is then
			// dropped without calling back.
			LeaderboardVO vo = _leaderboards.ElementAtOrDefault(index);
			if (vo == null)
				return;
			Fetch(vo, aroundMe, response => callback?.Invoke(response, vo));
		}

		public void GetGuildwarClanLeaderboardRequest(CancellationToken ct, Action<LeaderboardVO> callback, bool isClan, bool aroundMe)
		{
			// With isClan true this picks the first guild war board whose id contains "clan"; with
			// isClan false it picks the first one whose id does not.
			LeaderboardVO vo = _leaderboards.FirstOrDefault(x => Component.IsGuildwarLeaderboard(x.Id) && x.Id.Contains("clan") == isClan);
			if (vo == null)
				return;
			Fetch(vo, aroundMe, response =>
			{
				// Cancellation only suppresses the callback; the fetch still runs and the VO is
				// still filled.
				if (!ct.IsCancellationRequested)
					callback?.Invoke(vo);
			});
		}

		/// <summary>
		/// The leaderboard of the running event of type T, named by the event's id.
		/// </summary>
		public LeaderboardVO GetOnlineLeaderboard<T>() where T : GameTimeLimitedEvent
		{
			T ev = Profile?.GetInProgressEvents<T>().FirstOrDefault();
			if (ev == null)
				return null;
			LeaderboardVO vo = _leaderboards.FirstOrDefault(x => x.Id == ev.Id);
			if (vo == null)
			{
				// An event board with no definition is added on first use with the next free
				// index, which keeps that index valid for the getters; its score display is always
				// on.
				vo = new LeaderboardVO(true) { index = _leaderboards.Count, Id = ev.Id };
				_leaderboards.Add(vo);
			}
			return vo;
		}

		public void GetOnlineLeaderboardRequest<T>(Action<LeaderboardsComponent.UILeaderboardRequestResponse, LeaderboardVO> callback, bool aroundMe) where T : GameTimeLimitedEvent
		{
			LeaderboardVO vo = GetOnlineLeaderboard<T>();
			if (vo == null)
				return;
			Fetch(vo, aroundMe, response => callback?.Invoke(response, vo));
		}

		public int GetItemCount(int index)
		{
			// The count is zero both for an unknown index and for a board not fetched yet.
			return _leaderboards.ElementAtOrDefault(index)?.Ranks?.Count ?? 0;
		}

		public RankVO GetItem(int index, int itemIndex)
		{
			return _leaderboards.ElementAtOrDefault(index)?.Ranks?.ElementAtOrDefault(itemIndex);
		}

		public RankVO GetPlayerRank(int index)
		{
			return _leaderboards.ElementAtOrDefault(index)?.Rank;
		}

		public string GetLeaderboardDescription(int index)
		{
			return _leaderboards.ElementAtOrDefault(index)?.Description;
		}

		private void Fetch(LeaderboardVO vo, bool aroundMe, Action<LeaderboardsComponent.UILeaderboardRequestResponse> done)
		{
			Component?.FetchLeaderBoard(response =>
			{
				// On failure or missing data the VO keeps its previous rows, yet done still runs,
				// so callers must read the response status.
				if (response.Status == LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Success && response.Data != null)
				{
					// The component answers the board's rows and the player's own under "global".
					var board = response.Data.TryGetValue("global", out object global) ? global as Dictionary<string, object> : null;
					object entries = null;
					board?.TryGetValue("entries", out entries);
					// Row i gets Index i from its position in "entries", and an entry that is not
					// a dictionary becomes a null row.
					vo.Ranks = ((entries as List<object>) ?? new List<object>())
						.Select((x, i) => CreateRank(x as Dictionary<string, object>, i, vo.DisplayScore))
						.ToList();
					object myEntry;
					// The player's own row gets Index -1 and is null when "myEntry" is absent.
					vo.Rank = board != null && board.TryGetValue("myEntry", out myEntry) ? CreateRank(myEntry as Dictionary<string, object>, -1, vo.DisplayScore) : null;
				}
				done(response);
			}, vo.Id, aroundMe);
		}

		private static RankVO CreateRank(Dictionary<string, object> entry, int index, bool displayScore)
		{
			if (entry == null)
				return null;
			// This local helper returns the key's value when it is present and of type T;
			// otherwise, including when a present value has another type, it returns the fallback.
			T Get<T>(string key, T fallback) => entry.TryGetValue(key, out object value) && value is T t ? t : fallback;
			return new RankVO(displayScore)
			{
				Index = index,
				Id = Get<string>("fedId", null),
				Name = Get<string>("name", string.Empty),
				IsSelf = Get("isSelf", false),
				Score = Convert.ToInt32(Get<object>("score", 0)),
				Rank = Convert.ToInt32(Get<object>("rank", -1)),
				Level = Get("level", 1),
				Portrait = Get<string>("avatar", null),
				BattleRating = Get("battleRating", 0),
				IsRanked = entry.ContainsKey("ranked") ? Get("ranked", false) : Convert.ToInt32(Get<object>("rank", -1)) > 0,
			};
		}
	}
}
