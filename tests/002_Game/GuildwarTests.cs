/*
 * Runs a guild-war matchup through GuildwarInfo: start, mission, attacks until the matchup ends,
 * and the logs. Also covers a defense matchup mirrored from an attacker's info. The Battle helper
 * builds battle logs and leaves Rounds null when no round is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Game
{
	public class GuildwarTests
	{
		/// <summary>
		/// With no rounds given, Rounds is null rather than an empty list.
		/// </summary>
		static BattleLog Battle(string att, string def, params bool[] rounds) => new BattleLog { AttFedId = att, DefFedId = def, Rounds = rounds.Length == 0 ? null : rounds.ToList() };

		[Fact]
		public void AMatchupIsWonOnceTheOpponentsHealthFallsToItsThreshold()
		{
			var info = new GuildwarInfo { DefBench = new List<string> { "a1", "a2" } };
			var opponents = new List<OpponentMatchupInfo> { new OpponentMatchupInfo { FedId = "d1" }, new OpponentMatchupInfo { FedId = "d2" } };
			info.StartMatchup(DateTime.UtcNow, opponents, null, new Clan { Id = "c1" }, new Clan { Id = "c2" }, 1, 3, false);

			Assert.True(info.IsMatchupActive());
			// Starting the matchup spends one unit of energy.
			Assert.Equal(GuildwarInfo.MaxEnergy - 1, info.GetEnergy());
			// a1 is on the bench; x is not.
			Assert.True(info.CanAttack("a1", "d1", false));
			Assert.False(info.CanAttack("x", "d1", false));

			info.StartMission("a1", "d1", new List<BattleLog> { Battle("a1", "d1") });
			// Once the mission has started, a1 may attack d1 only through the call passed true.
			Assert.True(info.CanAttack("a1", "d1", true));
			Assert.False(info.CanAttack("a1", "d1", false));

			Assert.False(info.Attack(Battle("a1", "d1", true, true)));
			Assert.False(info.Attack(Battle("a2", "d1", true, true)));
			Assert.False(info.Attack(Battle("a1", "d2", true, true)));
			// Only this attack, a2 on d2, is reported as ending the matchup.
			Assert.True(info.Attack(Battle("a2", "d2", true, true)));
			Assert.False(info.IsMatchupActive());

			info.ApplyMatchupOver();
			// After the matchup is applied as over, one log passes this filter, and c2 is listed
			// as the previous matched clan.
			Assert.Single(info.GetMatchupLogsWhere(DateTime.MinValue, false, true, true, false));
			Assert.Equal(new[] { "c2" }, info.GetPreviousMatchedClanId(3));
		}

		[Fact]
		public void TheDefendingClanLosesItsDefenseWhenTheAttackerWins()
		{
			var attacker = new GuildwarInfo { DefBench = new List<string> { "a1" } };
			attacker.StartMatchup(DateTime.UtcNow, new List<OpponentMatchupInfo> { new OpponentMatchupInfo { FedId = "d1" } }, null, new Clan { Id = "c1" }, new Clan { Id = "c2" }, 1, 3, false);
			var defender = new GuildwarInfo();
			// The defender's info is built from the attacker's active matchup.
			Assert.True(defender.StartDefenseMatchup(attacker, new Clan { Id = "c1" }, new Clan { Id = "c2" }));
			Assert.True(defender.HasActiveDefense());
			// Asking about a different matchup id reports it as inactive.
			Assert.False(attacker.IsMatchupActive(attacker.MatchupInfo.MatchupId + 1));

			// The attacker won, so the defender's log is a defense without victory.
			Assert.True(defender.Defense(Battle("a1", "d1", true, true), true, attacker));
			MatchupLog log = Assert.Single(defender.MatchupLogs);
			Assert.True(log.Defense);
			Assert.False(log.Victory);
			// An info with no active defense rejects the defense.
			Assert.False(new GuildwarInfo().Defense(Battle("a1", "d1"), false, attacker));
		}
	}
}
