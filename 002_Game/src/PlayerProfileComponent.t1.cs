using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		public partial class ArenaOpponent
		{
			// The player as the debug arena search found it, its defense team and story.
			public MatcherComponent.MatcherArenaPlayer Player { get; set; }
			public int Ranking { get; set; }
			public List<LoadoutDataSimplified> PlayerDefense { get; set; }
			public int CrowdStrength { get; set; }
			public JObject ArenaDefenseStory { get; set; }

			public ArenaOpponent()
			{
			}

			// An opponent of the debug arena search: its ranking is its arena score, its defense
			// team the one its card shows.
			public ArenaOpponent(MatcherComponent.MatcherArenaPlayer player, int ranking, int battleRating, List<LoadoutDataSimplified> playerDefense, int crowdStrength, JObject arenaDefenseStory)
			{
				Player = player;
				FedId = player?.PlayerFedID;
				PlayerName = player?.NickName;
				Ranking = ranking;
				Score = ranking;
				BattleRating = battleRating;
				PlayerDefense = playerDefense;
				HeroesDefenseList = playerDefense;
				CrowdStrength = crowdStrength;
				ArenaDefenseStory = arenaDefenseStory;
			}
		}

		// The roadmap's goals count once their mode is open.
		public void CheckRoadmapGoalUnlocked()
		{
			RoadmapGoalUnlocked = IsLevelTypeUnlocked(LevelType.RoadmapGoal);
		}

		// The language of the texts that the profile sends (its device's language).
		private string GetLanguage()
		{
			return World?.Localization?.Language?.LanguageCode ?? Ixtarex.Engine.LanguageInfo.English.LanguageCode;
		}
	}
}
