using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	// What the UI's guild war and team selection screens read from the profile.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The player's part in the clan's guild war matchup: none running, one the player attacks
		/// in, or one the clan fights without the player (not on its offensive bench).
		/// </summary>
		public enum GuildwarMatchupStatus
		{
			None,
			Active,
			WithoutMe,
		}

		public GuildwarMatchupStatus GuildwarMatchupEventStatus
		{
			get
			{
				MatchupInfo matchup = GetGuildwarInfo()?.MatchupInfo;
				if (matchup == null || matchup.MatchupId == 0)
					return GuildwarMatchupStatus.None;
				return matchup.OffBench.Contains((string)FedId) ? GuildwarMatchupStatus.Active : GuildwarMatchupStatus.WithoutMe;
			}
		}

		/// <summary>
		/// The hero a friend lends, read from the friend's profile; with none, the request failed.
		/// </summary>
		public class ChampionLendingResponse : UserInterfaceRequestResponse
		{
			public HeroDef ChampionLending { get; set; }
		}

		public async Task<ChampionLendingResponse> GetChampionLendingResponseTask(CancellationToken ct, string friendFedId)
		{
			await GetChampionLendingTask(ct, friendFedId);
			championLendings.TryGetValue(friendFedId, out HeroDef hero);
			return new ChampionLendingResponse
			{
				Status = hero != null ? UserInterfaceRequestResponse.RequestStatus.Success : UserInterfaceRequestResponse.RequestStatus.Failure,
				ChampionLending = hero
			};
		}
	}
}
