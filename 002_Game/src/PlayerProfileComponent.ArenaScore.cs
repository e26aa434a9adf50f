/*
 * Applies arena score changes on the server after an arena fight. CalculateNewArenaScore updates
 * attack stats and picks the point change. ApplyArenaScoreToServer merges that change into the
 * player's stored arena score and applies the opposite change to the selected opponent. It then
 * adjusts both clans' event scores and posts the leaderboard. Both methods return 1000 when they
 * cannot produce a positive score.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.StorageApi;

namespace Game
{
	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
	{
		[Method(RpcTarget.Server)]
		[RpcConfig(QosType.Reliable)]
		public async Task<int> ApplyArenaScoreToServer(CancellationToken ct, int points, bool postToLeaderboard)
		{
			// Off the server, with the arena event unavailable, or with zero points, nothing is
			// stored and 1000 is returned.
			if (!World.IsServer() || !await IsCurrentEventAvailableServer(ct, EventType.Arena) || points == 0)
			{
				return 1000;
			}

			ct.ThrowIfCancellationRequested();
			int playerScore = -1;
			int defenderArenaScore = -1;

			try
			{
				// The Merge operation adds points to the stored field, and the reply is parsed for
				// the resulting score. A score of zero or below counts as not read.
				HttpResponseMessage response = await Session.GetService<StorageService>().SetProfileFieldWithResponse("_dhc.ArenaDefense.ArenaScore", points.ToString(), "storage storage_restricted", FedId, null, Operation.Merge, World.CancellationToken);
				string data = await TryReadResponseAsStringAsync(response);
				playerScore = ReadArenaScoreFromResponse(data);

				ct.ThrowIfCancellationRequested();

				if (postToLeaderboard && playerScore <= 0)
				{
					playerScore = await GetArenaScore(ct);
					ct.ThrowIfCancellationRequested();
				}

				if (playerScore > 0)
				{
					CachedArenaScore = playerScore;

					AddArenaStory(playerScore);
				}

				GameClanComponent clanUserComponent = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, ct);

				await ModifyClanEventScore(ct, clanUserComponent, clanUserComponent.Clan?.Id ?? string.Empty, EventType.Arena, points, null);

				ct.ThrowIfCancellationRequested();

				// The opponent loses exactly the points the player gained, both in stored score
				// and in its clan's event score.
				if (!string.IsNullOrEmpty(PreMissionState?.SelectedArenaOpponent))
				{
					response =
						await Session.GetService<StorageService>().SetProfileFieldWithResponse(
							"_dhc.ArenaDefense.ArenaScore",
							(-points).ToString(),
							"storage storage_restricted",
							(Credential)PreMissionState.SelectedArenaOpponent,
							null,
							Operation.Merge,
							World.CancellationToken);

					data = await TryReadResponseAsStringAsync(response);

					string defenderClanId = ReadClanFromResponse(data);
					defenderArenaScore = ReadArenaScoreFromResponse(data);

					ct.ThrowIfCancellationRequested();

					// When the reply carries no clan, the opponent's standard profile supplies it.
					// If that has none either, no clan score is changed.
					if (defenderClanId == null)
					{
						StandardProfile profile = await Session.GetService<StorageService>()
							.GetProfile((Credential)PreMissionState.SelectedArenaOpponent).GetStandardProfile(ct);
						defenderClanId = profile?.Clan;
					}

					if (defenderArenaScore <= 0)
					{
						defenderArenaScore = await GetArenaScoreFor(ct, PreMissionState.SelectedArenaOpponent);
						ct.ThrowIfCancellationRequested();
					}

					if (!string.IsNullOrEmpty(defenderClanId))
					{
						await ModifyClanEventScore(ct, clanUserComponent, defenderClanId, EventType.Arena,
							-points, PreMissionState.SelectedArenaOpponent);

						ct.ThrowIfCancellationRequested();
					}
				}

				if (postToLeaderboard && playerScore > 0)
				{
					await PostLeaderboardArena(ct, playerScore, defenderArenaScore, true);

					ct.ThrowIfCancellationRequested();
				}
			}
			catch (Exception)
			{
			}

			// Any exception ends the remaining steps. The method returns whatever positive score
			// was read by then, or 1000.
			return playerScore > 0 ? playerScore : 1000;
		}

		[Method(RpcTarget.Server)]
		[RpcConfig(QosType.Reliable)]
		public async Task<int> CalculateNewArenaScore(CancellationToken ct, bool success, bool calculateScoreResult)
		{
			int newArenaScore = 1000;

			if (!World.IsServer() || !await IsCurrentEventAvailableServer(ct, EventType.Arena))
			{
				return newArenaScore;
			}

			ct.ThrowIfCancellationRequested();

			// Only when asked does it compute the failure change from the start score and the
			// opponent's score. Otherwise ArenaScoreFailureResult keeps the value an earlier call
			// left in it.
			if (calculateScoreResult)
			{
				int defenderArenaScore = await GetArenaScoreFor(ct, PreMissionState.SelectedArenaOpponent);

				ct.ThrowIfCancellationRequested();

				MyArenaScoreAtStart = await GetArenaScore(ct);

				ct.ThrowIfCancellationRequested();

				ArenaScoreFailureResult = ComputeArenaPoint(false, MyArenaScoreAtStart, defenderArenaScore);
				MyArenaScoreAtStart = MyArenaScoreAtStart + ArenaScoreFailureResult;
			}

			if (success)
				ArenaStats.AttW++;
			else
				ArenaStats.Att++;

			ArenaTableComponent arenaTableComponent = World.GetGlobalComponent<ArenaTableComponent>();

			// A win applies the table's K_Rating; a loss applies ArenaScoreFailureResult.
			newArenaScore = await ApplyArenaScoreToServer(ct, success ? arenaTableComponent.K_Rating : ArenaScoreFailureResult, true);
			ct.ThrowIfCancellationRequested();

			return newArenaScore;
		}
	}
}
