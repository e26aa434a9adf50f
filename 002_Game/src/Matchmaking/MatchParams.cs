/*
 * Enums for update methods and match outcomes; Win and Lose alias Team1Win and Team2Win.
 */
namespace Matchmaking {
	public enum UpdateMethod {
		PlayerVsAverageTeam = 0,
		PlayerVsAllIndividuals,
		SameDeltaForEveryTeammate
	}

	public enum MatchResult {
		Team1Win = 0, 
		Win = Team1Win, 
		Team2Win = 1, 
		Lose = Team2Win, 
		Draw = 2
	}
}
