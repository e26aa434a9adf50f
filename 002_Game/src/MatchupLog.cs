/*
 * Summarizes one matchup with its battle logs, score and end timing; SetValidEndDate closes it by
 * pulling EndDate back to now and clearing every delay.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class MatchupLog
    {
        public int MatchupId;
        public int SeasonId;
        public DateTime DelayDate = DateTime.MinValue;
        public DateTime EndDate = DateTime.MinValue;
        public string OppClanId;
        public bool Victory;
        public bool Defense;
        public int Score;
        public string AttGuild;
        public string AttGuildTag;
        public string DefGuild;
        public string DefGuildTag;
        public float ThresholdHP;
        public float HP;
        public bool Dsq;
        public List<BattleLog> BattleLogs = new List<BattleLog>();
        public int Lvl = 1;

        public bool IsOver(DateTime now) => EndDate < now;

        /// <summary>
        /// Defense set means this side defended, so the opponent is the attacker.
        /// </summary>
        public string GetOppGuild() => Defense ? AttGuild : DefGuild;
        public string GetOppGuildTag() => Defense ? AttGuildTag : DefGuildTag;

        public void SetValidEndDate(DateTime now)
        {
            // An unset or future EndDate is pulled back to now; a past one is kept.
            if (EndDate > now || EndDate == DateTime.MinValue)
            {
                EndDate = now;
            }

            // Clearing DelayDate makes each BattleLog.IsOver true, so unplayed battles then read
            // as losses.
            DelayDate = DateTime.MinValue;
            foreach (var battle_log in BattleLogs)
            {
                battle_log.DelayDate = DateTime.MinValue;
            }
        }
    }
}
