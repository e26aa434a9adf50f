/*
 * Reports MOBA and co-op match activity to analytics. One handler logs a matchmaking step with
 * placeholder values, and the other handles match interaction events for the local player. Both
 * pass summary values to TrackMobaMatchInteraction and then build a "gamemodeplayed" GameEvent
 * with the same parameter names, recorded through the DDNA singleton when one exists. Battle_Start
 * saves match details into storage, and Battle_End reads the guid and team back and then removes
 * the saved keys. The handlers share component state such as profile, storage, lastAction, the
 * lobby and loading timestamps, coopPlayed and targetFocus.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Game;
using Ixtarex.Engine.Math;
using Ixtarex.DeltaDNA;
using Newtonsoft.Json.Linq;
using Game.Tracking;

namespace Game
{
	public partial class GameTrackingComponent : TrackingComponent
	{
		/// <summary>
		/// Logs a matchmaking step for the local profile and does not read arg. It returns early
		/// when no profile is loaded or when the last recorded action is already MATCHMAKING, so
		/// back-to-back notifications produce one event.
		/// </summary>
		private void clientMk_clientMobaInteraction(object sender, string arg) {
        	
        	// The action is always MATCHMAKING here, and the mode stays MOBA unless multiType is
        	// exactly "coop".
        	MobaAction action = MobaAction.MATCHMAKING;
        	T_GameMode gameMode = T_GameMode.MOBA;
        	if (this.profile == null)
            {
                return;
            }
            if (lastAction == action || action == MobaAction.undefined)
            {
                return;
            }
            if (multiType == "coop")
            {
                gameMode = T_GameMode.COOP;
            }
            // Storing the action before reporting is what makes the guard above drop the next
            // identical call.
            lastAction = action;
            // No match exists yet, so the tracker receives zeros, empty strings, an undefined item
            // and EASY difficulty, and only the mode, action and memory peak carry real values.
            this.TrackMobaMatchInteraction(0, 0, 0, ItemName.undefined, 0, gameMode, 0, 0, "", MissionDificulty.EASY, action, TemplateLifetimeManagerComponent.MemoryPeak, "", 0, 0, "", 0, 0);
            // The parameter names match those in OnMobaMatchInteraction, so both handlers produce
            // events of the same shape, with "0", 0 or false in every match-specific slot.
            GameEvent evt = new GameEvent("gamemodeplayed");
            evt.AddParam("moba_Action", action.ToString());
            evt.AddParam("moba_champion", "0");
            evt.AddParam("moba_champion_death", 0);
            evt.AddParam("moba_champion_kills", 0);
            evt.AddParam("moba_champion_level", 0);
            evt.AddParam("moba_champion_star", 0);
            evt.AddParam("moba_Loading", 0);
            evt.AddParam("moba_match_guid", "");
            evt.AddParam("moba_rank", 0);
            evt.AddParam("moba_team", 0);
            evt.AddParam("moba_lobby", 0);
            evt.AddParam("champion_01", "0");
            evt.AddParam("champion_02", "0");
            evt.AddParam("champion_03", "0");
            evt.AddParam("champion_04", "0");
            evt.AddParam("champion_05", "0");
            evt.AddParam("champion_lvl_01", 0);
            evt.AddParam("champion_lvl_02", 0);
            evt.AddParam("champion_lvl_03", 0);
            evt.AddParam("champion_lvl_04", 0);
            evt.AddParam("champion_lvl_05", 0);
            evt.AddParam("champion_star_01", 0);
            evt.AddParam("champion_star_02", 0);
            evt.AddParam("champion_star_03", 0);
            evt.AddParam("champion_star_04", 0);
            evt.AddParam("champion_star_05", 0);
            evt.AddParam("champion_br_01", 0);
            evt.AddParam("champion_br_02", 0);
            evt.AddParam("champion_br_03", 0);
            evt.AddParam("champion_br_04", 0);
            evt.AddParam("champion_br_05", 0);
            evt.AddParam("champion_death_01", 0);
            evt.AddParam("champion_death_02", 0);
            evt.AddParam("champion_death_03", 0);
            evt.AddParam("champion_death_04", 0);
            evt.AddParam("champion_death_05", 0);
            evt.AddParam("score_Async", 0);
            evt.AddParam("is_Revenge", false);
            evt.AddParam("itemName", "0");
            evt.AddParam("itemAmount", 0);
            evt.AddParam("itemType", "0");
            evt.AddParam("hCurrency", 0);
            evt.AddParam("goldCurrency", 0);
            evt.AddParam("pvpEnergy", 0);
            evt.AddParam("energy", 0);
            evt.AddParam("guildCurrency", 0);
            evt.AddParam("isAuto", false);
            evt.AddParam("isSwitch", false);
            evt.AddParam("champion_lend", "0");
            evt.AddParam("game_Mode", "MOBA");
            evt.AddParam("mission_Type", "MOBA");
            evt.AddParam("mission_Name", "0");
            evt.AddParam("mission_Source", "0");
            evt.AddParam("mission_Difficulty", "0");
            evt.AddParam("result", "0");
            evt.AddParam("tactical_Mode", 0);
            evt.AddParam("time_Spent", 0);
            evt.AddParam("timer_Display", 0);
            evt.AddParam("team_Opponent_id", "0");
            evt.AddParam("tle_Event_ID", "");
            evt.AddParam("destroyed_breakables", 0);
            evt.AddParam("enemies_killed", 0);
            evt.AddParam("gem_random_loot", 0);
            evt.AddParam("gold_from_goblin", 0);
            evt.AddParam("gold_goblin_killed", 0);
            evt.AddParam("gold_random_loot", 0);
            evt.AddParam("is_slow_motion", false);
            evt.AddParam("nb_potions_used", 0);
            evt.AddParam("open_chest", 0);
            evt.AddParam("peak_memory", TemplateLifetimeManagerComponent.MemoryPeak);
            evt.AddParam("potion_random_loot", 0);
            evt.AddParam("target_focus", targetFocus);
            // Level and XP come from the local profile, which the guard above has already checked
            // for null.
            evt.AddParam("userLevel", profile.GetPlayerLevel());
            evt.AddParam("userScore", 0);
            evt.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
            // Without a DDNA instance the event is dropped, but the tracker call above has already
            // run.
            DDNA instance = Singleton<DDNA>.Instance;
            if (instance != null)
            {
                instance.RecordEvent(evt);
            }
        }

        /// <summary>
        /// Handles a match interaction event. It finds the local player, derives champion, rank,
        /// level and star, and saves match state at Battle_Start or restores it at Battle_End. It
        /// then maps the difficulty, limits the result to WIN, LOSE or undefined, reports to the
        /// tracker and DDNA, and clears the saved state after Battle_End.
        /// </summary>
        private void OnMobaMatchInteraction(object sender, MultiplayerComponent.ClientMobaInteractionEventArgs e)
        {
            string guid = "";
            int team = 0;
            ItemName name = ItemName.undefined;
            int matchLevel = 0;
            int matchStar = 0;
            int matchChampionLevel = 0;
            int rank = 0;
            if (this.profile == null)
            {
                return;
            }
            PlayerComponent myPlayer = null;
            // The local player is the first entry whose FedId equals the profile's, and its
            // in-match Level is kept for Battle_End.
            foreach (PlayerComponent player in e.Players)
            {
                if (player.FedId == profile.FedId)
                {
                    myPlayer = player;
                    matchChampionLevel = myPlayer.Level;
                    break;
                }
            }
            // If no player matched or the match has no character object, nothing is reported and
            // storage is left untouched.
            if (myPlayer == null || myPlayer.CharacterObject == null)
            {
                return;
            }
            // The enum name is "CHAMPIONS_" plus the uppercased character name, cut at the first
            // '#', so "Aria#2" becomes "CHAMPIONS_ARIA". If parsing fails, TryParse writes
            // default(ItemName) into name, overwriting the earlier undefined.
            Enum.TryParse("CHAMPIONS_" + myPlayer.CharacterObject.Name.ToUpper().Split('#')[0], out name);
            // A missing profile or MOBA section gives rank 0, and negative Elo is clamped to 0.
            rank = myPlayer.Profile?.MobaSection?.EloScore ?? 0;
            if (rank < 0)
            {
                rank = 0;
            }
            // Display level and star come from the hero whose HeroID equals the full character
            // name. With no profile or no matching hero, both stay 0.
            if (myPlayer.Profile != null)
            foreach (HeroDef item in myPlayer.Profile.Heroes)
            {
                if (item.HeroID == myPlayer.CharacterObject.Name)
                {
                    matchLevel = item.DisplayLevel;
                    matchStar = item.DisplayStar;
                    break;
                }
            }
            // For a finished MOBA match, the champion's in-match level replaces the hero's display
            // level.
            if (MobaAction.Battle_End == e.MobaAction && T_GameMode.MOBA == e.GameMode)
            {
                matchLevel = matchChampionLevel;
                guid = e.MatchGUID;
            }
            // At match start, the handler marks loading as finished, notifies the social hub and
            // saves the match details. Team is 0 when the player's faction is named "Player" and 1
            // otherwise.
            if (MobaAction.Battle_Start == e.MobaAction)
            {
                LoadingEnd = profile.GetServerTime();
                SocialHubPlayers(HubAction.Access_Start);
                storage?.Set("MobaStart", JToken.FromObject(true));
                storage?.Set("ChampSelected", JToken.FromObject(name));
                storage?.Set("ChampLvl", JToken.FromObject(matchLevel));
                storage?.Set("ChampStar", JToken.FromObject(matchStar));
                storage?.Set("JoinEvent", JToken.FromObject(e.JoinEvent));
                storage?.Set("MatchGuid", JToken.FromObject(e.MatchGUID));
                storage?.Set("Team", JToken.FromObject((myPlayer.Faction.Name == "Player") ? 0 : 1));
                storage?.Set("Rank", JToken.FromObject(rank));
                storage?.Set("Time", profile.GetServerTime());
                storage?.Set("GameMode", JToken.FromObject(e.GameMode));
                storage?.Set("Difficulty", JToken.FromObject(e.Difficulty));
                storage?.Set("Preset", JToken.FromObject(e.CoopBossId));
                storage?.Save();
            }
            // At match end, guid and team come from the values saved at Battle_Start rather than
            // from the event. If storage is null, guid becomes null and team 0.
            if (MobaAction.Battle_End == e.MobaAction)
            {
                int joinEvent = storage?.Get("JoinEvent", 0) ?? 0;
                guid = storage?.Get("MatchGuid", "");
                team = storage?.Get("Team", 0) ?? 0;
                Convert.ToDateTime(storage?.Get("Time", DateTime.Today));
            }
            else
            {
                // For every other action, the values come straight from the event and the player's
                // faction.
                int joinEvent = e.JoinEvent;
                guid = e.MatchGUID;
                team = ((myPlayer.Faction.Name == "Player") ? 0 : 1);
            }
            // Both durations come from timestamps kept on the component. LoadingEnd is set at
            // Battle_Start above, so a start event measures loading up to that moment.
            TimeSpan duration = LobbyEnd - LobbyStart;
            TimeSpan loading = LoadingEnd - LoadingStart;
            MissionDificulty dificulty = MissionDificulty.EASY;
            // The difficulty is mapped only in co-op: "normal" becomes MEDIUM, "hard" becomes
            // HARD, and both "hell" and "nightmare" become NIGHTMARE. Any other text, and every
            // non-co-op mode, stays EASY.
            string difficulty = e.Difficulty.ToString().ToLower();
            if (T_GameMode.COOP == e.GameMode)
            {
                if (difficulty == "normal")
                {
                    dificulty = MissionDificulty.MEDIUM;
                }
                else if (difficulty == "hard")
                {
                    dificulty = MissionDificulty.HARD;
                }
                else if (difficulty == "hell")
                {
                    dificulty = MissionDificulty.NIGHTMARE;
                }
                else if (difficulty == "nightmare")
                {
                    dificulty = MissionDificulty.NIGHTMARE;
                }
                // Co-op matches always report zero loading time, whatever the timestamps say.
                loading = TimeSpan.Zero;
            }
            // Outside Battle_Start, any result other than WIN or LOSE becomes undefined, while a
            // start event passes its result through unchanged.
            Result res = e.Result;
            if (MobaAction.Battle_Start != e.MobaAction && Result.LOSE != res && Result.WIN != res)
            {
                res = Result.undefined;
            }
            // A Battle_Start with JoinEvent 1 is rewritten on the event args to Battle_Timeout.
            // The storage block above has already run by then, and the report and every later
            // check see the new action.
            if (e.JoinEvent == 1 && MobaAction.Battle_Start == e.MobaAction)
            {
                e.MobaAction = MobaAction.Battle_Timeout;
            }
            // coopPlayed becomes true only after a co-op Battle_End, and every other interaction
            // resets it to false.
            if (T_GameMode.COOP == e.GameMode && MobaAction.Battle_End == e.MobaAction)
            {
                coopPlayed = true;
            }
            else
            {
                coopPlayed = false;
            }
            // Loading and lobby times are whole seconds truncated toward zero, so 12.8 s becomes
            // 12. The tracker gets the adjusted res, while the event below carries the raw
            // e.Result.
            TrackMobaMatchInteraction(myPlayer.Deaths, myPlayer.Kills, matchLevel, name, matchStar, e.GameMode, (int)loading.TotalSeconds, (int)duration.TotalSeconds, guid, dificulty, e.MobaAction, TemplateLifetimeManagerComponent.MemoryPeak, e.CoopBossId, rank, res, e.TalentList, team, ((int)e.TimeSpent.Seconds));
            GameEvent evt = new GameEvent("gamemodeplayed");
            // Match-specific slots are filled from the values derived above, and the per-slot
            // champion fields keep the same placeholders as the matchmaking event.
            evt.AddParam("moba_Action", e.MobaAction.ToString());
            evt.AddParam("moba_champion", name.ToString());
            evt.AddParam("moba_champion_death", myPlayer.Deaths);
            evt.AddParam("moba_champion_kills", myPlayer.Kills);
            evt.AddParam("moba_champion_level", matchLevel);
            evt.AddParam("moba_champion_star", matchStar);
            evt.AddParam("moba_Loading", (int)loading.TotalSeconds);
            evt.AddParam("moba_match_guid", guid);
            evt.AddParam("moba_rank", rank);
            evt.AddParam("moba_team", team);
            evt.AddParam("moba_lobby", (int)duration.TotalSeconds);
            // talentList is added here but is not part of the matchmaking event's parameters.
            evt.AddParam("talentList", e.TalentList);
            evt.AddParam("result", e.Result.ToString());
            evt.AddParam("champion_01", "0");
            evt.AddParam("champion_02", "0");
            evt.AddParam("champion_03", "0");
            evt.AddParam("champion_04", "0");
            evt.AddParam("champion_05", "0");
            evt.AddParam("champion_lvl_01", 0);
            evt.AddParam("champion_lvl_02", 0);
            evt.AddParam("champion_lvl_03", 0);
            evt.AddParam("champion_lvl_04", 0);
            evt.AddParam("champion_lvl_05", 0);
            evt.AddParam("champion_star_01", 0);
            evt.AddParam("champion_star_02", 0);
            evt.AddParam("champion_star_03", 0);
            evt.AddParam("champion_star_04", 0);
            evt.AddParam("champion_star_05", 0);
            evt.AddParam("champion_br_01", 0);
            evt.AddParam("champion_br_02", 0);
            evt.AddParam("champion_br_03", 0);
            evt.AddParam("champion_br_04", 0);
            evt.AddParam("champion_br_05", 0);
            evt.AddParam("champion_death_01", 0);
            evt.AddParam("champion_death_02", 0);
            evt.AddParam("champion_death_03", 0);
            evt.AddParam("champion_death_04", 0);
            evt.AddParam("champion_death_05", 0);
            evt.AddParam("score_Async", 0);
            evt.AddParam("is_Revenge", false);
            evt.AddParam("itemName", "0");
            evt.AddParam("itemAmount", 0);
            evt.AddParam("itemType", "0");
            evt.AddParam("hCurrency", 0);
            evt.AddParam("goldCurrency", 0);
            evt.AddParam("pvpEnergy", 0);
            evt.AddParam("energy", 0);
            evt.AddParam("guildCurrency", 0);
            evt.AddParam("isAuto", false);
            evt.AddParam("isSwitch", false);
            evt.AddParam("champion_lend", "0");
            // game_Mode and mission_Type both carry the event's mode name, so a co-op match
            // reports "COOP".
            evt.AddParam("game_Mode", e.GameMode.ToString());
            evt.AddParam("mission_Type", e.GameMode.ToString());
            evt.AddParam("mission_Name", "0");
            evt.AddParam("mission_Source", "0");
            evt.AddParam("mission_Difficulty", dificulty.ToString());
            evt.AddParam("tactical_Mode", 0);
            // Time spent uses the Seconds component of TimeSpent, the same value the tracker call
            // received.
            evt.AddParam("time_Spent", ((int)e.TimeSpent.Seconds));
            evt.AddParam("timer_Display", 0);
            evt.AddParam("team_Opponent_id", "0");
            evt.AddParam("tle_Event_ID", "");
            evt.AddParam("destroyed_breakables", 0);
            evt.AddParam("enemies_killed", 0);
            evt.AddParam("gem_random_loot", 0);
            evt.AddParam("gold_from_goblin", 0);
            evt.AddParam("gold_goblin_killed", 0);
            evt.AddParam("gold_random_loot", 0);
            evt.AddParam("is_slow_motion", false);
            evt.AddParam("nb_potions_used", 0);
            evt.AddParam("open_chest", 0);
            evt.AddParam("peak_memory", TemplateLifetimeManagerComponent.MemoryPeak);
            evt.AddParam("potion_random_loot", 0);
            evt.AddParam("target_focus", targetFocus);
            evt.AddParam("userLevel", profile.GetPlayerLevel());
            evt.AddParam("userScore", 0);
            evt.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
            DDNA instance = Singleton<DDNA>.Instance;
            // With no DDNA instance the call is skipped, but the tracker has already been updated.
            instance?.RecordEvent(evt);
            // After Battle_End, the handler removes and saves the keys listed here, so the next
            // match starts without leftover values. The timed-out start rewritten above never
            // reaches this block.
            if (MobaAction.Battle_End == e.MobaAction)
            {
                storage?.Remove("MobaStart");
                storage?.Remove("ChampSelected");
                storage?.Remove("ChampLvl");
                storage?.Remove("ChampStar");
                storage?.Remove("JoinEvent");
                storage?.Remove("MatchGuid");
                storage?.Remove("Team");
                storage?.Remove("Rank");
                storage?.Remove("Time");
                storage?.Remove("GameMode");
                storage?.Remove("Difficulty");
                storage?.Save();
            }
        }
	}
}
