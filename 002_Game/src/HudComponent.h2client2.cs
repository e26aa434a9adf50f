using System;
using System.Linq;

namespace Game
{
	public partial class HudComponent
	{
		/// <summary>
		/// The MOBA teams' scores changed: the local player's team first.
		/// </summary>
		public event Action<int, int> MOBATeamScoreChanged;

		/// <summary>
		/// Tells the teams' scores: the kills of each team's players.
		/// </summary>
		public void RefreshMOBAScore()
		{
			MultiplayerComponent multiplayer = World.GetGlobalComponent<MultiplayerComponent>();
			FactionComponent myFaction = multiplayer.MyPlayer?.Faction;
			int playerScore = multiplayer.Players.Where(x => x.Faction == myFaction).Sum(x => x.Kills);
			int enemyScore = multiplayer.Players.Where(x => x.Faction != myFaction).Sum(x => x.Kills);
			MOBATeamScoreChanged?.Invoke(playerScore, enemyScore);
		}
	}
}
