/*
 * Records analytics for an asynchronous arena match in two calls on the same component. A call
 * with isCrashSave true snapshots the team into storage under MATCH_STARTED_ARENA. A later call
 * with it false reads that snapshot back, reports the match through TrackAsyncPlayed and a
 * DeltaDNA "gamemodeplayed" event, then deletes it. The per-match counters isSwitching,
 * targetFocus, isSlowMotion and isAutoMode are shared with the rest of the partial class, and both
 * calls reset them to zero. When the remote layer says to invoke, the call is forwarded to the
 * client whose FedId matches instead of running here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Tracking;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    public partial class GameTrackingComponent : TrackingComponent
    {
        #region AsyncGame
        /// <summary>
        /// Remote entry point with the start and end behaviour chosen by isCrashSave. Team holds
        /// hero ids that are resolved through profile.GetHero.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true)]
        private void trackAsyncPlayed(int action, Result result, string opponentId, string fedId, bool isCrashSave,int score,bool isRevenge, List<int> team)
        {
            // ShouldInvoke is true on the side that must forward the call rather than run the
            // tracking body.
            var rc = this.RemoteCall();
            if (rc.ShouldInvoke)
            {
                // Each step is null-propagated, so with no server, no matching FedId or no TCP
                // channel, channel is null and the call is dropped without error.
                var channel = World.Server?.Connections.FirstOrDefault(x => (string)x.FedId == fedId)?.GetChannel(TransportProtocol.Tcp);
                if (channel != null)
                    rc.InvokeFor(channel, action, result, opponentId, "", isCrashSave,score,isRevenge, team);
                // The forwarding side never runs the tracking logic itself.
                return;
            }
            if (profile == null)
                return;
            // There are four team slots. team.Count must not exceed teamSlots, or the loop below
            // indexes past the arrays.
            const int teamSlots = 4;
            // Slots default to "0", 0 or null, so unused slots are stored as zeros. A two-hero
            // team leaves slots 2 and 3 as "0" with level, star and rating 0.
            var arrayChampion = new string[teamSlots];
            var arrayLevel = new int[teamSlots];
            var arrayStar = new int[teamSlots];
            var arrayBr = new int[teamSlots];
            var heroAsync = new HeroDef[teamSlots];
            for (var i = 0; i<teamSlots; i++) {
                arrayChampion[i] = "0";
                arrayLevel[i] = 0;
                arrayStar[i] = 0;
                arrayBr[i] = 0;
                heroAsync[i] = null;
            }
            // Only the end branch sets a nonzero value.
            var timeSpent = 0;
            if (isCrashSave)
            {
                // Kept in a field so the end call can report the opponent captured here.
                opponentTeamId = opponentId;
                for (var k = 0; k < team.Count; k++)
                {
                    var hero = profile.GetHero(team[k]);
                    if (hero != null)
                    {
                        var itemName = default(ItemName);
                        // If no ItemName member matches, TryParse sets itemName to the enum's
                        // default, so the slot gets that default's name instead of "0".
                        Enum.TryParse("CHAMPIONS_"+hero.HeroID.ToUpper(), out itemName);
                        arrayChampion[k] = itemName.ToString();
                        arrayLevel[k] = hero.DisplayLevel;
                        arrayStar[k] = hero.DisplayStar;
                        arrayBr[k] = profile.GetChampionBattleRating(hero);
                        heroAsync[k] = profile.GetHero(team[k]);
                    }
                }
                // With no lending hero selected, itemNameBorrowChampion keeps the ItemName default
                // and ch_lend is stored as its name.
                var champion = profile.SelectedHeroLending;
                var itemNameBorrowChampion = default(ItemName);
                if (champion != null)
                    Enum.TryParse("CHAMPIONS_" + champion.HeroID.ToUpper(), out itemNameBorrowChampion);
                try
                {
                    // Everything is stored as strings, and the end branch converts them back with
                    // Convert.ToInt64. The end branch reads the ch1–ch4 keys; champ1–champ4 hold
                    // the same names. Any exception from Set is swallowed so the rest of the start
                    // path still runs.
                    storage?.Set(MATCH_STARTED_ARENA, JToken.FromObject(new Dictionary<string, string> { { "action", action.ToString() }, { "opponent", opponentId }, { "time", profile.GetServerTime().ToString() }, { "score", score.ToString() } , { "champ1", arrayChampion[0].ToString()}, { "champ2", arrayChampion[1].ToString()}, { "champ3", arrayChampion[2].ToString()}, { "champ4", arrayChampion[3].ToString()}, { "isRevenge", isRevenge.ToString()}, { "ch1", arrayChampion[0].ToString()}, { "ch2", arrayChampion[1].ToString()}, { "ch3", arrayChampion[2].ToString()}, { "ch4", arrayChampion[3].ToString()}, { "ch1_lvl", arrayLevel[0].ToString()}, { "ch2_lvl", arrayLevel[1].ToString()}, { "ch3_lvl", arrayLevel[2].ToString()}, { "ch4_lvl", arrayLevel[3].ToString()}, { "ch1_star", arrayStar[0].ToString()}, { "ch2_star", arrayStar[1].ToString()}, { "ch3_star", arrayStar[2].ToString()}, { "ch4_star", arrayStar[3].ToString()}, { "ch1_br", arrayBr[0].ToString()}, { "ch2_br", arrayBr[1].ToString()}, { "ch3_br", arrayBr[2].ToString()}, { "ch4_br", arrayBr[3].ToString()}, { "ch_lend", itemNameBorrowChampion.ToString() } }));
                }
                catch (Exception)
                {
                }
                World.LocalStorage?.Set("LastMissionType", MissionType.ARENA.ToString());
                // Persists the snapshot so a later end call can read it.
                storage?.Save();
                // Null entries in heroAsync mark empty slots.
                TeamEquiped(heroAsync,champion,T_GameMode.P1_V_P2,MissionType.ARENA,0);
                // Counters restart at zero for the match that is beginning.
                isSwitching = 0;
                targetFocus = 0;
                isSlowMotion = 0;
                isAutoMode = 0;
            }
            else
            {
                // A null result means no start snapshot exists, for example when the start call
                // never ran or the snapshot was already removed.
                var last = storage?.Get(MATCH_STARTED_ARENA, (Dictionary<string, string>) null);
                if (last != null)
                {
                    // The stored time is parsed back from the string written by the start call.
                    // Its difference from the current server time gives the duration, with the
                    // fraction truncated. For example, 10:00:00 stored and 10:02:30 now gives 150.
                    var serverTime = Convert.ToDateTime(last["time"]);
                    timeSpent = (int)(profile.GetServerTime() - serverTime).TotalSeconds;
                }
                else timeSpent = 0;
                var revenge = false;
                // Snapshots without an isRevenge key count as not revenge. The stored value comes
                // from bool.ToString, so it parses back to a bool.
                if (last != null) revenge = Convert.ToBoolean(last.GetValueOrDefault("isRevenge", "false"));
                var revengeFlag = revenge == true ? YesNo.YES : YesNo.NO;
                if (isAutoModeActivated)
                    isAutoMode = 1;
                // The opponentId argument is replaced by the value saved at match start.
                opponentId = opponentTeamId;
                TrackAsyncPlayed(isAutoMode, revengeFlag, isSlowMotion, isSwitching, TemplateLifetimeManagerComponent.MemoryPeak, result, score, targetFocus, opponentId, timeSpent);
                if (last != null)
                {
                    // Reads keys that the start branch always writes. Fifth-slot fields are fixed
                    // at zero because only four slots are stored.
                    var gameEvent = new GameEvent("gamemodeplayed")
                        .AddParam("champion_01", last["ch1"].ToUpper())
                        .AddParam("champion_02", last["ch2"].ToUpper())
                        .AddParam("champion_03", last["ch3"].ToUpper())
                        .AddParam("champion_04", last["ch4"].ToUpper())
                        .AddParam("champion_05", "0")
                        .AddParam("champion_lvl_01", Convert.ToInt64(last["ch1_lvl"]))
                        .AddParam("champion_lvl_02", Convert.ToInt64(last["ch2_lvl"]))
                        .AddParam("champion_lvl_03", Convert.ToInt64(last["ch3_lvl"]))
                        .AddParam("champion_lvl_04", Convert.ToInt64(last["ch4_lvl"]))
                        .AddParam("champion_lvl_05", 0)
                        .AddParam("champion_star_01", Convert.ToInt64(last["ch1_star"]))
                        .AddParam("champion_star_02", Convert.ToInt64(last["ch2_star"]))
                        .AddParam("champion_star_03", Convert.ToInt64(last["ch3_star"]))
                        .AddParam("champion_star_04", Convert.ToInt64(last["ch4_star"]))
                        .AddParam("champion_star_05", 0)
                        .AddParam("champion_br_01", Convert.ToInt64(last["ch1_br"]))
                        .AddParam("champion_br_02", Convert.ToInt64(last["ch2_br"]))
                        .AddParam("champion_br_03", Convert.ToInt64(last["ch3_br"]))
                        .AddParam("champion_br_04", Convert.ToInt64(last["ch4_br"]))
                        .AddParam("champion_br_05", 0)
                        .AddParam("champion_death_01", 0)
                        .AddParam("champion_death_02", 0)
                        .AddParam("champion_death_03", 0)
                        .AddParam("champion_death_04", 0)
                        .AddParam("champion_death_05", 0)
                        .AddParam("score_Async", score)
                        .AddParam("is_Revenge", revengeFlag != 0)
                        .AddParam("itemName", "0")
                        .AddParam("itemAmount", 0)
                        .AddParam("itemType", "0")
                        .AddParam("hCurrency", 0)
                        .AddParam("goldCurrency", 0)
                        .AddParam("pvpEnergy", 0)
                        .AddParam("energy", 0)
                        .AddParam("guildCurrency", 0)
                        .AddParam("isAuto", isAutoMode == 1)
                        .AddParam("isSwitch", isSwitching == 1)
                        .AddParam("champion_lend", last["ch_lend"].ToUpper())
                        .AddParam("game_Mode", "ASYNC")
                        .AddParam("mission_Type", "ARENA")
                        .AddParam("mission_Name", "0")
                        .AddParam("mission_Source", "0")
                        .AddParam("mission_Difficulty", "0")
                        .AddParam("result", result.ToString())
                        .AddParam("tactical_Mode", nbTacticalMode)
                        .AddParam("time_Spent", timeSpent)
                        .AddParam("timer_Display", 0)
                        .AddParam("team_Opponent_id", opponentId)
                        .AddParam("tle_Event_ID", "")
                        .AddParam("destroyed_breakables", 0)
                        .AddParam("enemies_killed", 0)
                        .AddParam("gem_random_loot", 0)
                        .AddParam("gold_from_goblin", 0)
                        .AddParam("gold_goblin_killed", 0)
                        .AddParam("gold_random_loot", 0)
                        .AddParam("is_slow_motion", isSlowMotion == 1)
                        .AddParam("nb_potions_used", 0)
                        .AddParam("open_chest", 0)
                        .AddParam("peak_memory", TemplateLifetimeManagerComponent.MemoryPeak)
                        .AddParam("potion_random_loot", 0)
                        .AddParam("target_focus", targetFocus)
                        .AddParam("userLevel", profile.GetPlayerLevel())
                        .AddParam("userScore", 0)
                        .AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
                        // No event is sent when there is no DDNA instance.
                        Singleton<DDNA>.Instance?.RecordEvent(gameEvent);
                }
                // Clears the counters so they do not carry into the next match.
                isSwitching = 0;
                targetFocus = 0;
                isSlowMotion = 0;
                isAutoMode = 0;
                // Removing the snapshot means a second end call without a new start reports
                // timeSpent 0 and sends no "gamemodeplayed" event.
                storage?.Remove(MATCH_STARTED_ARENA);
            }
        }
        #endregion
    }
}
