using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Counts a finished MOBA game (server side) while the player is a beginner; after the
		/// MultiplayerComponent's BeginnerModeMaxGameCount games the player leaves beginner mode.
		/// </summary>
		public void MOBAGameFinished(bool isWinner)
		{
			if (MobaSection == null || !MobaSection.InBeginnerMode)
				return;
			MobaSection.BeginnerModeGameCount++;
			if (MobaSection.BeginnerModeGameCount >= (World.GetGlobalComponent<MultiplayerComponent>()?.BeginnerModeMaxGameCount ?? 1))
				MobaSection.InBeginnerMode = false;
			MoreAsync.FireAndForgetTask(SaveMobaSection(CancellationToken));
		}

		/// <summary>
		/// The bought subscription (a bundle holding AllMobaChampions) opens every MOBA champion.
		/// </summary>
		public bool HasAllMobaChampionsSubscription()
		{
			return IsSubscriptionBought;
		}

		public async Task ResetBeginnerModeMOBAFlagRequest(CancellationToken ct)
		{
			var request = this.RemoteRequest(nameof(ResetBeginnerModeMOBAFlagRequest));
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			MobaSection.InBeginnerMode = true;
			MobaSection.BeginnerModeGameCount = 0;
			await SaveMobaSection(ct);
		}

		public async Task SkipBeginnerModeMOBARequest(CancellationToken ct)
		{
			var request = this.RemoteRequest(nameof(SkipBeginnerModeMOBARequest));
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			MobaSection.InBeginnerMode = false;
			await SaveMobaSection(ct);
		}
	}
}
