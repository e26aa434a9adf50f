/*
 * Records one guild war battle between an attacker and a defender, with per-round outcomes in
 * Rounds, and turns them into a win, tie, loss or not-played result from the side chosen by IsDef.
 * DelayDate decides when an unplayed battle counts as over, and the defender's token reward
 * depends on that and on the rounds the attacker lost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Game
{
    public class BattleLog
    {
        [JsonIgnore]
        public int RoundsWon => Rounds?.Where(x => x).Count() ?? 0;
        public bool IsDef;
        public DateTime Date = DateTime.MinValue;
        public DateTime DelayDate = DateTime.MinValue;
        [JsonIgnore]
        public DateTime MatchupEndDate = DateTime.MinValue;
        public List<bool> Rounds;
        public string AttFedId;
        public string DefFedId;
        public string AttName;
        [JsonIgnore]
        public string AttClan;
        [JsonIgnore]
        public string AttClanTag;
        public string AttAvtr;
        public string DefName;
        [JsonIgnore]
        public string DefClan;
        [JsonIgnore]
        public string DefClanTag;
        public string DefAvtr;
        public List<int> AttHurt1;
        public List<int> AttHurt2;
        public List<LoadoutDataSimplified> AttAtt1;
        public int AttTrt1;
        public List<LoadoutDataSimplified> AttAtt2;
        public int AttTrt2;
        public List<LoadoutDataSimplified> DefDef1;
        public int DefTrt1;
        public List<LoadoutDataSimplified> DefDef2;
        public int DefTrt2;

        [JsonIgnore]
        public int AttackNumber;
        [JsonIgnore]
        public List<PlayerProfileComponent.GuildwarBattleResult> AttackResults;

        [JsonIgnore]
        public bool IsWin => RoundsWon == MatchupInfo.NB_ROUND;
        /// <summary>
        /// With NB_ROUND at 2, exactly one attacker round win is a tie.
        /// </summary>
        [JsonIgnore]
        public bool IsTie => RoundsWon == MatchupInfo.NB_ROUND - 1;
        [JsonIgnore]
        public bool IsLose => RoundsWon == 0;

        public PlayerProfileComponent.GuildwarBattleResult GetBattleResult(DateTime now)
        {
            // With no recorded rounds, the battle is a loss whatever IsDef says once the delay has
            // passed, and not played yet before that.
            if (Rounds == null)
            {
                if (IsOver(now))
                {
                    return PlayerProfileComponent.GuildwarBattleResult.Lose;
                }

                return PlayerProfileComponent.GuildwarBattleResult.NotPlayedYet;
            }
            
            if (IsWin)
            {
                return IsDef ? PlayerProfileComponent.GuildwarBattleResult.Lose : PlayerProfileComponent.GuildwarBattleResult.Win;
            }

            if (IsTie)
            {
                return PlayerProfileComponent.GuildwarBattleResult.Tie;
            }
            //IsLose
            return IsDef ? PlayerProfileComponent.GuildwarBattleResult.Win : PlayerProfileComponent.GuildwarBattleResult.Lose;
        }

        public bool HaveWinRound(int round)
        {
            // A round index at or past the recorded count, or no rounds at all, counts as not won.
            if (Rounds == null || round >= Rounds.Count)
            {
                return false;
            }

            return IsDef ? !Rounds[round] : Rounds[round];
        }

        /// <summary>
        /// An unset DelayDate counts as over; otherwise only a delay strictly before now does.
        /// </summary>
        public bool IsOver(DateTime now) => DelayDate == DateTime.MinValue || DelayDate < now;

        public int GetDefenseTokenWon(PlayerProfileComponent profile)
        {
            if (profile == null || DefFedId != profile.FedId || !IsOver(profile.GetServerTime()))
            {
                return 0;
            }

            // Pays the bonus once for each round the attacker lost, e.g. Rounds [true, false] with
            // a bonus of 3 gives 3; null Rounds yields 0.
            return Rounds?.Count(x => !x) * profile.GW_GetMissionDefendBonusReward() ?? 0;
        }
    }
}
