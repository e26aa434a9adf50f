using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	// What the UI's guild war and team selection screens read from the profile.
	public partial class PlayerProfileComponent
	{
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
