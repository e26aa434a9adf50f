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
	// The arena: the player's score and the story of its changes, the points a fight gives or
	// takes, the season's bonuses, and the defense team that other players attack.
	public partial class PlayerProfileComponent
	{
		// The arena season whose score was last posted on its own at the season's start.
		public int ArenaAutoPostSeason { get; set; } = -1;

		public bool IsArenaScoreSet { get; set; }

		public bool IsInArenaGroup { get; set; }

		// Before a fight: the score the player starts with, counted as lost, and what a loss costs.
		int MyArenaScoreAtStart;
		public int ArenaScoreFailureResult { get; set; }

		// The name the defense team is saved under.
		public static string ArenaDefenseLoadoutName => "ArenaDefense";

		// The scores the player's arena score went through, newest last.
		public List<PlayerArenaStoryEntry> ArenaStory { get; set; } = new List<PlayerArenaStoryEntry>();

		// Records a score; with fxFirst a first score becomes the story's start.
		public void AddArenaStory(int score, bool fxFirst = true, string tag = null)
		{
			if (fxFirst || ArenaStory.Count == 0 || ArenaStory[ArenaStory.Count - 1].Score != score)
				ArenaStory.Add(new PlayerArenaStoryEntry { Score = score, Date = GetServerTime(), Tag = tag });
		}

		public string GetArenaGroupName()
		{
			return GetCurrentEventId(EventType.Arena);
		}

		// The player's arena fights: attacks won and lost, and the gems spent on them.
		public class ArenaStatistics
		{
			public int AttW { get; set; }
			public int Att { get; set; }
			public int Gem { get; set; }
		}

		public ArenaStatistics ArenaStats { get; set; } = new ArenaStatistics();

		static async Task<string> TryReadResponseAsStringAsync(System.Net.Http.HttpResponseMessage response)
		{
			try
			{
				return response?.Content == null ? null : await response.Content.ReadAsStringAsync();
			}
			catch (Exception)
			{
				return null;
			}
		}

		// The stored profile that a merge answers with: its arena score, -1 when it holds none.
		static int ReadArenaScoreFromResponse(string data)
		{
			try
			{
				var token = string.IsNullOrEmpty(data) ? null : JToken.Parse(data).SelectToken("_dhc.ArenaDefense.ArenaScore");
				return token == null ? -1 : token.Value<int>();
			}
			catch (Exception)
			{
				return -1;
			}
		}

		static string ReadClanFromResponse(string data)
		{
			try
			{
				return string.IsNullOrEmpty(data) ? null : (string)JToken.Parse(data).SelectToken("clan");
			}
			catch (Exception)
			{
				return null;
			}
		}

		// The points an arena fight gives: the table's K times the result less its expectation
		// (Elo); a loss gives a negative number.
		public int ComputeArenaPoint(bool victory, double myScore, int opponentScore)
		{
			var table = World.GetGlobalComponent<ArenaTableComponent>();
			double expected = 1.0 / (1.0 + Math.Pow(10.0, (opponentScore - myScore) / 400.0));
			return (int)Math.Round(table.K_Rating * ((victory ? 1.0 : 0.0) - expected));
		}

		// The score of the fight the player just ended, what a loss costs reckoned from both
		// players' scores: a request, as the scores are the server's.
		async Task<MissionResult.Status> EndArenaMission(CancellationToken ct, MissionResult.Status status)
		{
			var remote = MakeRemote(ct);
			if (remote.ShouldInvoke)
				return (MissionResult.Status)await remote.InvokeAsync(ct, status);
			await CalculateNewArenaScore(ct, status == MissionResult.Status.Success, true);
			return MissionResult.Status.Success;
		}

		// The arena score that the player's stored profile holds (0 when it does not parse).
		private async Task<int> GetArenaScoreServer(CancellationToken ct)
		{
			string scoreString = await Session.GetService<StorageService>().GetProfileField(PlayerAsyncPvPInfo.DataKeyPlayerArenaScore, PermId.StorageRoERestrictedAccess, Credential.Me, ct);
			int.TryParse(scoreString, out int score);
			return score;
		}

		/// <summary>
		/// The running arena season bonus events' stats by element, for the attacking side or the
		/// defending one; bonuses of one stat type add up.
		/// </summary>
		public Dictionary<string, Dictionary<Stats.Type, StatValue>> GetArenaSeasonBonus(bool isAttack)
		{
			var result = new Dictionary<string, Dictionary<Stats.Type, StatValue>>();
			foreach (var seasonEvent in GetActiveTLE<TimeLimitedArenaSeasonBonusEvent>())
			{
				foreach (var element in isAttack ? seasonEvent.Attack : seasonEvent.Defense)
				{
					if (!result.TryGetValue(element.Key, out var stats))
						result.Add(element.Key, stats = new Dictionary<Stats.Type, StatValue>());
					foreach (var value in element.Value)
					{
						if (!stats.TryGetValue(value.Type, out var sum))
							stats.Add(value.Type, sum = new StatValue { Type = value.Type });
						sum.Flat += value.Flat;
						sum.Percent += value.Percent;
					}
				}
			}
			return result;
		}

		public class ArenaDefenseResponse : UserInterfaceRequestResponse
		{
			public enum ArenaDefenseResponseStatus
			{
				Success,
				ErrorTimerNotElapsed,
				ErrorInvalidTeam,
			}

			public ArenaDefenseResponseStatus ArenaDefenseStatus { get; set; }
		}

		// The arena team that defends the player against the others' attacks, with its leader's
		// place in it.
		[SyncReliable, TemplateIgnore(false)]
		public List<int> ArenaDefenseTeam { get; set; } = new List<int>();

		[SyncReliable, TemplateIgnore(false)]
		public int ArenaDefenseLeaderTraitIdx { get; set; } = -1;

		// When the defense may be set again.
		[SyncReliable, TemplateIgnore(false)]
		public DateTime NextAvailableArenaDefenseSet { get; set; }

		/// <summary>
		/// Sets the arena defense to heroes the player owns: refused before the cooldown of the
		/// last setting ran out, and for an empty team or a hero the player lacks. The team's id
		/// is its heroes' unique ids.
		/// </summary>
		public void SetArenaDefense(List<int> uniqueIDs, int leaderTraitIdx, Action<ArenaDefenseResponse> callback)
		{
			SetArenaDefenseAsync(World.CancellationToken, uniqueIDs, leaderTraitIdx, callback).FireAndForgetTask();
		}

		async Task SetArenaDefenseAsync(CancellationToken ct, List<int> uniqueIDs, int leaderTraitIdx, Action<ArenaDefenseResponse> callback)
		{
			ArenaDefenseResponse response;
			try
			{
				response = await SetArenaDefenseRequest(ct, uniqueIDs, leaderTraitIdx);
			}
			catch (Exception e)
			{
				response = new ArenaDefenseResponse { ErrorMessage = e.Message };
				response.SetTimeout();
			}
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
			{
				OnDefenseSet?.Invoke(this, uniqueIDs);
				SetAsyncTeamEvent?.Invoke(this, new SetAsyncTeamEventArgs { Team = uniqueIDs });
			}
			callback?.Invoke(response);
		}

		public async Task<ArenaDefenseResponse> SetArenaDefenseRequest(CancellationToken ct, List<int> uniqueIDs, int leaderTraitIdx)
		{
			var request = MakeRemote(ct, true, nameof(SetArenaDefenseRequest));
			if (request.ShouldInvoke)
			{
				return (ArenaDefenseResponse)await request.InvokeAsync(ct, uniqueIDs, leaderTraitIdx);
			}

			var response = new ArenaDefenseResponse { Status = UserInterfaceRequestResponse.RequestStatus.InvalidParameters };
			DateTime now = GetServerTime();
			if (now < NextAvailableArenaDefenseSet)
			{
				response.ArenaDefenseStatus = ArenaDefenseResponse.ArenaDefenseResponseStatus.ErrorTimerNotElapsed;
				return response;
			}
			if (uniqueIDs == null || uniqueIDs.Count == 0 || uniqueIDs.Any(id => GetHero(id) == null))
			{
				response.ArenaDefenseStatus = ArenaDefenseResponse.ArenaDefenseResponseStatus.ErrorInvalidTeam;
				return response;
			}
			ArenaDefenseTeam = new List<int>(uniqueIDs);
			ArenaDefenseLeaderTraitIdx = leaderTraitIdx;
			DefenseTeamId = string.Join(",", uniqueIDs);
			NextAvailableArenaDefenseSet = now.AddSeconds(World.GetGlobalComponent<ArenaTableComponent>()?.DefenseCooldown ?? 0);
			response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
			await PostTransaction(ct);
			return response;
		}
	}
}
