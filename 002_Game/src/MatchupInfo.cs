/*
 * Holds one guild war matchup and derives the opposing guild's remaining health from its battle
 * logs. Each defender's health falls through GetPlayerHP with the rounds attackers won against
 * them, GuildHP averages that over the opponent's season bench, and IsDefeated compares the result
 * with DefeatThreshold. The per-player lookups scan CurrentLog.BattleLogs, and profile reads
 * through info, so info must be set before anything asks for server time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game
{
    public class MatchupInfo
    {
        [JsonIgnore]
        public GuildwarInfo info; 
        [JsonIgnore]
        public PlayerProfileComponent profile { get { return info?.profile; } }

        public const string MATCHMAKING_DEV_VERSION = "v1";
        public const int NB_ROUND = 2;
        public const float BASE_DEFEATED_THRESHOLD = 0.3f;
        public const float DEDUCTED_HP = 0.3f;
        public const float MIN_DEDUCTED_HP = 0.1f;
        public const int PARTICIPATION_CONTRIBUTION = 0;
        public const int CONTRIBUTION_BY_ROUND_WIN = 5;
        public int MatchupId;
        public string MatchupClanId = string.Empty;
        public DateTime MatchupStartDate = DateTime.MinValue;
        public DateTime MatchupEndDate = DateTime.MinValue;
        public int OpponentSeasonBenchSize;

        public float DefeatThreshold;
        public bool VictoryTriggered; 
        public string AttGuild;
        public string AttGuildTag;
        public string DefGuild;
        public string DefGuildTag;

        public int WinScore = 1;
        public int LoseScore = -1;
        /// <summary>
        /// The opponent's scores mirror this side's: with the defaults, WinScoreOpp is -(-1) = 1
        /// and LoseScoreOpp is -1.
        /// </summary>
        public int WinScoreOpp() => -LoseScore;
        public int LoseScoreOpp() => -WinScore;
        public int EndMissionBaseReward;
        public List<OpponentMatchupInfo> OpponentDefBench = new List<OpponentMatchupInfo>();
        public List<string> OppLeftClan = new List<string>();
        public MatchupLog CurrentLog = new MatchupLog();

        public List<string> OffBench = new List<string>();

        public static float CalculateDefeatThreshold(int nb_attaquer, int nb_defender)
        {
            if (nb_defender <= 0)
            {
                return 0;
            }

            var atk_per_def = 3.418f;
            var b = 0.00024432f;
            
            var ratio_atk_per_def = (nb_attaquer * atk_per_def) / nb_defender;
            var ratio_floor = GameMath.Floor(ratio_atk_per_def);
            var ratio_remainder = ratio_atk_per_def - ratio_floor;


            // Blends the health of a defender beaten ratio_floor times with one beaten once more;
            // the nb_defender factors cancel. For 10 attackers and 10 defenders the ratio is
            // 3.418, so 0.582 of GetPlayerHP(3) = 0.343 plus 0.418 of GetPlayerHP(4) = 0.2401
            // gives about 0.300.
            var hp_proj = ((nb_defender * (1 - ratio_remainder) * (MatchupInfo.GetPlayerHP((int)ratio_floor) * 100)) + (nb_defender * (ratio_remainder) * (MatchupInfo.GetPlayerHP((int)ratio_floor + 1) * 100)))/(100* nb_defender);
        
            
          
            
            float power_diff = 0;
            // Triples with each unit of gap between the two counts and is capped at 0.2, so the
            // divisor below stays at least 0.8; equal counts give 0.00024432 / 3, leaving the
            // 10-vs-10 example at about 0.300.
            power_diff = b * GameMath.Pow(3, GameMath.Abs(nb_attaquer - nb_defender) - 1);
            power_diff = GameMath.Clamp(power_diff, 0f, 0.2f);

            var out_val  = hp_proj / (1 - power_diff);
            
            return GameMath.Clamp(out_val, 0.15f, 0.45f);
        }

       
        public bool IsDefeated()
        {
            return GuildHP() <= DefeatThreshold;
        }

        public int GetAttackCount(string attacker_fedId)
        {
            return CurrentLog?.BattleLogs?.Where(x => x.AttFedId == attacker_fedId).ToList().Count ?? 0;
        }

        public int GetAttackerWinRound(string attacker_fedId)
        {
            // Each of these four wrappers runs a full GetBattleStats scan and keeps one of its
            // outputs.
            GetBattleStats(attacker_fedId, false, out int win, out int lost);
            return win;
        }

        public int GetAttackerLostRound(string attacker_fedId)
        {
            GetBattleStats(attacker_fedId, false, out int win, out int lost);
            return lost;
        }

        public int GetDefenderWinRound(string defender_fedId)
        {
            GetBattleStats(defender_fedId, true, out int win, out int lost);
            return win;
        }

        public int GetDefenderLostRound(string defender_fedId)
        {
            GetBattleStats(defender_fedId, true, out int win, out int lost);
            return lost;
        }

        public int GetBattleStats(string fedId, bool is_defender, out int round_win, out int round_lost)
        {
            
            int battle_count = 0;
            round_win = round_lost = 0;
            // A log counts for the attacker by AttFedId or for the defender by DefFedId, as
            // is_defender selects. Lost rounds are NB_ROUND minus RoundsWon, so a log with null
            // Rounds adds 2 lost rounds for its attacker and 2 won rounds for its defender.
            foreach (var log in CurrentLog.BattleLogs)
            {
                if (!is_defender && log.AttFedId == fedId)
                {
                    round_win += log.RoundsWon;
                    round_lost += (MatchupInfo.NB_ROUND - log.RoundsWon);
                    battle_count++;
                }
                else if (is_defender && log.DefFedId == fedId)
                {
                    round_win += (MatchupInfo.NB_ROUND - log.RoundsWon);
                    round_lost += log.RoundsWon;
                    battle_count++;
                }
            }

            return battle_count;
        }

        /// <summary>
        /// Attackers whose battle against this defender, not logged as a defense, still has a
        /// DelayDate after the server time; unset delays never match.
        /// </summary>
        public List<string> GetActiveAttackers(string fed_id) =>
           CurrentLog.BattleLogs
               .Where(x => !x.IsDef)
               .Where(x => x.DefFedId == fed_id && x.DelayDate > profile.GetServerTime())
               .Select(x => x.AttFedId)
               .ToList();

        public BattleLog GetBattleLog(string attacker_fedId, string defender_fedId)
        {
            
            foreach (var log in CurrentLog.BattleLogs)
            {
                if (log.AttFedId == attacker_fedId && log.DefFedId == defender_fedId)
                {
                    return log;
                }
            }

            return null;
        }

        public List<BattleLog> GetAttackerBattleLogs(string attacker_fedId)
        {
            return CurrentLog.BattleLogs.Where(x => x.AttFedId == attacker_fedId).ToList();
        }

        public List<BattleLog> GetDefenderBattleLogs(string defender_fedId)
        {
            return CurrentLog.BattleLogs.Where(x => x.DefFedId == defender_fedId).ToList();
        }

        public OpponentMatchupInfo FindOpponent(string fedId)
        {
            foreach (var bench_player in OpponentDefBench)
            {
                if (fedId == bench_player.FedId)
                {
                    return bench_player;
                }
            }

            return null;
        }

        public static float GetPlayerHP(int defeated_count)
        {
            if (defeated_count >= 10)
            {
                return 0;
            }

            float hp = 1;

            for (int i = 0; i < defeated_count; ++i)
            {
                // Each lost round removes 30% of current health but at least 0.1: 1, 0.7, 0.49,
                // 0.343, 0.2401, 0.1401, 0.0401, then below zero at 7, which the check below turns
                // into 0.
                hp -= GameMath.Max(hp * MatchupInfo.DEDUCTED_HP, MatchupInfo.MIN_DEDUCTED_HP);
            }

            // Snaps tiny or negative health to 0, matching the threshold in IsDefenderDeath.
            return hp > 0.000001f ? hp : 0;
        }

        public float GetDefenderHP(string defender_fedId)
        {
            // A defender's lost rounds are the rounds attackers won against them.
            return GetPlayerHP(GetDefenderLostRound(defender_fedId));
        }

        public bool IsDefenderDeath(string defender_fedId)
        {
            return GetDefenderHP(defender_fedId) < 0.000001f;
        }

        public float GuildHP()
        {
            // With no season bench the guild counts as fully healthy.
            if (OpponentSeasonBenchSize <= 0)
            {
                return 1;
            }

            // Deferred query: it is enumerated again on each Contains and Count below, against the
            // current OppLeftClan.
            var leaver_fedIds = OpponentDefBench.Where(x => OppLeftClan.Contains(x.FedId)).Select(x => x.FedId);
            var defender_extra = new Dictionary<string, int>();

            if (CurrentLog.BattleLogs != null && CurrentLog.BattleLogs.Count > 0)
            {
                foreach (var log in CurrentLog.BattleLogs)
                {
                    // Sums rounds won against each defender still in the clan; logs with no
                    // attacker round wins leave the defender at full health and are skipped.
                    if (log != null && log.RoundsWon != 0 && !leaver_fedIds.Contains(log.DefFedId))
                    {
                        if (!defender_extra.ContainsKey(log.DefFedId))
                        {
                            defender_extra[log.DefFedId] = log.RoundsWon;
                        }
                        else
                        {
                            defender_extra[log.DefFedId] += log.RoundsWon;
                        }
                    }
                }
            }

            // Untouched defenders count 1 each and leavers 0, while damaged ones add their own
            // health. Bench 5, one leaver, one defender who lost 2 rounds: (5 - 1 - 1 + 0.49) / 5
            // = 0.698.
            float ret = OpponentSeasonBenchSize - defender_extra.Count() - leaver_fedIds.Count();

            foreach (var defender in defender_extra)
            {
                ret += GetPlayerHP(defender.Value);
            }

            return ret / OpponentSeasonBenchSize;
        }

        public static int GetRandomMatchupId()
        {
            int id = 0;
            // Draws again until non-zero, so 0 is never returned.
            while (id == 0)
            {
                id = new FastRandom().NextInt();
            }

            return id;
        }
    }
}
