using System;
using System.Linq;
using System.Threading.Tasks;

namespace Game
{
	public partial class HudComponent
	{
		/// <summary>
		/// The MOBA teams' scores changed: the local player's team first.
		/// </summary>
		public event Action<int, int> MOBATeamScoreChanged;

		public delegate Task<bool> ShowQuestionPopupDelegate(string title, string text, string noButton, string yesButton, bool allowClose, int popupType);

		/// <summary>
		/// The UI's question popup, set by the UI.
		/// </summary>
		public ShowQuestionPopupDelegate OnShowQuestionPopup;

		/// <summary>
		/// The player's answer to a question (yes: true); with no UI to ask, the answer is no.
		/// </summary>
		public Task<bool> ShowQuestionPopup(string title, string text, string noButton, string yesButton, bool allowClose, int popupType)
		{
			return OnShowQuestionPopup?.Invoke(title, text, noButton, yesButton, allowClose, popupType) ?? Task.FromResult(false);
		}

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
