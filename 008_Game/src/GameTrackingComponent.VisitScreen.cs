/*
 * Turns UI screen-visit notifications into saved tracking state and counters, and builds the
 * record stored when a mission starts. OnVisitScreen reaches the tracking bridge through the
 * stage's root manager and compares the reported menu with CurrentMenu. It then raises per-button
 * counters in storage, sets CurrentScreen and shared flags such as exitShop, multiType and the
 * redirection flags, and saves the screen under "LastMenu". The GetMissionInfo overloads turn a
 * level's difficulty-group string into MissionName and MissionType values. StartMissionEvent is
 * routed by the server to the owning client, which saves the team, mission, source and difficulty
 * under MATCH_STARTED.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UserInterface.Bridges.Tracking;
using UserInterface.Bridges.DataObjects;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges;
using UserInterface.Managers;
using Game.Tracking;
using Newtonsoft.Json.Converters;
using UserInterface.Config;
using UserInterface.Shared.DataObjects;
using Ixtarex.Util;
using RemoteAttribute = Ixtarex.Engine.RemoteAttribute;

namespace Game
{
    public partial class GameTrackingComponent : TrackingComponent
    {
        #region Hooks

            /// <summary>
            /// Called for every screen-visit notification, including repeats of the same menu. Some
            /// steps run on every call; the block under the menu-change check runs only when the
            /// menu differs from CurrentMenu.
            /// </summary>
            public void OnVisitScreen(object sender, UITrackingEventArgs args)
            {
                try
                {
                // The root manager is looked up by name on the SWF stage. If the level components,
                // the SWF component or the stage is missing, the `?.` chain yields null and the
                // handler returns.
                var root = World.LevelComponents?.GetComponent<SWFComponent>()?.Stage?.GetChildByName(UserInterface.Config.Global.RootName) as RootManager;
                if (root == null)
                    return;
                // This reset happens as soon as the root is found, even when the bridge lookup
                // below fails and the handler returns.
                isPiedestalClicked = false;
                var bridge = root.GetBridge<TrackingBridge>();
                if (bridge == null)
                    return;
                var menu = bridge.CurrentMenu;
                // A CurrentTab of -1 means no tab has been set here, so the bridge's tab is used.
                // The resulting tab drives the champion-inventory branch below.
                var tab = CurrentTab == -1 ? bridge.CurrentTab : CurrentTab;
                // removeSavedMission is a one-shot flag. The three saved-mission keys are removed
                // and storage is saved. The flag is then cleared so later visits leave local
                // storage alone.
                if (removeSavedMission)
                {
                    World.LocalStorage?.Remove("LastMissionName");
                    World.LocalStorage?.Remove("LastMissionType");
                    World.LocalStorage?.Remove("LastTLEEvent");
                    World.LocalStorage?.Save();
                    removeSavedMission = false;
                }
                // CurrentMenu still holds the previous menu at this point, because it is only
                // updated inside the change block. So OnSettingChange runs when the player leaves
                // menu_setting for any menu other than the account-conflict screen.
                if (menu != CurrentMenu && CurrentMenu == "menu_setting" && (menu != "menu_accountConflict"))
                    OnSettingChange();
                // Both redirection flags are cleared only when both are set and the menu changes.
                // Example: a WS redirection that lands on the shop sets isRediectionFromWSShop in
                // the menu_shop case. The next move to another menu clears both flags.
                if (menu != CurrentMenu && isRediectionFromWS && isRediectionFromWSShop)
                {
                    isRediectionFromWS = false;
                    isRediectionFromWSShop = false;
                }
                // This check runs outside the change block, so repeated notifications for the
                // social hub call SocialHubPlayers each time. Setting exitShop makes the next shop
                // visit record an OPEN_SHOP loading time.
                if (menu == "menu_socialHub")
                {
                    exitShop = true;
                    SocialHubPlayers(HubAction.OpenHub);
                }

                if (menu == "menu_coopMain")
                {
                    exitShop = true;
                    multiType = "coop";
                }

                // The hints counter is raised on every call for menu_hints, even without a menu
                // change, unlike the counters inside the change block.
                if (menu == "menu_hints")
                {
                    // With storage null, the count reads as 0 and the Set and Save calls are
                    // skipped, so nothing is kept. The same pattern is used for every counter in
                    // this method.
                    var hintsView = storage?.Get<int>("HintsView") ?? 0;
                    hintsView++;
                    storage?.Set("HintsView", hintsView);
                    storage?.Save();
                }
                // CurrentMenu is updated first inside this block, so the checks at the top of the
                // next call compare against this menu.
                if (menu != CurrentMenu)
                {
                    CurrentMenu = menu;
                    // A null ButtonId marks a visit that did not come from a button press. The
                    // button counters here and in the switch only count visits that carry a button
                    // id.
                    if (args.ButtonId != null)
                    {
                        switch (args.ButtonId)
                        {
                            // Three different buttons share the one "newsRedirect" counter.
                            case "journal_event_go":
                            case "btn_announcement":
                            case "dungeon_news_btn":
                                var newsRedirect = storage?.Get<int>("newsRedirect") ?? 0;
                                newsRedirect++;
                                storage?.Set("newsRedirect", newsRedirect);
                                storage?.Save();
                                break;
                        }
                    }
                    switch (menu)
                    {
                        case "menu_collectionBook":
                            var collectionBook = storage?.Get<int>("collectionBook") ?? 0;
                            collectionBook++;
                            storage?.Set("collectionBook", collectionBook);
                            storage?.Save();
                            break;

                        case "menu_gacha":
                            if (args.ButtonId != null)
                            {
                                var invocationBtn = storage?.Get<int>("invocationBtn") ?? 0;
                                invocationBtn++;
                                storage?.Set("invocationBtn", invocationBtn);
                                storage?.Save();
                            }
                            break;

                        case "menu_championInventory":
                            // The screen is recomputed when the current screen is not a champions
                            // screen, or when a tab is known. Tab 2 selects the chips screen.
                            // Example: CurrentScreen CHAMPIONS_INVENTORY with tab -1 skips this
                            // block. Tab 0 sets CHAMPIONS_INVENTORY again and calls
                            // TrackVisitScreen.
                            if (!CurrentScreen.ToString().Contains("CHAMPIONS") || tab != -1)
                            {

                                CurrentScreen = tab == 2
                                    ? Game.Tracking.Screen.CHAMPIONS_INVENTORY_CHIPS
                                    : Game.Tracking.Screen.CHAMPIONS_INVENTORY;
                                TrackVisitScreen();
                            }
                            
                            break;

                        case "menu_ElixirLab":
                            CurrentScreen = Game.Tracking.Screen.ELIXIR_LAB;
                            break;

                        case "menu_shop":
                            // Records that the shop was reached after a WS redirection. The change
                            // check near the top clears both flags on the next menu change.
                            if (isRediectionFromWS)
                            {
                                isRediectionFromWSShop = true;
                            }

                            // exitShop is set by the social hub, coop, arena and guild-creation
                            // visits. One OPEN_SHOP loading time is recorded per such visit, and
                            // the flag is then cleared.
                            if (exitShop) 
                            {
                                TrackLoadingTimes(ActionName.OPEN_SHOP, 1);
                                exitShop = false;
                            }
                            break;

                        case "menu_starterPacks":
                            CurrentScreen = Game.Tracking.Screen.STARTER_PACK;
                            TrackVisitScreen();
                            break;


                        case "menu_SoloModes":
                        case "menu_adventure":
                            // Both solo-mode menus share the adventureBtn counter and map to
                            // QUEST_SELECTION.
                            if (args.ButtonId != null)
                            {
                                var adventureBtn = storage?.Get<int>("adventureBtn") ?? 0;
                                adventureBtn++;
                                storage?.Set("adventureBtn", adventureBtn);
                                storage?.Save();
                            }
                            CurrentScreen = Game.Tracking.Screen.QUEST_SELECTION;
                            break;

                        case "menu_chat":
                            // The chat hook subscribes to the chat components before the
                            // once-per-day global chat interaction is tracked.
                            ChatInteractionHook();
                            TrackChatInteractionOncePerDay(ChatInteraction.GLOBAL_CHAT);
                            break;
                        case "menu_arena":
                            exitShop = true;
                            CurrentScreen = Game.Tracking.Screen.ARENA;
                            break;
                        case "menu_mobaModeSelection":
                            // multiType is set whether or not a button opened the menu.
                            // invitedFriend is reset on every entry to the mode selection.
                            multiType = "moba";
                            if (args.ButtonId != null)
                            {
                                var mobaBtn = storage?.Get<int>("mobaBtn") ?? 0;
                                mobaBtn++;
                                storage?.Set("mobaBtn", mobaBtn);
                                storage?.Save();
                            }
                            invitedFriend = false;
                            break;
                        case "menu_mobaLobby":
                            CurrentScreen = Game.Tracking.Screen.LOBBY;
                            break;
                        case "menu_mobaMatchmaking":
                            CurrentScreen = Game.Tracking.Screen.MOBA_MATCHMAKING;
                            break;
                        case "menu_mobaChampionSelection":
                            CurrentScreen = Game.Tracking.Screen.HERO_SELECTION;
                            break;
                        case "menu_stat_report":
                            CurrentScreen = Game.Tracking.Screen.STAT_REPORT;
                            TrackVisitScreen();
                            break;
                        case "menu_journal_today":
                            CurrentScreen = Game.Tracking.Screen.JOURNAL_TODAY;
                            TrackVisitScreen();
                            break;
                        case "menu_journalGuide":
                            CurrentScreen = Game.Tracking.Screen.GUIDE;
                            TrackVisitScreen();
                            break;
                        case "menu_leaderboard":
                            if (args.ButtonId != null)
                            {
                                var rankingBtnClick = storage?.Get<int>("rankingBtnClick") ?? 0;
                                rankingBtnClick++;
                                storage?.Set("rankingBtnClick", rankingBtnClick);
                                storage?.Save();
                            }
                            break;
                        case "menu_createGuild":
                            exitShop = true;
                            CurrentScreen = Game.Tracking.Screen.GUILD_CREATION;
                            TrackVisitScreen();
                            break;
                        case "menu_guildJoin":
                            CurrentScreen = Game.Tracking.Screen.GUILD_LIST;
                            TrackVisitScreen();
                            break;
                        case "menu_guildInfo":
                            
                            break;
                        case "menu_guildwarGuardians":
                            CurrentScreen = Game.Tracking.Screen.GUILD_WAR;
                            break;
                        case "menu_":
                            CurrentScreen = Tracking.Screen.STARTER_PACK_CHAMPION;
                            CurrentScreen = Tracking.Screen.HEROES;
                            CurrentScreen = Tracking.Screen.CHAMPION_DETAILS;
                            CurrentScreen = Tracking.Screen.CHAMPION_COLLECTION;
                            break;
                    }

                    // Handled after the switch but still only on a menu change. It raises
                    // friendBtn for button visits and records a friends-list loading time.
                    if (menu == "menu_social")
                    {
                        if (args.ButtonId != null)
                        {
                            var friendBtn = storage?.Get<int>("friendBtn") ?? 0;
                            friendBtn++;
                            storage?.Set("friendBtn", friendBtn);
                            storage?.Save();
                        }

                        // Looks up the local player's social component by the profile's fed id. A
                        // missing component is recorded as closing the friends list.
                        var player = World.Social.GetUserComponent<GameSocialComponent>(profile.FedId);
                        if (player != null)
                        {
                            // Counts friend connections, minus one. Example: with no friends,
                            // count is -1 and only CLOSE_FRIENDS_LIST is recorded. With three
                            // friends, count is 2, and OPEN_FRIENDS_LIST plus a friend-list change
                            // of 2 are recorded.
                            var count = player.SocialData.Where(x => x.Type == SocialConnectionType.Friend).ToList().Count() - 1;
                            if (count < 0)
                            {
                                TrackLoadingTimes(ActionName.CLOSE_FRIENDS_LIST, 1);
                            }
                            else
                            {
                                TrackLoadingTimes(ActionName.OPEN_FRIENDS_LIST, 1);
                                TrackFriendListChange("", BaseCredentialType.FEDID, count);
                            }
                        }
                        else
                        {
                            TrackLoadingTimes(ActionName.CLOSE_FRIENDS_LIST, 1);
                        }
                        
                    }
                    // Runs on every menu change. Menus whose case does not set CurrentScreen save
                    // the screen left over from an earlier visit.
                    storage?.Set("LastMenu", JToken.FromObject(CurrentScreen));
                    storage?.Save();
                    //Save screen on LocalStorage
                }
                
                }
                catch (Exception e)
                {
                }
                
            }

            /// <summary>
            /// Fetches each of the five chat components lazily and subscribes OnChatMessage to its
            /// ChatMessageSentEvent. The null check on the field means each component is subscribed
            /// once. A component that is not available yet leaves its field null, and it is retried
            /// on the next chat visit.
            /// </summary>
            private void ChatInteractionHook()
            {
                //Global chat interaction
                if (globalChatComponent == null)
                {
                    globalChatComponent = World.GetGlobalComponent<GameGlobalChatComponent>();
                    if (globalChatComponent != null)
                        globalChatComponent.ChatMessageSentEvent += OnChatMessage;
                }

                //Recruitment chat interaction
                if (recruitmentChatComponent == null)
                {
                    recruitmentChatComponent = World.GetGlobalComponent<GameRecruitmentChatComponent>();
                    if (recruitmentChatComponent != null)
                        recruitmentChatComponent.ChatMessageSentEvent += OnChatMessage;
                }

                //Clan chat interaction
                if (clanChatComponent == null)
                {
                    clanChatComponent = World.GetGlobalComponent<GameClanChatComponent>();
                    if (clanChatComponent != null)
                        clanChatComponent.ChatMessageSentEvent += OnChatMessage;
                }

                //GuildWar chat interaction
                if (guildwarChatComponent == null)
                {
                    guildwarChatComponent = World.GetGlobalComponent<GameGuildwarChatComponent>();
                    if (guildwarChatComponent != null)
                        guildwarChatComponent.ChatMessageSentEvent += OnChatMessage;
                }

                //Coop chat interaction
                if (coopChatComponent == null)
                {
                    coopChatComponent = World.GetGlobalComponent<GameCoopChatComponent>();
                    if (coopChatComponent != null)
                        coopChatComponent.ChatMessageSentEvent += OnChatMessage;
                }
                
                
            }
        #endregion

      

        #region SCREEN VISIT

        public void TrackVisitScreen()
        {
            return;
        }

        #endregion

        #region MISION_EVENT

        /// <summary>
        /// Outputs start as undefined and stay that way for a null lvlData or an unknown level
        /// type. Any exception, such as a null DifficultyGroup, ends the method with whatever
        /// values are already set. On a failed Enum.TryParse, mName gets the enum's zero value.
        /// </summary>
        private void GetMissionInfo(LevelData lvlData, out MissionName mName, out MissionType mType)
        {
            mName = MissionName.undefined;
            mType = MissionType.undefined;
            try
            {
                if (lvlData != null)
                {
                    
                    string tmpMname = lvlData.DifficultyGroup;
                    // The capitalised "_Difficulty" is removed for every level type. Lower-case
                    // suffixes are handled per type below.
                    tmpMname = tmpMname.Replace("_Difficulty", "");
                    if (tmpMname.Contains("_chn"))
                        tmpMname = tmpMname.Replace("_chn", "");
                    if (lvlData.LevelType == LevelType.Dungeon)
                    {
                        // Longer suffixes must be removed before "_difficulty1". Otherwise
                        // "_difficulty12" would lose only "_difficulty1" and leave a stray "2".
                        // The bare "_difficulty" is removed last.
                        tmpMname = tmpMname.Replace("_difficulty15", "");
                        tmpMname = tmpMname.Replace("_difficulty14", "");
                        tmpMname = tmpMname.Replace("_difficulty13", "");
                        tmpMname = tmpMname.Replace("_difficulty12", "");
                        tmpMname = tmpMname.Replace("_difficulty11", "");
                        tmpMname = tmpMname.Replace("_difficulty10", "");
                        tmpMname = tmpMname.Replace("_difficulty1", "");
                        tmpMname = tmpMname.Replace("_difficulty2", "");
                        tmpMname = tmpMname.Replace("_difficulty3", "");
                        tmpMname = tmpMname.Replace("_difficulty4", "");
                        tmpMname = tmpMname.Replace("_difficulty5", "");
                        tmpMname = tmpMname.Replace("_difficulty6", "");
                        tmpMname = tmpMname.Replace("_difficulty7", "");
                        tmpMname = tmpMname.Replace("_difficulty8", "");
                        tmpMname = tmpMname.Replace("_difficulty9", "");
                        tmpMname = tmpMname.Replace("_difficulty", "");

                        // The mission value is appended after "_B". Example: group
                        // "Crypt_difficulty3" with mission 2 gives "PVE_DUNGEONS_CRYPT_B2".
                        var tmpMission = "_B" + lvlData.Mission;
                        
                        mType = MissionType.DUNGEONS;
                        Enum.TryParse("PVE_DUNGEONS_" + tmpMname.ToUpper() + tmpMission, out mName);
                    }
                    else if (lvlData.LevelType == LevelType.Mission)
                    {
                        // A scenario group containing "s00" is parsed as the "s01" name.
                        tmpMname = tmpMname.Replace("s00", "s01");
                        mType = MissionType.SCENARIOS;
                        Enum.TryParse("PVE_SCENARIOS_" + tmpMname.ToUpper(), out mName);
                    }
                    else if (lvlData.LevelType == LevelType.Rivals)
                    {
                        // Rivals keep their difficulty number with "difficulty" shortened to "b".
                        // Example: "rival_difficulty2" gives "PVE_RIVALS_RIVAL_B2".
                        tmpMname = tmpMname.Replace("difficulty", "b");
                        mType = MissionType.RIVALS;
                        Enum.TryParse("PVE_RIVALS_" + tmpMname.ToUpper(), out mName);
                    }
                    else if (lvlData.LevelType == LevelType.Tower)
                    {
                        // Towers strip only the suffixes 1 to 5 before parsing.
                        tmpMname = tmpMname.Replace("_difficulty1", "");
                        tmpMname = tmpMname.Replace("_difficulty2", "");
                        tmpMname = tmpMname.Replace("_difficulty3", "");
                        tmpMname = tmpMname.Replace("_difficulty4", "");
                        tmpMname = tmpMname.Replace("_difficulty5", "");
                        mType = MissionType.TOWER;
                        Enum.TryParse("PVE_TOWER_" + tmpMname.ToUpper(), out mName);
                    }
                    else if (lvlData.LevelType == LevelType.ChampionEvent)
                    {
                        // Champion events take the name from DungeonName instead of the difficulty
                        // group, with underscores removed. "EventArchergirl" is parsed as the Dark
                        // variant name.
                        var chLevelEvent = lvlData as ChampionEventData;
                        tmpMname = chLevelEvent.DungeonName;
                        tmpMname = tmpMname.Replace("_", "");
                        if (tmpMname == "EventArchergirl")
                            tmpMname = "EventArchergirlDark";
                        mType = MissionType.CHAMPION_EVENT;
                        Enum.TryParse("PVE_CHAMPION_EVENTS_" + tmpMname.ToUpper(), out mName);
                    }
                    else if (lvlData.LevelType == LevelType.LAW_ENFORCEMENT)
                    {
                        // Law-enforcement levels get a type only, so mName stays undefined.
                        mType = MissionType.PVE_LAW_ENFORCEMENT;
                    }
                }


            }
            catch (Exception)
            {
            }

        }
        
        /// <summary>
        /// Same mapping as the LevelData overload, but it takes the fields directly and has no
        /// try/catch. A null DifficultyGroup throws to the caller. For champion events it parses
        /// the difficulty group itself rather than a dungeon name.
        /// </summary>
        private void GetMissionInfo(string DifficultyGroup, LevelType LvlType, string Mission, out MissionName mName, out MissionType mType)
        {

            mName = MissionName.undefined;
            mType = MissionType.undefined;
            string tmpMname = DifficultyGroup;
            tmpMname = tmpMname.Replace("_Difficulty", "");
            if (tmpMname.Contains("_chn"))
                tmpMname = tmpMname.Replace("_chn", "");
            if (LvlType == LevelType.Dungeon)
            {
                tmpMname = tmpMname.Replace("_difficulty15", "");
                tmpMname = tmpMname.Replace("_difficulty14", "");
                tmpMname = tmpMname.Replace("_difficulty13", "");
                tmpMname = tmpMname.Replace("_difficulty12", "");
                tmpMname = tmpMname.Replace("_difficulty11", "");
                tmpMname = tmpMname.Replace("_difficulty10", "");
                tmpMname = tmpMname.Replace("_difficulty1", "");
                tmpMname = tmpMname.Replace("_difficulty2", "");
                tmpMname = tmpMname.Replace("_difficulty3", "");
                tmpMname = tmpMname.Replace("_difficulty4", "");
                tmpMname = tmpMname.Replace("_difficulty5", "");
                tmpMname = tmpMname.Replace("_difficulty6", "");
                tmpMname = tmpMname.Replace("_difficulty7", "");
                tmpMname = tmpMname.Replace("_difficulty8", "");
                tmpMname = tmpMname.Replace("_difficulty9", "");
                tmpMname = tmpMname.Replace("_difficulty", "");

                var tmpMission = "_B" + Mission;
                
                mType = MissionType.DUNGEONS;
                Enum.TryParse("PVE_DUNGEONS_" + tmpMname.ToUpper() + tmpMission, out mName);
            }
            else if (LvlType == LevelType.Mission)
            {
                tmpMname = tmpMname.Replace("s00", "s01");
                mType = MissionType.SCENARIOS;
                Enum.TryParse("PVE_SCENARIOS_" + tmpMname.ToUpper(), out mName);
            }
            else if (LvlType == LevelType.Rivals)
            {
                tmpMname = tmpMname.Replace("difficulty", "b");
                mType = MissionType.RIVALS;
                Enum.TryParse("PVE_RIVALS_" + tmpMname.ToUpper(), out mName);
            }
            else if (LvlType == LevelType.Tower)
            {
                tmpMname = tmpMname.Replace("_difficulty1", "");
                tmpMname = tmpMname.Replace("_difficulty2", "");
                tmpMname = tmpMname.Replace("_difficulty3", "");
                tmpMname = tmpMname.Replace("_difficulty4", "");
                tmpMname = tmpMname.Replace("_difficulty5", "");
                mType = MissionType.TOWER;
                Enum.TryParse("PVE_TOWER_" + tmpMname.ToUpper(), out mName);
            }
            else if (LvlType == LevelType.ChampionEvent)
            {
                mType = MissionType.CHAMPION_EVENT;
                Enum.TryParse("PVE_CHAMPION_EVENTS_" + tmpMname.ToUpper(), out mName);
            }
            else if (LvlType == LevelType.LAW_ENFORCEMENT)
            {
                mType = MissionType.PVE_LAW_ENFORCEMENT;
            }
        }
        /// <summary>
        /// Server-side hook that starts the remote StartMissionEvent for the client whose fed id
        /// owns the profile.
        /// </summary>
        private void OnStartMission_Server(PlayerProfileComponent profile, MissionState state)
        {
            StartMissionEvent(state, (string)profile.FedId);
        }
        
        /// <summary>
        /// Remote entry point. When call.ShouldInvoke is true, the call goes to the connection
        /// whose FedId matches and returns without running the body. If no connection matches,
        /// nothing is sent. Otherwise the body below builds and saves the match-start record.
        /// </summary>
        [Remote(Ixtarex.Engine.RemoteAttribute.Permission.Server, Ixtarex.Engine.RemoteAttribute.Permission.Client, true, false)]
           private void StartMissionEvent(MissionState state, string fedId=""){
               var call = this.RemoteCall();
               if (call.ShouldInvoke)
               {
                   var ch = World.Server?.Connections.FirstOrDefault(x => x.FedId == fedId)?.GetChannel();
                   if (ch != null)
                       call.InvokeFor(ch, state, null);
                   return;
               }
               if(profile == null)
                   return;
               // Law-enforcement and dungeon-challenge starts save no match-start record.
               if (state.LevelType == LevelType.LAW_ENFORCEMENT || state.LevelType == LevelType.DUNGEON_CHALLENGE)
                   return;
               var e = World.GetGlobalComponent<MissionComponent>();
               // Five team slots. The MATCH_STARTED dictionary reads indices 0 to 4 of each array,
               // so the arrays must keep at least this length.
               const int nb = 5;
               var chLvl = new int[nb];
               var chStar = new int[nb];
               var chBr = new int[nb];
               var rteam = new HeroDef[nb];
               var chName = new ItemName[nb];

               var chLend = ItemName.undefined;
               for (var i = 0; i < nb; i++)
               {
                   chBr[i] = 0;
                   chLvl[i] = 0;
                   chStar[i] = 0;
                   chName[i] = ItemName.undefined;
                   rteam[i] = null;
               }

               HeroDef tmp_hero_lend = null;

               // Per-match counters are reset at each start so that later in-match events count
               // from zero.
               nbEnnemyKilled = 0;
               nbBreakables = 0;
               targetFocus = 0;
               isSlowMotion = 0;
               isSwitching = 0;
               nbTacticalMode = 0;
               isAutoMode = 0;

               // Team entries past the fifth are ignored. An id found in the profile fills its
               // slot. An id of -2 stands for the lent hero. Any other unknown id leaves the slot
               // at its defaults.
               for (var i = 0; i < state.CurrentTeam.Count; i++)
               {

                   if (i >= nb)
                   {
                       break;
                   }

                   var hero = profile.GetHero(state.CurrentTeam[i]);
                   if (hero != null)
                   {
                       var chn = ItemName.undefined;
                       // The champion item name is built as "CHAMPIONS_" plus the upper-cased hero
                       // id. A failed parse leaves the enum's zero value.
                       Enum.TryParse("CHAMPIONS_" + hero.HeroID.ToUpper(), out chn);
                       chName[i] = chn;
                       chLvl[i] = hero.DisplayLevel;
                       chStar[i] = hero.DisplayStar;
                       chBr[i] = profile.GetChampionBattleRating(hero);
                       rteam[i] = hero;
                   }
                   else if (state.CurrentTeam[i] == -2)
                   {
                       tmp_hero_lend = profile.SelectedHeroLending;
                       if (tmp_hero_lend != null)
                       {
                           // The lent hero goes into its team slot and is also kept in chLend for
                           // "ch_lend". It is not placed in rteam; it reaches TeamEquiped as its
                           // own argument.
                           Enum.TryParse("CHAMPIONS_" + tmp_hero_lend.HeroID.ToUpper(), out chLend);
                           chName[i] = chLend;
                           chLvl[i] = tmp_hero_lend.DisplayLevel;
                           chStar[i] = tmp_hero_lend.DisplayStar;
                           chBr[i] = profile.GetChampionBattleRating(tmp_hero_lend);
                       }
                   }
               }

               var lvlData = e.GetLevelData(state.LevelType, state.Scenario, state.Mission);
               var mName = MissionName.undefined;
               var mType = MissionType.undefined;
               GetMissionInfo(lvlData, out mName, out mType);

               // Next maps to CONTINUE, Replay to AGAIN and TRY_BATTLE_OVER to RESTART; anything
               // else is CONTINUE. isRestart is set only for the two retry cases and is not
               // cleared in this method.
               var missSource = MissionSource.CONTINUE;
               if (state.Redirection == MissionRedirection.Next)
               {
                   // Continue
                   missSource = MissionSource.CONTINUE;
               }
               else if (state.Redirection == MissionRedirection.Replay)
               {
                   // Try again
                   missSource = MissionSource.AGAIN;
                   isRestart = true;
               }
               else if (state.Redirection == MissionRedirection.TRY_BATTLE_OVER)
               {
                   // Restart battle
                   missSource = MissionSource.RESTART;
                   isRestart = true;
               }
               else
               {
                   missSource = MissionSource.CONTINUE;
               }

               // Normal maps to STANDARD, Hard to EXPERT and Hell to MASTER. Any other difficulty
               // keeps STANDARD.
               var diff = MissionDificulty.STANDARD;
               if (state.Difficulty == Difficulty.Normal)
               {
                   diff = MissionDificulty.STANDARD;
               }
               else if (state.Difficulty == Difficulty.Hard)
               {
                   diff = MissionDificulty.EXPERT;
               }
               else if (state.Difficulty == Difficulty.Hell)
               {
                   diff = MissionDificulty.MASTER;
               }
               // isAutoMode was reset to 0 above and becomes 1 only if auto mode is active at the
               // start.
               if (isAutoModeActivated)
                   isAutoMode = 1;
               // Every value is stored as a string and replaces any earlier MATCH_STARTED entry.
               // startTime is the server time in ticks, and empty slots appear as "undefined"
               // names with 0 stats.
               storage?.Set(MATCH_STARTED, JToken.FromObject(new Dictionary<string, string>
                                                          {
                                                              {"ch1", chName[0].ToString()},
                                                              {"ch2", chName[1].ToString()},
                                                              {"ch3", chName[2].ToString()},
                                                              {"ch4", chName[3].ToString()},
                                                              {"ch5", chName[4].ToString()},
                                                              {"ch1_lvl", chLvl[0].ToString()},
                                                              {"ch2_lvl", chLvl[1].ToString()},
                                                              {"ch3_lvl", chLvl[2].ToString()},
                                                              {"ch4_lvl", chLvl[3].ToString()},
                                                              {"ch5_lvl", chLvl[4].ToString()},
                                                              {"ch1_star", chStar[0].ToString()},
                                                              {"ch2_star", chStar[1].ToString()},
                                                              {"ch3_star", chStar[2].ToString()},
                                                              {"ch4_star", chStar[3].ToString()},
                                                              {"ch5_star", chStar[4].ToString()},
                                                              {"ch1_br", chBr[0].ToString()},
                                                              {"ch2_br", chBr[1].ToString()},
                                                              {"ch3_br", chBr[2].ToString()},
                                                              {"ch4_br", chBr[3].ToString()},
                                                              {"ch5_br", chBr[4].ToString()},
                                                              {"ch_lend", chLend.ToString()},
                                                              {"isAuto", isAutoMode.ToString()},
                                                              {"mission", mName.ToString()},
                                                              {"missionType", mType.ToString()},
                                                              {"missionSource", missSource.ToString()},
                                                              {"missionDiff", diff.ToString()},
                                                              {"startTime", profile.GetServerTime().Ticks.ToString()},
                                                              {"semID", state.SEMId}
                                                          }));
               storage?.Save();
            
               // rteam holds only the player's own heroes. Empty and lent slots stay null, and the
               // lent hero is passed on its own.
               TeamEquiped(rteam, tmp_hero_lend, T_GameMode.PVE, mType, mName);
           }
        /// <summary>
        /// Ends without tracking when rewards is null. Otherwise it forwards the state, rewards,
        /// status and fed id to EndMissionEvent, and the speed-stone flag is not passed on.
        /// </summary>
        private void OnEndtMission_Server(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone)
        {
            if (rewards == null)
                return;
            EndMissionEvent(state, rewards,status, (string)profile.FedId);
        }
        #endregion
    }
}
