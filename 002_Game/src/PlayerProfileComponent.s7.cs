using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Whether the player has a champion to play a MOBA match with: all of them through the
		/// subscription, one in the rotation, or an owned MOBA-compatible hero.
		/// </summary>
		public bool HasAnyMOBAAvailableChampion()
		{
			if (HasAllMobaChampionsSubscription() || HasAnyChampionInRotation())
				return true;
			GameDatabase db = World.GetGameDatabase();
			return Heroes.Any(x => db.GetHeroData(x.HeroID)?.MOBACompatible == true);
		}

		/// <summary>
		/// Whether the player's matchmaking is searching for a match.
		/// </summary>
		public bool IsSearchingMatch => World.GetGlobalComponent<GameMatchmakingComponent>()?.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.SearchingForMatch;
	}
}
