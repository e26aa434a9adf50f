/*
 * Turns game, UI and progression events into analytics records for the tracking component.
 * trackAsyncPlayedCrash reads an async arena match record left in storage, reports it as a crash
 * and sends a DeltaDNA "gamemodeplayed" event, then deletes the record. TeamEquiped packs up to
 * five heroes plus an optional lending hero into fixed five-slot arrays for TrackTeamEquipped.
 * OnProgressionEvent forwards a level-up to the matching player's connection before it is tracked.
 * OnVisitTab maps the current menu and tab to a Tracking.Screen and persists it as "LastMenu", and
 * OnClickHintsLoot keeps a stored click counter.
 */
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Caching;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Progression;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.SplashScreen;
using UserInterface.Bridges.Tracking;
using UserInterface.Managers;

namespace Game
{
	public partial class GameTrackingComponent : TrackingComponent
	{
        #region Events Tracking

        /// <summary>
        /// Reports an arena match whose MATCH_STARTED_ARENA record is still in storage. Every
        /// exception is swallowed, and the finally block drops the record either way, so a stored
        /// match gets one reporting attempt.
        /// </summary>
        private void trackAsyncPlayedCrash()
        {
            int action = 0;
            int playerScore = 0;
            string targetId = "";
            try
            {
                // With no storage or no saved record, nothing is reported, but the finally block
                // still runs.
                var arenaData = this.storage?.Get<Dictionary<string, string>>(MATCH_STARTED_ARENA, null);
                if (arenaData != null)
                {
                    // int.TryParse writes 0 when parsing fails, so a stored "abc" gives the same
                    // result as a missing key.
                    int.TryParse(arenaData.GetValueOrDefault("action", "0"), out action);
                    int.TryParse(arenaData.GetValueOrDefault("score", "0"), out playerScore);
                    targetId = arenaData.GetValueOrDefault("opponentId", "");
                    // Convert.ToBoolean accepts "true" or "false" in any case. Any other text
                    // throws FormatException before anything is tracked.
                    var isRevenge = Convert.ToBoolean(arenaData.GetValueOrDefault("isRevenge", "false")) ? Tracking.YesNo.YES : Tracking.YesNo.NO;
                    TrackAsyncPlayed(isAutoMode, isRevenge, isSlowMotion, isSwitching, TemplateLifetimeManagerComponent.MemoryPeak, Tracking.Result.CRASH, playerScore, targetFocus, targetId);

                    GameEvent evt = new GameEvent("gamemodeplayed");
                    // The indexer throws KeyNotFoundException if a champion key is missing.
                    // TrackAsyncPlayed above has already run by then, so only this event is lost.
                    evt.AddParam("champion_01", arenaData["ch1"].ToUpper());
                    evt.AddParam("champion_02", arenaData["ch2"].ToUpper());
                    evt.AddParam("champion_03", arenaData["ch3"].ToUpper());
                    evt.AddParam("champion_04", arenaData["ch4"].ToUpper());
                    // The record holds four champions, so the fifth slot is filled with fixed "0"
                    // or 0 values.
                    evt.AddParam("champion_05", "0");
                    evt.AddParam("champion_lvl_01", Convert.ToInt64(arenaData["ch1_lvl"]));
                    evt.AddParam("champion_lvl_02", Convert.ToInt64(arenaData["ch2_lvl"]));
                    evt.AddParam("champion_lvl_03", Convert.ToInt64(arenaData["ch3_lvl"]));
                    evt.AddParam("champion_lvl_04", Convert.ToInt64(arenaData["ch4_lvl"]));
                    evt.AddParam("champion_lvl_05", 0);
                    evt.AddParam("champion_star_01", Convert.ToInt64(arenaData["ch1_star"]));
                    evt.AddParam("champion_star_02", Convert.ToInt64(arenaData["ch2_star"]));
                    evt.AddParam("champion_star_03", Convert.ToInt64(arenaData["ch3_star"]));
                    evt.AddParam("champion_star_04", Convert.ToInt64(arenaData["ch4_star"]));
                    evt.AddParam("champion_star_05", 0);
                    evt.AddParam("champion_br_01", Convert.ToInt64(arenaData["ch1_br"]));
                    evt.AddParam("champion_br_02", Convert.ToInt64(arenaData["ch2_br"]));
                    evt.AddParam("champion_br_03", Convert.ToInt64(arenaData["ch3_br"]));
                    evt.AddParam("champion_br_04", Convert.ToInt64(arenaData["ch4_br"]));
                    evt.AddParam("champion_br_05", 0);
                    evt.AddParam("champion_death_01", 0);
                    evt.AddParam("champion_death_02", 0);
                    evt.AddParam("champion_death_03", 0);
                    evt.AddParam("champion_death_04", 0);
                    evt.AddParam("champion_death_05", 0);
                    evt.AddParam("score_Async", playerScore);
                    evt.AddParam("is_Revenge", isRevenge == Tracking.YesNo.NO ? false : true);
                    evt.AddParam("itemName", "0");
                    evt.AddParam("itemAmount", 0);
                    evt.AddParam("itemType", "0");
                    evt.AddParam("hCurrency", 0);
                    evt.AddParam("goldCurrency", 0);
                    evt.AddParam("pvpEnergy", 0);
                    evt.AddParam("energy", 0);
                    evt.AddParam("guildCurrency", 0);
                    evt.AddParam("isAuto", isAutoMode == 1 ? true : false);
                    evt.AddParam("isSwitch", isSwitching == 1 ? true : false);
                    evt.AddParam("champion_lend", arenaData["ch_lend"].ToUpper());
                    evt.AddParam("game_Mode", "ASYNC");
                    evt.AddParam("mission_Type", "ARENA");
                    evt.AddParam("mission_Name", "0");
                    evt.AddParam("mission_Source", "0");
                    evt.AddParam("mission_Difficulty", "0");
                    // This event gets a fixed result string, while TrackAsyncPlayed above gets
                    // Tracking.Result.CRASH.
                    evt.AddParam("result", "OS_INTERUPT");
                    evt.AddParam("tactical_Mode", nbTacticalMode);
                    evt.AddParam("time_Spent", 0);
                    evt.AddParam("timer_Display", 0);
                    evt.AddParam("team_Opponent_id", targetId);
                    evt.AddParam("tle_Event_ID", "");
                    evt.AddParam("destroyed_breakables", 0);
                    evt.AddParam("enemies_killed", 0);
                    evt.AddParam("gem_random_loot", 0);
                    evt.AddParam("gold_from_goblin", 0);
                    evt.AddParam("gold_goblin_killed", 0);
                    evt.AddParam("gold_random_loot", 0);
                    evt.AddParam("is_slow_motion", isSlowMotion == 1 ? true : false);
                    evt.AddParam("nb_potions_used", 0);
                    evt.AddParam("open_chest", 0);
                    evt.AddParam("peak_memory", TemplateLifetimeManagerComponent.MemoryPeak);
                    evt.AddParam("potion_random_loot", 0);
                    evt.AddParam("target_focus", targetFocus);
                    evt.AddParam("userLevel", profile.GetPlayerLevel());
                    evt.AddParam("userScore", 0);
                    evt.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
                    Singleton<DDNA>.Instance?.RecordEvent(evt);

                    // These counters are reset only after the event is recorded. An exception at
                    // any step above leaves them set.
                    isSwitching = 0;
                    targetFocus = 0;
                    isSlowMotion = 0;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on success, on failure and when no record exists. Save persists the
                // removal, so the same match is not reported again.
                this.storage?.Remove(MATCH_STARTED_ARENA);
                this.storage?.Save();
            }
        }

        /// <summary>
        /// Fills five slots in order. Any non-null hero keeps its own index, and the lending hero
        /// takes the first null slot. For example, hero = [A, null, B] with lending L gives [A, L,
        /// B, blank, blank] and a lending name of CHAMPIONS_L. If hero has no null entry, the
        /// lending hero is ignored. More than five entries in hero overflow the arrays and throw.
        /// </summary>
        private void TeamEquiped(HeroDef[] hero, HeroDef lending, Tracking.T_GameMode gm, Tracking.MissionType mt, Tracking.MissionName mn)
		{
			// Slots past hero.Length, or left by nulls that the lending hero does not fill, keep
			// these zero and blank values.
			int numHero = 5;
			int[] battleRating = new int[numHero], level = new int[numHero], star = new int[numHero];
			Tracking.ItemName[] itemName = new Tracking.ItemName[numHero];
			Tracking.ItemName lendingHeroItemName = Tracking.ItemName.CHAMPIONS_BLANK;
			bool haveLendIem = false;

			for (int i = 0; i < numHero; i++)
			{
				battleRating[i] = 0;
				level[i] = 0;
				star[i] = 0;
				itemName[i] = Tracking.ItemName.CHAMPIONS_BLANK;
			}

			for (int i = 0; i < hero.Length; i++)
			{
				if (hero[i] != null && i == 0)
				{
                    battleRating[i] = profile.GetChampionBattleRating(hero[i]);
                    level[i] = hero[i].DisplayLevel;
                    star[i] = hero[i].DisplayStar;
                    // If no enum member matches the hero id, TryParse writes the enum's default
                    // value into the slot, not CHAMPIONS_BLANK.
                    Enum.TryParse<Tracking.ItemName>("CHAMPIONS_" + hero[i]?.HeroID.ToUpper(), out itemName[i]);
                }
				else if (hero[i] != null && i > 0)
				{
                    battleRating[i] = profile.GetChampionBattleRating(hero[i]);
                    level[i] = hero[i].DisplayLevel;
                    star[i] = hero[i].DisplayStar;
                    Enum.TryParse<Tracking.ItemName>("CHAMPIONS_" + hero[i]?.HeroID.ToUpper(), out itemName[i]);
                }
				else if (lending != null && haveLendIem == false)
				{
                    Enum.TryParse<Tracking.ItemName>("CHAMPIONS_" + lending?.HeroID.ToUpper(), out lendingHeroItemName);
                    battleRating[i] = profile.GetChampionBattleRating(lending);
                    level[i] = lending.DisplayLevel;
                    star[i] = lending.DisplayStar;
                    Enum.TryParse<Tracking.ItemName>("CHAMPIONS_" + lending?.HeroID.ToUpper(), out itemName[i]);
                    haveLendIem = true;
				}
			}
			// The lending name comes after the five battle ratings, and mn is passed before mt,
			// unlike this method's own parameter order.
			TrackTeamEquipped(battleRating[0], battleRating[1], battleRating[2], battleRating[3], battleRating[4], lendingHeroItemName,
					level[0], level[1], level[2], level[3], level[4],
					itemName[0], itemName[1], itemName[2], itemName[3], itemName[4],
					star[0], star[1], star[2], star[3], star[4], gm, mn, mt);

			// After an async match is equipped, the auto-mode state is cleared for that match.
			if (gm == Tracking.T_GameMode.MATCH_ASYNC)
			{
				this.isAutoModeActivated = false;
				this.isAutoMode = 0;
			}
		}

		/// <summary>
		/// Passes the FedID from the event so the remote call can find that player's connection.
		/// </summary>
		private void OnProgressionEvent_Server(object sender, PlayerLevelUpEventArgs e)
		{
			OnProgressionEvent(e, e.FedID);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		private void OnProgressionEvent(PlayerLevelUpEventArgs e, string fedId = "")
		{
			// When ctx.ShouldInvoke is set, the call is only forwarded to the connection whose
			// FedId matches, and nothing is tracked here. If no connection matches, nothing is
			// sent. The receiving side falls through to the tracking below.
			RpcCallContext ctx = this.RemoteCall();
			if (ctx.ShouldInvoke)
			{
				var connectionResult = this.World.Server?.Connections.FirstOrDefault(x => x.FedId == fedId);
				var channel = connectionResult?.GetChannel();

				if (channel != null) ctx.InvokeFor(channel, e);
				return;
			}

			if (profile == null)
			{
				return;
			}

			profile.GetEnergyAmount("PVE");
			// Records the level-up together with its hard-currency reward.
			int hardCurr = e.HardCurrReward;
			TrackProgression(hardCurr, e.NewLevel);
		}

		/// <summary>
		/// Reads the current menu and tab through the TrackingBridge and sets CurrentTab and
		/// CurrentScreen. Only the champion inventory and shop branches call TrackVisitScreen.
		/// Quests save LastMenu without tracking, and the collection book and gacha branches only
		/// set CurrentScreen. Unknown menus leave CurrentScreen unchanged. Exceptions, such as a
		/// missing SWFComponent on this chain, are swallowed.
		/// </summary>
		private void OnVisitTab(object sender, UITrackingEventArgs args)
		{
			try
			{
				RootManager root = this.World.LevelComponents.GetComponent<SWFComponent>().Stage.GetChildByName(UserInterface.Config.Global.RootName) as RootManager;
				if (root == null)
				{
					return;
				}

				TrackingBridge trackingBridge = root.GetBridge<TrackingBridge>();
                if (trackingBridge == null)
                {
                    return;
                }

                var currentMenu = trackingBridge.CurrentMenu;
                int currentTab = trackingBridge.CurrentTab;

                CurrentTab = currentTab;

                // Cleared on every tab visit that gets past the root and bridge checks.
                isPiedestalClicked = false;

                if (currentMenu == "menu_championInventory")
				{
					// Tabs 0 to 5 each have their own screen. Any other value, such as -1 or 6,
					// falls through to CHAMPIONS_INFO.
					if (currentTab == 3)
					{
						CurrentScreen = Tracking.Screen.CHAMPIONATES;
					}
					else if (currentTab == 2)
					{
						CurrentScreen = Tracking.Screen.CHAMPIONS_SKILL;
					}
					else if (currentTab == 1)
					{
						CurrentScreen = Tracking.Screen.CHAMPIONSTATS;
					}
					else if (currentTab == 0)
					{
						CurrentScreen = Tracking.Screen.CHAMPIONS_GEAR;
					}
					else if (currentTab == 4)
					{
						CurrentScreen = Tracking.Screen.CHAMPIONARTS;
					}
					else if (currentTab == 5)
					{
						CurrentScreen = Tracking.Screen.CHAMPIONS_OUTFIT;
					}
					else
					{
						CurrentScreen = Tracking.Screen.CHAMPIONS_INFO;
					}

					TrackVisitScreen();
					// Stored and saved so the last tracked screen survives in storage.
					storage?.Set("LastMenu", JToken.FromObject(CurrentScreen));
					storage?.Save();
				}
				else if (currentMenu == "menu_collectionBook")
				{
					// Only tab 1 is recognised. Other tabs leave CurrentScreen as it was and
					// record nothing.
					if (currentTab == 1)
					{
						CurrentScreen = Tracking.Screen.MONSTERBOOK_SCREEN;
					}
				}
				// Shop
				else if (currentMenu == "menu_shop")
				{
                    // The screen is chosen by the tab's label rather than its index. If ShopBridge
                    // is missing, this throws and the catch swallows it.
                    string categoryLabel = root.GetBridge<ShopBridge>().GetCategoryLabel(currentTab);
                    switch (categoryLabel)
                    {
                        case "menu.shop_tab_refill": 
							CurrentScreen = Tracking.Screen.SHOP_REFILL; 
							break;

                        case "menu.shop_tab_special":
                            CurrentScreen = Tracking.Screen.SHOP_SPECIAL;
                            break;

                        case "BlackMarket":
                        case "menu.shop_tab_blackmarket":
                            CurrentScreen = Tracking.Screen.SHOP_BLACKMARKET;
                            break;
							
						case "Bundles":
						case "menu.shop_tab_bundles":
							CurrentScreen = Tracking.Screen.SHOP_BUNDLES;
							break;

                        case "menu.shop_tab_pvp":
                            CurrentScreen = Tracking.Screen.SHOP_PVP;
                            break;

                        // Two different labels map to SHOP_OUTFIT. Any label not listed falls to
                        // the generic SHOP default.
                        case "menu.champions_tab_outfits":
                            CurrentScreen = Tracking.Screen.SHOP_OUTFIT;
                            break;
                            
                        case "menu.shop_tab_outfits":
                            CurrentScreen = Tracking.Screen.SHOP_OUTFIT;
                            break;

                        case "menu.shop_tab_guild":
                            CurrentScreen = Tracking.Screen.SHOP_GUILD;
                            break;

                        // This co-op label maps to its own Coop_SHOP_GUILD screen.
                        case "coop.grouplobby_mode_coop":
                            CurrentScreen = Tracking.Screen.Coop_SHOP_GUILD;
                            break;

                        case "menu.shop_tab_guildwar":
                            CurrentScreen = Tracking.Screen.SHOP_GUILD_WAR;
                            break;

						case "menu.shop_tab_subscriptions":
							CurrentScreen = Tracking.Screen.SHOP_SUBSCRIPTIONS;
							break;

                        default: 
							CurrentScreen = Tracking.Screen.SHOP;
							break;
                    } //end switch
					TrackVisitScreen();
					storage?.Set("LastMenu", JToken.FromObject(CurrentScreen));
					storage?.Save();
				}
				// Recruit screen
				else if (currentMenu == "menu_gacha")
				{
					// Tab 2 is the hiring screen, and every other tab counts as the hiring menu.
					if (currentTab == 2)
					{
						CurrentScreen = Tracking.Screen.HIRING_SCREEN;
					}
					else
					{
						CurrentScreen = Tracking.Screen.HIRINGMENU_SCREEN;
					}
				}
				// Quests and Achievement
				else if (currentMenu == "menu_quest")
				{
					QuestBridge questBridge = root.GetBridge<QuestBridge>();
					// Only the achievement tab's label is told apart. Every other journal tab counts
					// as QUESTS.
					var labelId = questBridge.GetCategoryLabelId(currentTab);
					if (labelId == "menu.quests_tab_achievement")
					{
						CurrentScreen = Tracking.Screen.ACHIEVEMENTS;
					}
					else
					{
						CurrentScreen = Tracking.Screen.QUESTS;
					}
					// Saved like the other branches, but with no TrackVisitScreen call.
					storage?.Set("LastMenu", JToken.FromObject(CurrentScreen));
					storage?.Save();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Increments the persistent "hintsLoot" click counter. The UI root lookup only acts as a
		/// gate: with no root, the click is not counted.
		/// </summary>
		private void OnClickHintsLoot(object sender, UITrackingEventArgs args)
		{
			try
			{
				RootManager root = this.World.LevelComponents?.GetComponent<SWFComponent>()?.Stage?.GetChildByName(UserInterface.Config.Global.RootName) as RootManager;
				if (root == null)
				{
					return;
				}

				// A stored value of 4 becomes 5. Without storage, the count starts at 0 and goes
				// to 1, but Set and Save are skipped, so nothing is kept.
				var hintsCount = storage?.Get<int>("hintsLoot", 0) ?? 0;
				hintsCount++;
				storage?.Set("hintsLoot", hintsCount);
				storage?.Save();
			}
			catch (Exception)
			{
			}
		}
        #endregion
    }
}
