using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The heroes that friends lend: read from the friends' profiles, each friend's once a day, in
	// the campaign's and the dungeons' fights; the cheats that clear and set the lending.
	public partial class PlayerProfileComponent
	{
		// The friends whose lent hero the player took into a fight, with the day it was taken: a
		// friend's hero is lent once a day.
		[SyncReliable, TemplateIgnore(false)]
		public Dictionary<string, DateTime> ChampionLendingUsed { get; set; } = new Dictionary<string, DateTime>();

		// The heroes that friends lend, as read from their profiles (null: nothing lent).
		private readonly Dictionary<string, HeroDef> championLendings = new Dictionary<string, HeroDef>();

		public bool IsChampionUsed(string friendFedId)
		{
			return ChampionLendingUsed.TryGetValue(friendFedId, out DateTime used) && used.Date == GetServerTime().Date;
		}

		// A friend's hero joins the campaign's and the dungeons' fights only.
		public bool CanHaveChampionLending(LevelType levelType)
		{
			return levelType == LevelType.Mission || levelType == LevelType.Dungeon;
		}

		public bool IsChampionLendingLoaded(string friendFedId)
		{
			return championLendings.TryGetValue(friendFedId, out HeroDef hero) && hero != null;
		}

		// Reads the hero that the friend lends from the friend's profile.
		public async Task GetChampionLendingTask(CancellationToken ct, string friendFedId)
		{
			HeroHolder holder = null;
			try
			{
				holder = await InspectResponse(friendFedId);
			}
			catch (Exception)
			{
			}
			ct.ThrowIfCancellationRequested();
			championLendings[friendFedId] = holder?.Hero;
		}

		// The friend's hero goes into the mission and counts as used today.
		private void SelectLendedChampion(string friendFedId)
		{
			championLendings.TryGetValue(friendFedId, out HeroDef hero);
			SelectedHeroLending = hero;
			ChampionLendingUsed[friendFedId] = GetServerTime();
		}

		/// <summary>
		/// The hero a friend lends, as last read from the friend's profile (null: none read or none lent).
		/// </summary>
		public HeroDef GetChampionLending(string friendFedId)
		{
			HeroDef hero = null;
			if (friendFedId != null)
				championLendings.TryGetValue(friendFedId, out hero);
			return hero;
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

		Timer resetChampionLendingTimer;

		// A friend's hero is lent once a day: the uses of earlier days are dropped.
		void CheckResetChampionLending()
		{
			DateTime today = GetServerTime().Date;
			foreach (string friend in ChampionLendingUsed.Where(x => x.Value.Date != today).Select(x => x.Key).ToList())
				ChampionLendingUsed.Remove(friend);
		}

		// The friends' heroes may be taken again today.
		public async Task DebugResetChampionLendingTask(CancellationToken ct)
		{
			var request = this.RemoteRequest("DebugResetChampionLendingTask", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			await DebugChange(ct, () => ChampionLendingUsed.Clear());
		}

		// The player's showcased hero becomes the hero lent to friends.
		public async Task DebugSetChampionLendingTask(CancellationToken ct)
		{
			var request = this.RemoteRequest("DebugSetChampionLendingTask", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			await DebugChange(ct, () =>
			{
				HeroLendingInstance = RepHeroInstance;
				IsLendingHeroManuallySet = true;
			});
		}
	}
}
