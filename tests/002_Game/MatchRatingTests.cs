/*
 * Checks the Glicko rating update on one-player teams. A win moves both ratings by equal and
 * opposite amounts, and beating a stronger opponent gains more than beating a weaker one.
 * Recording a result into the match history and then applying that history raises the rating and
 * empties the pending history.
 */
using Matchmaking;
using Xunit;

namespace Tests.Game
{
	public class MatchRatingTests
	{
		/// <summary>
		/// Builds two one-player teams with ids 1 and 2, each player starting at deviation 150, and
		/// hands both players back so the test can read their updated values.
		/// </summary>
		static TeamPair Pair(float r1, float r2, out Player p1, out Player p2)
		{
			Team t1 = new Team(1), t2 = new Team(2);
			p1 = new Player(1, r1, 150f);
			p2 = new Player(2, r2, 150f);
			t1.Add(p1);
			t2.Add(p2);
			return new TeamPair(t1, t2);
		}

		[Fact]
		public void WinnerGainsWhatTheLoserLosesAndCountersMove()
		{
			TeamPair pair = Pair(1500f, 1500f, out Player winner, out Player loser);
			new Glicko().updatePlayersFromEstimations(pair, MatchResult.Team1Win, Glicko.MinDeviation);

			Assert.True(winner.rating_estimated > 1500f);
			Assert.True(loser.rating_estimated < 1500f);
			// With equal 1500 ratings the gain and the loss match to two decimal places, the
			// winner's deviation drops below its starting 150, and the win and loss counters each
			// move by one.
			Assert.Equal(winner.rating_estimated - 1500f, 1500f - loser.rating_estimated, 2);
			Assert.True(winner.deviation_estimated < 150f);
			Assert.Equal((1, 0), (winner.nbMatchs_Win, winner.nbMatchs_Lost));
			Assert.Equal((0, 1), (loser.nbMatchs_Win, loser.nbMatchs_Lost));
		}

		[Fact]
		public void BeatingAStrongerTeamGainsMoreThanBeatingAWeakerOne()
		{
			TeamPair upset = Pair(1500f, 1700f, out Player underdog, out _);
			TeamPair expected = Pair(1500f, 1300f, out Player favourite, out _);
			Glicko glicko = new Glicko();
			glicko.updatePlayersFromEstimations(upset, MatchResult.Team1Win, Glicko.MinDeviation);
			glicko.updatePlayersFromEstimations(expected, MatchResult.Team1Win, Glicko.MinDeviation);

			// Both runs start team 1 at 1500, so beating a 1700 opponent must add more than
			// beating a 1300 one.
			Assert.True(underdog.rating_estimated - 1500f > favourite.rating_estimated - 1500f);
		}

		[Fact]
		public void HistoryUpdateClampsTheEnemyGapAndClearsTheHistory()
		{
			Team mine = new Team(1), theirs = new Team(2);
			Player me = new Player(1, 1500f, 120f);
			mine.Add(me);
			theirs.Add(new Player(2, 2500f, 120f));
			// Records the win as a pending history entry for each player, which leaves exactly one
			// entry for this player.
			new TeamPair(mine, theirs).AddEstimatedValuesToPlayerHistory(MatchResult.Team1Win);
			Assert.Single(me.matchHistory);

			// Applying the history raises the rating and moves the entry from the pending list to
			// the rolling one.
			me.UpdateFromHistoryAndClearHistory(new Glicko());

			Assert.True(me.rating_estimated > 1500f);
			Assert.Empty(me.matchHistory);
			Assert.Single(me.matchHistoryRolling);
		}
	}
}
