/*
 * Reports matches left unfinished, and multiplayer lobby or match actions, to analytics as
 * "gamemodeplayed" events. CheckForMatchInterupted reads a string dictionary stored under
 * MATCH_STARTED and rebuilds the mission descriptors and champion lineup from it. It sends a
 * single-mission record and an event with result exit_when_not_finish, then removes and saves the
 * stored entry whatever happened. mk_clientMobaInteraction filters incoming multiplayer actions
 * and sends a match-interaction record plus a mostly zero-filled event carrying the action, game
 * mode, lobby time and memory peak. Both read shared state of the partial class such as profile,
 * storage, isSwitching, lastAction and targetFocus.
 */
using System;
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using Ixtarex.Util;
using Game.Tracking;
using static Ixtarex.DeltaDNA.Singleton<Ixtarex.DeltaDNA.DDNA>;

namespace Game
{
    public partial class GameTrackingComponent : Ixtarex.Engine.TrackingComponent
    {
        #region Match Interupted
        /// <summary>
        /// Any dictionary still stored under MATCH_STARTED is treated as an unfinished match and
        /// reported. The finally block deletes it, so the same record is never reported twice.
        /// </summary>
        private void CheckForMatchInterupted()
        {
            try
            {
                // A null default means a missing key gives null and nothing is reported. A null
                // storage also gives null.
                var prefs = storage?.Get(MATCH_STARTED, (Dictionary<string, string>)null);
                if (prefs != null)
                {
                    int auto = 0;
                    // If parsing fails, auto is left at 0. isAuto is sent as true only when the
                    // stored text parses to exactly 1, so "2" or "yes" both report false.
                    Int32.TryParse(prefs.GetValueOrDefault("isAuto", "0"), out auto);

                    MissionType mt = MissionType.undefined;
                    // Text is upper-cased before parsing, so only upper-case member names or
                    // numeric text match. The fallback "0" parses as value 0. On failure TryParse
                    // sets mt to the enum's zero value, which replaces the undefined initializer.
                    // Numeric text such as "42" parses even when no member has that value.
                    Enum.TryParse(prefs.GetValueOrDefault("missionType", "0").ToUpper(), out mt);

                    MissionSource ms = MissionSource.undefined;
                    // The same upper-case, numeric and failure rules apply to the source,
                    // difficulty and name parses below.
                    Enum.TryParse(prefs.GetValueOrDefault("missionSource", "0").ToUpper(), out ms);

                    MissionDificulty md = MissionDificulty.undefined;
                    Enum.TryParse(prefs.GetValueOrDefault("missionDiff", "0").ToUpper(), out md);

                    MissionName mn = MissionName.undefined;
                    Enum.TryParse(prefs.GetValueOrDefault("mission", "0").ToUpper(), out mn);

                    // The duration is not read from storage, so both records report zero time
                    // spent.
                    int timeSpent = 0;
                    string tleEventID = "";
                    tleEventID = prefs.GetValueOrDefault("semID", "");


                    Result result = Result.exit_when_not_finish;
                    // GetValueOrDefault returns a stored null as it is when the key exists. This
                    // guard turns it into an empty ID.
                    if (tleEventID == null)
                        tleEventID = "";
                    // The positional zeros must follow TrackSingleMissionPlayed's parameter order.
                    // isSwitching is the component's current value, not a stored one.
                    TrackSingleMissionPlayed(0, 0, 0, 0, 0, auto, isSwitching, md, mn, ms, mt, result, 0, timeSpent, 0, tleEventID);

                    var ge = new GameEvent("gamemodeplayed");
                    ge.AddParam("champion_01", prefs.GetValueOrDefault("ch1", "0"));
                    ge.AddParam("champion_02", prefs.GetValueOrDefault("ch2", "0"));
                    ge.AddParam("champion_03", prefs.GetValueOrDefault("ch3", "0"));
                    ge.AddParam("champion_04", prefs.GetValueOrDefault("ch4", "0"));
                    ge.AddParam("champion_05", prefs.GetValueOrDefault("ch5", "0"));
                    // Convert.ToInt64 throws on non-numeric text such as "abc". The catch below
                    // then swallows it, so this event is never recorded even though
                    // TrackSingleMissionPlayed has already run.
                    ge.AddParam("champion_lvl_01", Convert.ToInt64(prefs.GetValueOrDefault("ch1_lvl", "0")));
                    ge.AddParam("champion_lvl_02", Convert.ToInt64(prefs.GetValueOrDefault("ch2_lvl", "0")));
                    ge.AddParam("champion_lvl_03", Convert.ToInt64(prefs.GetValueOrDefault("ch3_lvl", "0")));
                    ge.AddParam("champion_lvl_04", Convert.ToInt64(prefs.GetValueOrDefault("ch4_lvl", "0")));
                    ge.AddParam("champion_lvl_05", Convert.ToInt64(prefs.GetValueOrDefault("ch5_lvl", "0")));
                    ge.AddParam("champion_star_01", Convert.ToInt64(prefs.GetValueOrDefault("ch1_star", "0")));
                    ge.AddParam("champion_star_02", Convert.ToInt64(prefs.GetValueOrDefault("ch2_star", "0")));
                    ge.AddParam("champion_star_03", Convert.ToInt64(prefs.GetValueOrDefault("ch3_star", "0")));
                    ge.AddParam("champion_star_04", Convert.ToInt64(prefs.GetValueOrDefault("ch4_star", "0")));
                    ge.AddParam("champion_star_05", Convert.ToInt64(prefs.GetValueOrDefault("ch5_star", "0")));
                    ge.AddParam("champion_br_01", Convert.ToInt64(prefs.GetValueOrDefault("ch1_br", "0")));
                    ge.AddParam("champion_br_02", Convert.ToInt64(prefs.GetValueOrDefault("ch2_br", "0")));
                    ge.AddParam("champion_br_03", Convert.ToInt64(prefs.GetValueOrDefault("ch3_br", "0")));
                    ge.AddParam("champion_br_04", Convert.ToInt64(prefs.GetValueOrDefault("ch4_br", "0")));
                    ge.AddParam("champion_br_05", Convert.ToInt64(prefs.GetValueOrDefault("ch5_br", "0")));
                    // Deaths, loot and kill counters are not in the stored record and are sent as
                    // zero.
                    ge.AddParam("champion_death_01", 0);
                    ge.AddParam("champion_death_02", 0);
                    ge.AddParam("champion_death_03", 0);
                    ge.AddParam("champion_death_04", 0);
                    ge.AddParam("champion_death_05", 0);
                    ge.AddParam("isAuto", (auto == 1 ? true : false));
                    ge.AddParam("isSwitch", (isSwitching == 1 ? true : false));
                    ge.AddParam("champion_lend", prefs.GetValueOrDefault("ch_lend", "0"));
                    ge.AddParam("game_Mode", "SOLO");
                    ge.AddParam("mission_Type", mt.ToString());
                    ge.AddParam("mission_Name", mn.ToString());
                    ge.AddParam("mission_Source", ms.ToString());
                    ge.AddParam("mission_Difficulty", md.ToString());
                    ge.AddParam("result", result.ToString());
                    // nbTacticalMode and timerDisplay come from the component's state at report
                    // time, not from the interrupted match.
                    ge.AddParam("tactical_Mode", nbTacticalMode);
                    ge.AddParam("time_Spent", timeSpent);
                    ge.AddParam("timer_Display", timerDisplay);
                    ge.AddParam("tle_Event_ID", tleEventID);
                    ge.AddParam("destroyed_breakables", 0);
                    ge.AddParam("enemies_killed", 0);
                    ge.AddParam("gem_random_loot", 0);
                    ge.AddParam("gold_from_goblin", 0);
                    ge.AddParam("gold_goblin_killed", 0);
                    ge.AddParam("gold_random_loot", 0);
                    ge.AddParam("is_slow_motion", false);
                    ge.AddParam("nb_potions_used", 0);
                    ge.AddParam("open_chest", 0);
                    ge.AddParam("peak_memory", 0);
                    ge.AddParam("potion_random_loot", 0);
                    ge.AddParam("target_focus", 0);
                    // profile may be null on this path, so level and XP fall back to 0.
                    ge.AddParam("userLevel", profile?.GetPlayerLevel() ?? 0);
                    ge.AddParam("userScore", 0);
                    ge.AddParam("userXP", profile?.GetPlayerExpToCurrentLevel() ?? 0);
                    Instance?.RecordEvent(ge);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // This runs even after a parse failure, so a malformed record is dropped rather
                // than retried on every call. Save persists the removal.
                storage?.Remove(MATCH_STARTED);
                storage?.Save();
            }
        }
        #endregion

        /// <summary>
        /// Turns each distinct multiplayer action into two analytics records. Repeated and
        /// undefined actions are filtered out first.
        /// </summary>
        private void mk_clientMobaInteraction(object sender, MultiplayerComponent.ClientMobaInteractionEventArgs e)
        {
            var gameID = "";
            var mPeak = 0;

            // Server time and player level need profile, so without it nothing is tracked and
            // lastAction stays unchanged.
            if (profile == null)
                return;

            // Consecutive identical actions are reported once. For example, LOBBY then LOBBY sends
            // at most one record until some other action arrives. An undefined action is ignored
            // without resetting lastAction.
            if (lastAction == e.MobaAction || e.MobaAction == MobaAction.undefined)
                return;

            lastAction = e.MobaAction;

            // For example, 12.9 seconds since LobbyStart is reported as 12, because the (int)
            // casts below truncate TotalSeconds.
            var lobbyTime = profile.GetServerTime() - LobbyStart;

            // The coop override is written into the event args before both records read
            // e.GameMode.
            if (multiType == "coop")
                e.GameMode = T_GameMode.HEROES;

            // A LOBBY action is reported only while invitedFriend is set, and the flag is then
            // cleared. lastAction was already updated above, so a skipped LOBBY still suppresses
            // the next LOBBY.
            if (e.MobaAction == MobaAction.LOBBY)
            {
                if (!invitedFriend)
                    return;
                else
                    invitedFriend = false;
            }

            MarkMobaMatch(e.MobaAction, e.GameMode);
            // gameID and mPeak are fixed locals, so the match guid sent here and below is always
            // empty and the peak argument is 0.
            TrackMobaMatchInteraction(0, 0, 0, ItemName.undefined, 0, e.GameMode, 0, (int)lobbyTime.TotalSeconds,
                gameID, MissionDificulty.PVP, e.MobaAction, TemplateLifetimeManagerComponent.MemoryPeak,
                "", 0, Result.undefined, "", mPeak, 0);

            // Apart from action, mode, lobby time, memory peak, target focus and player progress,
            // the fields are placeholders, so this event carries the same schema as solo matches.
            var ge = new GameEvent("gamemodeplayed");
            ge.AddParam("moba_Action", e.MobaAction.ToString());
            ge.AddParam("moba_champion", "0");
            ge.AddParam("moba_champion_death", 0);
            ge.AddParam("moba_champion_kills", 0);
            ge.AddParam("moba_champion_level", 0);
            ge.AddParam("moba_champion_star", 0);
            ge.AddParam("moba_Loading", 0);
            ge.AddParam("moba_match_guid", gameID);
            ge.AddParam("moba_rank", 0);
            ge.AddParam("moba_team", 0);
            ge.AddParam("moba_lobby", (int)lobbyTime.TotalSeconds);

            ge.AddParam("champion_01", "0");
            ge.AddParam("champion_02", "0");
            ge.AddParam("champion_03", "0");
            ge.AddParam("champion_04", "0");
            ge.AddParam("champion_05", "0");
            ge.AddParam("champion_lvl_01", 0);
            ge.AddParam("champion_lvl_02", 0);
            ge.AddParam("champion_lvl_03", 0);
            ge.AddParam("champion_lvl_04", 0);
            ge.AddParam("champion_lvl_05", 0);
            ge.AddParam("champion_star_01", 0);
            ge.AddParam("champion_star_02", 0);
            ge.AddParam("champion_star_03", 0);
            ge.AddParam("champion_star_04", 0);
            ge.AddParam("champion_star_05", 0);
            ge.AddParam("champion_br_01", 0);
            ge.AddParam("champion_br_02", 0);
            ge.AddParam("champion_br_03", 0);
            ge.AddParam("champion_br_04", 0);
            ge.AddParam("champion_br_05", 0);
            ge.AddParam("champion_death_01", 0);
            ge.AddParam("champion_death_02", 0);
            ge.AddParam("champion_death_03", 0);
            ge.AddParam("champion_death_04", 0);
            ge.AddParam("champion_death_05", 0);
            ge.AddParam("score_Async", 0);
            ge.AddParam("is_Revenge", false);
            ge.AddParam("itemName", "0");
            ge.AddParam("itemAmount", 0);
            ge.AddParam("itemType", "0");
            ge.AddParam("hCurrency", 0);
            ge.AddParam("goldCurrency", 0);
            ge.AddParam("pvpEnergy", 0);
            ge.AddParam("energy", 0);
            ge.AddParam("guildCurrency", 0);
            ge.AddParam("isAuto", false);
            ge.AddParam("isSwitch", false);
            ge.AddParam("champion_lend", "0");
            ge.AddParam("game_Mode", e.GameMode.ToString());
            // mission_Type reuses the game mode name because multiplayer actions have no mission
            // descriptor.
            ge.AddParam("mission_Type", e.GameMode.ToString());
            ge.AddParam("mission_Name", "0");
            ge.AddParam("mission_Source", "0");
            ge.AddParam("mission_Difficulty", "0");
            ge.AddParam("result", "0");
            ge.AddParam("tactical_Mode", 0);
            ge.AddParam("time_Spent", 0);
            ge.AddParam("timer_Display", 0);
            ge.AddParam("team_Opponent_id", "0");
            ge.AddParam("tle_Event_ID", "");
            ge.AddParam("destroyed_breakables", 0);
            ge.AddParam("enemies_killed", 0);
            ge.AddParam("gem_random_loot", 0);
            ge.AddParam("gold_from_goblin", 0);
            ge.AddParam("gold_goblin_killed", 0);
            ge.AddParam("gold_random_loot", 0);
            ge.AddParam("is_slow_motion", false);
            ge.AddParam("nb_potions_used", 0);
            ge.AddParam("open_chest", 0);
            ge.AddParam("peak_memory", TemplateLifetimeManagerComponent.MemoryPeak);
            ge.AddParam("potion_random_loot", 0);
            ge.AddParam("target_focus", targetFocus);
            // profile was checked non-null above, so no fallback is needed here.
            ge.AddParam("userLevel", profile.GetPlayerLevel());
            ge.AddParam("userScore", 0);
            ge.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
            Instance?.RecordEvent(ge);
        }
    }
}
