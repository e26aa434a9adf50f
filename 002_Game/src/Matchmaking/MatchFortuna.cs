/*
 * Applies Glicko-1 rating updates to team matches. A Player holds a live estimated rating and
 * deviation plus a history of MatchSummary records. TeamPair builds each record from
 * PlayerInstantSummary snapshots of both teams and a result seen from that player's own side.
 * Glicko can update players at once from a TeamPair result, or later replay a player's history
 * with one of three UpdateMethod strategies, after which the history is cleared. FuseTeamStats
 * averages the non-null members of a team, and MyStreamWriter writes indented text reports of
 * teams and players.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Matchmaking
{
/// <summary>
/// Holds the precomputed Glicko constants: q, q², π² and c, the rate at which deviation grows over
/// time. Static helpers do the per-match arithmetic on them.
/// </summary>
public class Glicko  {
    /// <summary>
    /// Scale of the logistic expected-score curve: a rating gap of this size gives g·10:1 odds. It
    /// is also used to derive q.
    /// </summary>
    float shouldBe400 = 400;

    /// <summary>
    /// The defaults give c = sqrt((350² − 50²)/1825) = sqrt(65.75) ≈ 8.11.
    /// </summary>
    public Glicko() : this(50, 1825f)
    {
    }

    public void updatePlayerFromHistory(Player player, UpdateMethod updateMethod, float minDeviation)
    {
        // Any UpdateMethod value not listed leaves the player unchanged.
        switch (updateMethod)
        {
            case UpdateMethod.PlayerVsAverageTeam:
                UpdatePlayerVsAverageOpposingTeam(player, minDeviation);
                break;
            case UpdateMethod.PlayerVsAllIndividuals:
                UpdatePlayerVsAllIndividualOpponent(player, minDeviation);
                break;
            case UpdateMethod.SameDeltaForEveryTeammate:
                UpdatePlayerSameDeltaForEveryTeammate(player, minDeviation);
                break;
        }
    }

    /// <summary>
    /// Replays each history entry in order, adding that match's team-level rating and deviation
    /// deltas to the player's own values. Each step floors deviation at minDeviation, and entries
    /// whose teams fuse to nothing are skipped.
    /// </summary>
    void UpdatePlayerSameDeltaForEveryTeammate(Player player, float minDeviation)
    {
        for (int i = 0; i < player.matchHistory.Count; i++)
        {

            MatchSummary mSummary = player.matchHistory[i];
            float myTeam_R, myTeam_D, myTeam_R_new, myTeam_D_new;

            if (UpdatePlayerSameDeltaForEveryTeammate(mSummary.myTeam, mSummary.enemyTeam, minDeviation, mSummary.result, out myTeam_R, out myTeam_D, out myTeam_R_new, out myTeam_D_new))
            {
                player.rating_estimated += myTeam_R_new - myTeam_R;
                player.deviation_estimated += myTeam_D_new - myTeam_D;
                if (player.deviation_estimated <= minDeviation) {
                    player.deviation_estimated = minDeviation;
                }
            }
        }
    }

    /// <summary>
    /// Averages both teams and clamps both team deviations to [MinDeviation, MaxDeviation]. It then
    /// runs the update twice: once against the real enemy average and once with the enemy rating
    /// pulled to within MaxDiffRating. The smaller rating change is kept. For example, my team 1500
    /// against 1800 is also tried against 1700. Returns false, with all outputs zero, when either
    /// team has no non-null players.
    /// </summary>
    public bool UpdatePlayerSameDeltaForEveryTeammate(List<PlayerInstantSummary> myTeam, List<PlayerInstantSummary> enemyTeam, float minDeviation, MatchResult result, out float myTeam_R, out float myTeam_D, out float myTeam_R_new, out float myTeam_D_new) {
        myTeam_R_new = myTeam_R = 0;
        myTeam_D_new = myTeam_D = 0;

        float enemyTeam_R, enemyTeam_D;
        if (!FuseTeamStats(enemyTeam, out enemyTeam_R, out enemyTeam_D)
            || !FuseTeamStats(myTeam, out myTeam_R, out myTeam_D)
            )
            return false;

        setDeviationInInterval(ref myTeam_D);
        setDeviationInInterval(ref enemyTeam_D);

        float myTeam_R_new_numba1, myTeam_D_new_numba1;
        UpdateStats(myTeam_R, myTeam_D,
                   enemyTeam_R, enemyTeam_D,
                   result,
                   minDeviation,
                   out myTeam_R_new_numba1, out myTeam_D_new_numba1);

        // Runs after the first update, so that update used the unclamped enemy rating. When the
        // gap is already within MaxDiffRating, both runs produce the same result.
        setEnemyRatingInInterval(myTeam_R, ref enemyTeam_R);

        float myTeam_R_new_numba2, myTeam_D_new_numba2;
        UpdateStats(myTeam_R, myTeam_D,
            enemyTeam_R, enemyTeam_D,
            result,
            minDeviation,
            out myTeam_R_new_numba2, out myTeam_D_new_numba2);


        if (Math.Abs(myTeam_R - myTeam_R_new_numba1) < Math.Abs(myTeam_R - myTeam_R_new_numba2)) {
            myTeam_R_new = myTeam_R_new_numba1; myTeam_D_new = myTeam_D_new_numba1;
        }
        else {
            myTeam_R_new = myTeam_R_new_numba2; myTeam_D_new = myTeam_D_new_numba2;
        }

        return true;
    }

    /// <summary>
    /// Clamps to the static [MinDeviation, MaxDeviation] range, 100 to 150 by default. This is
    /// separate from the minDeviation parameter used as a floor elsewhere.
    /// </summary>
    void setDeviationInInterval(ref float v)
    {
        if (v > MaxDeviation)
        {
            v = MaxDeviation;
        }
        else if (v < MinDeviation)
        {
            v = MinDeviation;
        }
    }

    /// <summary>
    /// Pulls enemyRating to within ±MaxDiffRating of myRating, leaving smaller gaps untouched. For
    /// example, 1500 against 1200 becomes 1300.
    /// </summary>
    void setEnemyRatingInInterval( float myRating, ref float enemyRating)
    {
        if (enemyRating - myRating > MaxDiffRating)
        {
            enemyRating = myRating + MaxDiffRating;
        }
        else
        if (myRating - enemyRating > MaxDiffRating)
        {
            enemyRating = myRating - MaxDiffRating;
        }
    }

    /// <summary>
    /// Treats each history match as one game against the averaged enemy team and applies a single
    /// multi-game Glicko update from the player's current values. With no usable matches the sums
    /// are zero, d² becomes infinite and the rating stays the same. Deviation is still floored by
    /// minDeviation.
    /// </summary>
    void UpdatePlayerVsAverageOpposingTeam(Player player, float minDeviation)
    {
        List<float> enemyTeam_R = new List<float>(player.matchHistory.Count);
        List<float> enemyTeam_D = new List<float>(player.matchHistory.Count);
        List<MatchResult> matchResults = new List<MatchResult>(player.matchHistory.Count);

        for (int i = 0; i < player.matchHistory.Count; i++)
        {
            MatchSummary mSummary = player.matchHistory[i];
            float enemyTeam_R_val, enemyTeam_D_val;

            // Matches whose enemy team has no non-null members are dropped, together with their
            // result, so the three lists stay aligned.
            if (FuseTeamStats(mSummary.enemyTeam, out enemyTeam_R_val, out enemyTeam_D_val))
            {
                enemyTeam_R.Add(enemyTeam_R_val);
                enemyTeam_D.Add(enemyTeam_D_val);
                matchResults.Add(mSummary.result);
            }
        }

        float R_new, D_new;
        UpdateStats(player.rating_estimated, player.deviation_estimated,
                   enemyTeam_R, enemyTeam_D,
                   matchResults,
                   minDeviation,
                   out R_new, out D_new);

        player.rating_estimated = R_new;
        player.deviation_estimated = D_new;
    }

    /// <summary>
    /// Like the team-average method, but every individual opponent counts as a separate game
    /// carrying that match's result. A 3-player enemy team therefore weighs three times as much as
    /// one opponent.
    /// </summary>
    void UpdatePlayerVsAllIndividualOpponent(Player player, float minDeviation)
    {
   
        int nbOpponents = 0;
        // count the number of opponents.
        for (int i = 0; i < player.matchHistory.Count; i++)
            nbOpponents += player.matchHistory[i].enemyTeam.Count;
        
        List<float> enemyTeam_R = new List<float>(nbOpponents);
        List<float> enemyTeam_D = new List<float>(nbOpponents);
        List<MatchResult> matchResults = new List<MatchResult>(nbOpponents);

        for (int i = 0; i < player.matchHistory.Count; i++)
        {

            MatchSummary mSummary = player.matchHistory[i];
            for (int j = 0; j < mSummary.enemyTeam.Count; j++)
            {
                matchResults.Add(mSummary.result);
                enemyTeam_R.Add(mSummary.enemyTeam[j].R);
                enemyTeam_D.Add(mSummary.enemyTeam[j].RD);
            }
        }

        float R_new, D_new;
        UpdateStats(player.rating_estimated, player.deviation_estimated,
                   enemyTeam_R, enemyTeam_D,
                   matchResults,
                   minDeviation,
                   out R_new, out D_new);

        player.rating_estimated = R_new;
        player.deviation_estimated = D_new;
    }


    // In general, we update from the history of matches stored in the player
    public void updatePlayersFromEstimations(TeamPair teamPair, MatchResult matchResult, float minDeviation)
    {
        // Updates win, loss and draw counters from the objective result, with team 0 as the first
        // team. Any result other than Draw or Team1Win counts as a team 1 win.
        if (matchResult == MatchResult.Draw)
        {
            for (int iTeam = 0; iTeam < teamPair.teams.Length; iTeam++) {
                foreach (Player player in teamPair.teams[iTeam].players) {
                    player.nbMatchs_Draw++;
                }
            }

        }
        else
        {
            if (matchResult == MatchResult.Team1Win)
            {
                foreach (Player player in teamPair.teams[0].players)
                {
                    player.nbMatchs_Win++;
                }

                foreach (Player player in teamPair.teams[1].players)
                {
                    player.nbMatchs_Lost++;
                }

            }
            else
            {
                foreach (Player player in teamPair.teams[0].players)
                {
                    player.nbMatchs_Lost++;
                }

                foreach (Player player in teamPair.teams[1].players)
                {
                    player.nbMatchs_Win++;
                }
            }

        }

        // Both team averages are taken from pre-match values before any player is changed. Team 1
        // players are therefore rated against team 0 as it stood before this match. If either team
        // has no non-null player, only the counters change.
        float myR_enemy = 0, myRD_enemy = 0;
        if (!FuseTeamStats(teamPair.teams[0], out myR_enemy, out myRD_enemy)) return;

        float enemyR_enemy = 0, enemy_RD_enemy = 0;
        if (!FuseTeamStats(teamPair.teams[1], out enemyR_enemy, out enemy_RD_enemy)) return;

        float enemyR = enemyR_enemy, enemyRD = enemy_RD_enemy;
        foreach (Player p in teamPair.teams[0].players) {
            this.UpdateStats(p.rating_estimated, p.deviation_estimated,
                enemyR, enemyRD,
                matchResult,
                minDeviation,
                out p.rating_estimated, out p.deviation_estimated);
        }

        MatchResult enemy_matchResult = 
            matchResult == MatchResult.Team2Win ? MatchResult.Team1Win
            : matchResult == MatchResult.Team1Win ? MatchResult.Team2Win
            : MatchResult.Draw;

        enemyR = myR_enemy; enemyRD = myRD_enemy;
        foreach (Player p in teamPair.teams[1].players) {
            this.UpdateStats(p.rating_estimated, p.deviation_estimated,
                enemyR, enemyRD,
                enemy_matchResult,
                minDeviation,
                out p.rating_estimated, out p.deviation_estimated);
        }

        return;
    }

    /// <summary>
    /// MinDeviation and MaxDeviation bound team deviations in the same-delta method, and
    /// MinDeviation is the default floor for history updates. DefaultDeviation caps NewRD.
    /// </summary>
    public static float MinDeviation = 100;
    public static float MaxDeviation = 150;

    public static float MaxDiffRating =  200;

    public static float DefaultDeviation = 350;

    /// <summary>
    /// RD_forTypicalPlayer and deltaTimeToReachDefaultDeviation only feed c. With the default
    /// scale, q = ln 10 / 400 ≈ 0.005756.
    /// </summary>
    public Glicko(float RD_forTypicalPlayer, float deltaTimeToReachDefaultDeviation)
    {
        q = Generate_Q(shouldBe400);
        q2 = q * q;
        c = Generate_C(RD_forTypicalPlayer, deltaTimeToReachDefaultDeviation); 
    }

    public static class Helpers
    {
        /// <summary>
        /// Returns Glicko's d² = 1 / (q² · Σ g² · E(1−E)). With empty arrays the sum is 0, and
        /// float division gives infinity instead of throwing.
        /// </summary>
        public static float compute_d2(float q2, float[] gRD, float[] E)
        {
            float d2 = 0;
            for (int i = 0; i < gRD.Length; i++)
            {
                float g_squared = gRD[i] * gRD[i];
                float X = E[i];
                d2 += g_squared * X * (1 - X);
            }

            return 1 / (q2 * d2);
        }

        /// <summary>
        /// Glicko g(RD) = 1/sqrt(1 + 3q²RD²/π²); RD2 is the squared deviation. At RD 0 it is 1, and
        /// it shrinks as the deviation grows.
        /// </summary>
        public static float compute_gRD(float RD2, float q2, float pi2)
        {
            return 1.0f / (float)Math.Sqrt(1 + 3 * q2 * RD2 / pi2);
        }

        /// <summary>
        /// Expected score of myR against enemyR. Equal ratings give 0.5, and with g = 1 a lead of
        /// 400 gives 1/(1+0.1) ≈ 0.909.
        /// </summary>
        public static float compute_E(float gRD, float myR, float enemyR, float shouldBe400 = 400)
        {
            return 1 / (1 + (float)Math.Pow(10, -gRD * (myR - enemyR) / (shouldBe400)));
        }

        public static float compute_new_RD(float RD2m1_d2m1_m1)
        {
            return (float)Math.Sqrt(RD2m1_d2m1_m1);
        }

        /// <summary>
        /// Returns 1/(1/RD² + 1/d²), the new squared deviation. An infinite d² leaves RD²
        /// unchanged.
        /// </summary>
        public static float compute_RD2m1_d2m1_m1(float RD2, float d2)
        {
            return 1 / (1.0f / RD2 + 1.0f / d2);
        }

        /// <summary>
        /// Results are read from the rated side's point of view: Team1Win scores 1, Team2Win 0 and
        /// Draw 0.5.
        /// </summary>
        static float[] matchResultToFloatArray(List<MatchResult> matchResult)
        {
            float[] result = new float[matchResult.Count];
            for (int i = 0; i < matchResult.Count; i++)
            {
                switch (matchResult[i])
                {
                    case MatchResult.Team1Win:
                        result[i] = 1;
                        break;
                    case MatchResult.Team2Win:
                        result[i] = 0;
                        break;
                    case MatchResult.Draw:
                        result[i] = 0.5f;
                        break;
                }

            }

            return result;
        }

        /// <summary>
        /// r' = r + q · RD'² · Σ g_i (S_i − E_i). A win where E was 0.5 moves the rating up by q ·
        /// RD'² · g · 0.5.
        /// </summary>
        public static float compute_newRating(float r, float RD2m1_d2m1_m1, float q, float[] gRD, float[] E, List<MatchResult> matchResult)
        {
            // process the match result types
            float[] S = matchResultToFloatArray(matchResult);

            float xx = 0;

            for (int i = 0; i < matchResult.Count; i++)
            {
                xx += gRD[i] * (S[i] - E[i]);
            }

            return r + q * RD2m1_d2m1_m1 * xx;
        }



    } // class

    // given my score and my deviation
    // update the score


    public void UpdateStats(float myR, float myRD,
        float enemyRating, float enemyDeviation,
        MatchResult matchResults,
        float minDeviation,
        out float myR_new, out float myRD_new)
    {
        // Wraps a single opponent and result in one-element lists so that one-game and multi-game
        // updates share the same code.
        List<float> enemyRating_toList = new List<float>(1);
        enemyRating_toList.Add(enemyRating);
        List<float> enemyDeviation_toList = new List<float>(1);
        enemyDeviation_toList.Add(enemyDeviation);

        List<MatchResult> matchResults_toList = new List<MatchResult>(1);
        matchResults_toList.Add(matchResults);
        UpdateStats(myR, myRD,
            enemyRating_toList, enemyDeviation_toList,
            matchResults_toList,
            minDeviation,
            out myR_new, out myRD_new);
    }

    public void UpdateStats(float myR, float myRD,
        List<float> enemyRating, List<float> enemyDeviation,
        List<MatchResult> matchResults,
        float minDeviation, 
        out float myR_new, out float myRD_new)
    {
        UpdateStats(myR, myRD, q, 
            enemyRating, enemyDeviation,
            matchResults,
            minDeviation,
            out myR_new, out myRD_new,
            shouldBe400);
    }

    /// <summary>
    /// Caller-supplied q lets the method run without a Glicko instance. The three lists must have
    /// the same length and order. A negative minDeviation turns off the deviation floor.
    /// </summary>
    public static void UpdateStats(float myR, float myRD, float q,
        List<float> enemyRating, List<float> enemyDeviation,
        List<MatchResult> matchResults, 
        float minDeviation,
        out float myR_new, out float myRD_new,
        float shouldBe400 = 400)
    {
        float q2 = q * q;
        float pi2 = (float)(Math.PI * Math.PI);

        int nb_enemies = enemyRating.Count;

        float[] gRD = new float[nb_enemies];
        float[] E = new float[nb_enemies];
        float RD2, d2, RD2m1_d2m1_m1;

        for (int i = 0; i < nb_enemies; i++)
        {
            // Stores g(RD_enemy) for each opponent; the same g weights both E and the rating
            // change.
            float E2     = Glicko.Helpers.compute_gRD(enemyDeviation[i] * enemyDeviation[i], q2, pi2);
            float enemyR = enemyRating[i];

            gRD[i] = E2;
            E[i]   = Glicko.Helpers.compute_E(E2, myR, enemyR, shouldBe400);
        }

        RD2 = myRD * myRD;
        d2  = Glicko.Helpers.compute_d2(q2, gRD, E);
        RD2m1_d2m1_m1 = Glicko.Helpers.compute_RD2m1_d2m1_m1(RD2, d2);


        myR_new  = Glicko.Helpers.compute_newRating(myR, RD2m1_d2m1_m1, q, gRD, E, matchResults);
        myRD_new = Glicko.Helpers.compute_new_RD(RD2m1_d2m1_m1);
        if (minDeviation >= 0 && myRD_new < minDeviation)
        {
            myRD_new = minDeviation;
        }
    }

    public float ExpectedOutcome(float Ri, float RDi, float Rj, float RDj)
    {
        return ExpectedOutcome(Ri, RDi, Rj, RDj, q2, pi2, shouldBe400);
    }

    /// <summary>
    /// Combines both players' uncertainty into g(sqrt(RDi² + RDj²)) before scoring. Wider
    /// deviations pull the prediction toward 0.5.
    /// </summary>
    public static float ExpectedOutcome(float Ri, float RDi, float Rj, float RDj, float q2, float pi2, float shouldBe400 = 400)
    {
        float RD2i = RDi * RDi;
        float RD2j = RDj * RDj;

        float gRD = Glicko.Helpers.compute_gRD(RD2i + RD2j, q2, pi2);
        float power10Arg = -gRD * (Ri - Rj) / (shouldBe400);

        float power10 = (float)Math.Pow(10, power10Arg);
        float result = (1f / (1f + power10));
        return result;
    }

    /// <summary>
    /// Unweighted mean of the R and RD of non-null entries. Outputs stay at 0 and it returns false
    /// when there are none.
    /// </summary>
    public static bool FuseTeamStats(List<PlayerInstantSummary> players, out float R, out float RD)
    {
        bool fused = false;
        R = 0;
        RD = 0;
        int nbPlayers = 0;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i] != null)
            {
                R += players[i].R;
                RD += players[i].RD;
                nbPlayers++;
            }
        }
        if (nbPlayers != 0)
        {
            R /= nbPlayers;
            RD /= nbPlayers;
            fused = true;
        }
        return fused;
    }

    /// <summary>
    /// Same averaging over live estimated values; a null team or player list also returns false.
    /// </summary>
    public static bool FuseTeamStats(Team team, out float R, out float RD)
    {
        bool fused = false;
        R = 0;
        RD = 0;
        int nbPlayers = 0;
        if (team != null && team.players != null)
        {
            for (int i = 0; i < team.players.Count; i++)
            {
                if (team.players[i] != null)
                {
                    R += team.players[i].rating_estimated;
                    RD += team.players[i].deviation_estimated;
                    nbPlayers++;
                }
            }
            if (nbPlayers != 0)
            {
                R /= nbPlayers;
                RD /= nbPlayers;
                fused = true;
            }
        }
        return fused;
    }

    /// <summary>
    /// All three labels are four characters wide, so they line up in reports.
    /// </summary>
    public static string ConvertToWinLost(MatchResult m)
    {
        if (m == MatchResult.Team1Win)
            return "Win ";
        if (m == MatchResult.Team2Win)
            return "Lose";
        return "Draw";
    }

    /// <summary>
    /// q and q2 come from shouldBe400, c from the constructor arguments, and pi2 from its
    /// initializer, which runs before the constructor body.
    /// </summary>
    float q;
    float q2;
    float pi2 = (float)(Math.PI * Math.PI);
    float c;

    /// <summary>
    /// c is chosen so that a deviation of RD_forTypicalPlayer grows to DefaultDeviation after
    /// deltaTimeToReachDefaultDeviation time units of NewRD. For example, sqrt(50² + 65.75·1825) =
    /// 350.
    /// </summary>
    public static float Generate_C( float RD_forTypicalPlayer, float deltaTimeToReachDefaultDeviation)
    {
        return (float)(
            Math.Sqrt(
              (DefaultDeviation * DefaultDeviation - RD_forTypicalPlayer * RD_forTypicalPlayer)
              / deltaTimeToReachDefaultDeviation
            )
        );
    }

    public static float Generate_Q(float choose350or400 = 400)
    {
        return (float)Math.Log(10) / choose350or400;
    }

    public float NewRD(float RD_old, float deltaTime) {
        return NewRD(RD_old, c, deltaTime);
    }

    /// <summary>
    /// Deviation grows with inactivity as sqrt(RD² + c²·t) and never exceeds DefaultDeviation.
    /// </summary>
    public static float NewRD(float RD_old, float c, float deltaTime) {
        return Math.Min(DefaultDeviation, (float)Math.Sqrt(RD_old * RD_old + (c * c * deltaTime)));
    }

} // class

/// <summary>
/// Per-player rating and deviation copied at match time, so later updates to the Player do not
/// change stored history.
/// </summary>
public class PlayerInstantSummary
{
    public float R { get; set; }
    public float RD { get; set; }
    public int ID { get; set; }
    public PlayerInstantSummary()
    {
    }

    public PlayerInstantSummary(int ID, float R, float RD)
    {
        this.ID = ID;
        this.R = R;
        this.RD = RD;
    }
}

/// <summary>
/// When built by TeamPair, result is from myTeam's point of view: Team1Win means myTeam won.
/// </summary>
public class MatchSummary {
    public List<PlayerInstantSummary> myTeam;
    public List<PlayerInstantSummary> enemyTeam;
    public MatchResult result;

    public MatchSummary(List<PlayerInstantSummary> myTeam, List<PlayerInstantSummary> enemyTeam, MatchResult result)
    {
        this.myTeam = myTeam;
        this.enemyTeam = enemyTeam;
        this.result = result;
    }
}

public class TeamPair {
    public Team[] teams;

    public TeamPair()
    {
        teams = new Team[2];
        teams[0] = null;
        teams[1] = null;
    }

    /// <summary>
    /// Needs both teams set; the final line is team 0's cached average minus team 1's, which
    /// PrepareTeamStats fills in.
    /// </summary>
    public void Write(MyStreamWriter writer)
    {
        for (int i = 0; i < teams.Length; i++)
        {
            writer.WriteLine("team " + (i + 1));
            writer.Push();
            teams[i].Write(writer);
            writer.Pop();
        }
        writer.WriteLine(string.Format("diff R(est) ( {0} )", teams[0].R_average_estimated - teams[1].R_average_estimated));
    }

    public TeamPair(Team team1, Team team2)
    {
        teams = new Team[2];
        teams[0] = team1;
        teams[1] = team2;
    }

    /// <summary>
    /// Any pos of zero or below selects slot 0, and anything above selects slot 1.
    /// </summary>
    public void SetTeam(Team t, int pos)
    {
        if (pos <= 0)
        {
            teams[0] = t;
        }
        else
        {
            teams[1] = t;
        }
    }

    /// <summary>
    /// Both teams are summarized before any history is added, so every record holds the same
    /// pre-match values for both sides.
    /// </summary>
    public void AddEstimatedValuesToPlayerHistory(MatchResult matchResult)
    {
        List<List<PlayerInstantSummary>> teamSummary = new List<List<PlayerInstantSummary>>();
        for (int i = 0; i < teams.Length; i++)
        {
            teamSummary.Add(teams[i].SummarizeEstimated());
        }
        addHistoryToPlayers(teamSummary, matchResult);
    }

    /// <summary>
    /// Turns the objective result into one seen from team iMyTeam. Team 0 keeps it as is, while for
    /// team 1 wins and losses swap and draws stay draws.
    /// </summary>
    public static MatchResult convertToSubjectiveResult(MatchResult matchResult_in, int iMyTeam)
    {
        if (matchResult_in == MatchResult.Draw)
            return MatchResult.Draw;
        if (iMyTeam == 0)
            return matchResult_in;
        if (matchResult_in == MatchResult.Team1Win)
            return MatchResult.Team2Win;
        return MatchResult.Team1Win;
    }

    void addHistoryToPlayers(List<List<PlayerInstantSummary>> teamSummary, MatchResult matchResult)
    {
        for (int iMyTeam = 0; iMyTeam < 2; iMyTeam++)
        {
            int iEnemyTeam = 1 - iMyTeam;
            Team myTeam = teams[iMyTeam];
            List<PlayerInstantSummary> myTeamSummary = teamSummary[iMyTeam];
            List<PlayerInstantSummary> enemyTeamSummary = teamSummary[iEnemyTeam];
            MatchResult subjectiveResult = convertToSubjectiveResult(matchResult, iMyTeam);
            // A single MatchSummary instance is shared by every player on the same team.
            MatchSummary mSummary = new MatchSummary(myTeamSummary, enemyTeamSummary, subjectiveResult);
            foreach (Player player in myTeam.players)
            {
                player.AddMatchSummary(mSummary);
            }
        }
    }
}

public class Player {
    public float rating_estimated;
    public float deviation_estimated;
    public int nbMatchs_Win;
    public int nbMatchs_Lost;
    public int nbMatchs_Draw;
    public readonly int ID;
    Team team;

    /// <summary>
    /// Adds to the full history and to a rolling window capped at matchHistoryRollingSize by
    /// dropping the oldest entry. It also counts the result, read as the player's own win, loss or
    /// draw.
    /// </summary>
    public void AddMatchSummary(MatchSummary matchSummary)
    {
        matchHistory.Add(matchSummary);
        matchHistoryRolling.Add(matchSummary);
        if (matchHistoryRolling.Count > matchHistoryRollingSize)
        {
            matchHistoryRolling.RemoveAt(0);
        }
        IncrementNbMatchsPlayed(matchSummary.result);
    }

    public int nbMatchs
    {
        get { return nbMatchs_Win + nbMatchs_Lost + nbMatchs_Draw; }
    }

    public void IncrementNbMatchsPlayed(MatchResult matchResult)
    {
        switch (matchResult)
        {
            case MatchResult.Draw:
                nbMatchs_Draw++;
                break;
            case MatchResult.Team1Win:
                nbMatchs_Win++;
                break;
            case MatchResult.Team2Win:
                nbMatchs_Lost++;
                break;
        }
    }

    public List<MatchSummary> matchHistoryRolling = new List<MatchSummary>(matchHistoryRollingSize);
    public List<MatchSummary> matchHistory = new List<MatchSummary>();

    public Player(int ID, float rating_estimated, float deviation_estimated)
    {
        this.ID = ID;
        this.rating_estimated = rating_estimated;
        this.deviation_estimated = deviation_estimated;
    }

    public PlayerInstantSummary SummarizeEstimated()
    {
        return new PlayerInstantSummary(ID, rating_estimated, deviation_estimated);
    }

    /// <summary>
    /// Stays at 1 until the player has at least 10 matches and one loss. For example, 12 wins and 4
    /// losses give 3.
    /// </summary>
    public float WL_global
    {
        get
        {
            if (nbMatchs_Lost != 0 && nbMatchs >= 10)
                return nbMatchs_Win / (float)nbMatchs_Lost;
            return 1f;
        }
    }

    /// <summary>
    /// Stays at 1 until the window is full. With no losses it returns the window size, 10;
    /// otherwise wins divided by losses, so 6 wins, 3 losses and 1 draw give 2.
    /// </summary>
    public float WL_rolling
    {
        get
        {
            if (matchHistoryRolling.Count < matchHistoryRollingSize)
                return 1f;

            int nbLost = 0;
            int nbWin = 0;
            foreach (MatchSummary mSummary in matchHistoryRolling)
            {
                if (mSummary.result == MatchResult.Team1Win)
                    nbWin++;
                else if (mSummary.result == MatchResult.Team2Win)
                    nbLost++;
            }

            if (nbLost == 0)
                return matchHistoryRollingSize;
            return nbWin / (float)nbLost;
        }
    }

    public void Write(MyStreamWriter writer)
    {
        writer.WriteTabbedLine(string.Format("ID {0} (R D)est ({1} {2}) W/L {3} W/Lroll {4}", ID, (int)rating_estimated, (int)deviation_estimated, WL_global, WL_rolling));
    }

    /// <summary>
    /// Clears only the full history; the rolling window used by WL_rolling is kept.
    /// </summary>
    public void UpdateFromHistoryAndClearHistory(Glicko glicko, UpdateMethod updateMethod, float minDeviation)
    {
        glicko.updatePlayerFromHistory(this, updateMethod, minDeviation);
        matchHistory.Clear();
    }

    public void UpdateFromHistoryAndClearHistory(Glicko glicko)
    {
        UpdateFromHistoryAndClearHistory(glicko, UpdateMethod.SameDeltaForEveryTeammate, Glicko.MinDeviation);
    }

    /// <summary>
    /// Set-only. Moving a player removes it from the old team's list and appends it to the new one,
    /// so Team.players follows this field. Setting the same team again does nothing.
    /// </summary>
    public Team Team
    {
        set
        {
            if (team == value)
                return;
            if (team != null)
                team.players.Remove(this);
            team = value;
            if (team != null)
                team.players.Add(this);
        }
    }

    public static readonly int matchHistoryRollingSize = 10;
}

public class Team {
    public int ID;
    public List<Player> players;
    /// <summary>
    /// Stays at -1 until PrepareTeamStats runs on a non-empty team. Rating and Deviation return
    /// these cached values, not live averages.
    /// </summary>
    public float R_average_estimated = -1;
    public float D_average_estimated = -1;

    public Team(int teamID)
    {
        players = new List<Player>();
        ID = teamID;
    }

    public float Rating
    {
        get { return R_average_estimated; }
    }

    public float Deviation
    {
        get { return D_average_estimated; }
    }

    public void PrepareTeamStats()
    {
        if (players != null && players.Count > 0)
        {
            R_average_estimated = players.Select(p => p.rating_estimated).Average();
            D_average_estimated = players.Select(p => p.deviation_estimated).Average();
        }
    }

    /// <summary>
    /// Recomputes the average from live ratings, and LINQ Average needs at least one player.
    /// </summary>
    public void Write(MyStreamWriter writer)
    {
        writer.WriteTabbedLine("teamID " + ID);
        for (int i = 0; i < players.Count; i++)
        {
            players[i].Write(writer);
        }
        float R_average = players.Select(p => p.rating_estimated).Average();
        writer.WriteTabbedLine("R_est_average " + R_average);
    }

    /// <summary>
    /// Goes through the Player.Team setter, which takes the player off any previous team.
    /// </summary>
    public void Add(Player player)
    {
        player.Team = this;
    }

    public List<PlayerInstantSummary> SummarizeEstimated()
    {
        List<PlayerInstantSummary> summary = new List<PlayerInstantSummary>();
        for (int i = 0; i < players.Count; i++)
        {
            summary.Add(players[i].SummarizeEstimated());
        }
        return summary;
    }
}

/// <summary>
/// StreamWriter that tracks an indent depth. Push and Pop change it, never below zero, and
/// WriteTabbedLine writes one tab per level before the line.
/// </summary>
public class MyStreamWriter : StreamWriter {
    int nbTabs;

    public void Push()
    {
        nbTabs++;
    }

    public MyStreamWriter(Stream s) : base(s)
    {
    }

    public void Pop()
    {
        if (nbTabs > 0)
            nbTabs--;
    }

    public void WriteTabs()
    {
        for (int i = 0; i < nbTabs; i++)
        {
            Write('\t');
        }
    }

    public void WriteTabbedLine(string str)
    {
        WriteTabs();
        WriteLine(str);
    }
}

}
