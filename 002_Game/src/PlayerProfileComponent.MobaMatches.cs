using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Game.Tracking;
using static Ixtarex.OnlinePlatform.Leaderboard;

namespace Game
{
	/// <summary>
	/// The end of a MOBA match on the server: the daily and weekly MOBA challenges, the player's
	/// rating, streak and rewards, and the rating posted to the MOBA event's leaderboard.
	/// </summary>
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The MOBA challenges count the match (won, lost, and the best player of a side).
		/// </summary>
		public void EndMobaMatch(MissionResult.Status status, bool isMVP)
		{
			MissionState missionState = new MissionState()
			{
				LevelType = LevelType.Moba
			};

			this.achievementComponent?.CallEndMission(this, missionState, status, isMVP);
		}

		/// <summary>
		/// Applies a match's result once per room: the rating goes up by the change on a win and
		/// down on a loss (a custom lobby's match leaves it), the win or loss streak grows, and the
		/// reward's PvP currency is given; the MOBA section is saved.
		/// </summary>
		public void ApplyMobaMatchResult(MOBADataComponent.MobaRewardData reward, bool isWinner, int eloModification, int uniqueId, string roomId, bool isCustomLobby, bool isInactive = false)
		{
			if (MobaSection == null)
				return;
			if (!string.IsNullOrEmpty(roomId) && MobaSection.LastRoomId == roomId)
				return;
			MobaSection.LastRoomId = roomId ?? string.Empty;

			if (!isCustomLobby)
			{
				MobaSection.EloScore += isWinner ? eloModification : -eloModification;
				if (isWinner)
					MobaSection.WinLossStreak = MobaSection.WinLossStreak > 0 ? MobaSection.WinLossStreak + 1 : 1;
				else
					MobaSection.WinLossStreak = MobaSection.WinLossStreak < 0 ? MobaSection.WinLossStreak - 1 : -1;
			}

			if (!isInactive && reward != null && reward.PvPCurrency > 0)
			{
				string pvpCurrency = metaComponent?.CurrencyTypes.FirstOrDefault(id => metaComponent.GetCurrency(id)?.Category == Currency.Type.Pvp);
				AddCurrency(pvpCurrency, reward.PvPCurrency, IncomeSource.MOBA);
			}

			MoreAsync.FireAndForgetTask(SaveMobaSection(CancellationToken));
			MobaRewardEarnedEvent?.Invoke(this, new MobaRewardEventArgs { RewardData = reward, EloModification = isCustomLobby ? 0 : isWinner ? eloModification : -eloModification, WasInactive = isInactive, NoRewards = isCustomLobby });
		}

		/// <summary>
		/// Posts the player's MOBA rating to the leaderboard (a developer's to its "_dev" board).
		/// </summary>
		public async Task PostMobaScore(CancellationToken ct, string leaderboardId)
		{
			if (MobaSection == null || string.IsNullOrEmpty(leaderboardId))
				return;
			string lid = IsDeveloper ? $"{leaderboardId}_dev" : leaderboardId;
			CustomProperties customData = World.GetGlobalComponent<LeaderboardsComponent>()?.GetCustomPostData(FedId);
			await Session.GetService<LeaderboardService>().GetLeaderboard(lid).PostScore(MobaSection.EloScore, PlayerName, customData, ReplaceWhen.Always, ct);
		}
	}
}
