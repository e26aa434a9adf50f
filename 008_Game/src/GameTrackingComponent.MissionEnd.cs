/*
 * Builds end-of-mission analytics from a remote call. When RemoteCall reports ShouldInvoke,
 * EndMissionEvent only forwards itself to the connection whose FedId matches. Otherwise it reads
 * the match-start dictionary stored under MATCH_STARTED and combines it with the mission state,
 * the reward list and counters kept on the component during play, such as kills, breakables and
 * target focus. It then sends TrackSingleMissionPlayed, TrackMissionStatus and a "gamemodeplayed"
 * DDNA event, resets the counters and deletes the start data. FocusFireTargetChanged feeds one of
 * those counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Game.Tracking;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
    public partial class GameTrackingComponent : Ixtarex.Engine.TrackingComponent
    {
        #region Mission Track Event

        /// <summary>
        /// Both ends of the call run this same method, and the ShouldInvoke branch decides which
        /// part executes. The forwarded call passes null for fedId, so the receiving side never
        /// filters by it.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        private void EndMissionEvent(MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, string fedId = "")
        {
            // The context returned here chooses the path. ShouldInvoke means this side only relays
            // the call and does no tracking itself.
            var context = this.RemoteCall();
            if (context.ShouldInvoke)
            {
                // If there is no server, or no connection has the given FedId, iChannel stays
                // null. The call is then silently not sent, but the method still returns below.
                var iChannel = this.World.Server?.Connections.FirstOrDefault(x => x.FedId == fedId)?.GetChannel(TransportProtocol.Unreliable);
                if (iChannel != null)
                    context.InvokeFor(iChannel, state, rewards, status, null);
                // Returning here in every case keeps the forwarding side from also building and
                // recording the event.
                return;
            }

            // Any exception in the body is swallowed. Examples are a missing key in the start
            // dictionary or a non-numeric stored value. When that happens nothing is recorded, the
            // counters are not reset, and MATCH_STARTED stays in storage.
            try
            {
                // Without a profile nothing is tracked, and the stored start data is left
                // untouched.
                if (profile == null)
                    return;
                // World boss and tower rush missions are excluded from this tracking, and their
                // MATCH_STARTED entry is not removed here.
                if(state.LevelType == LevelType.WORLDBOSS || state.LevelType == LevelType.TOWERRUSH)
                    return;
                // Five slots, one per team position. They match the five champion_death parameters
                // and the five death arguments of TrackSingleMissionPlayed.
                int counter = 5;
                // MissionTrackEvent
                var missionStart = storage?.Get<Dictionary<string, string>>(MATCH_STARTED);
                // Tracking only happens when a matching start record exists. The record is removed
                // at the end, so a second end call for the same mission does nothing.
                if (missionStart != null )
                {
                    var aliveDeath = new int[counter];
                    for (int i = 0; i < counter; i++)
                    {
                        aliveDeath[i] = 0;
                    }

                    // Survivors are read from the faction named "Player". If no such faction is
                    // active, every found hero is counted as dead below.
                    var faction = this.World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.Name == "Player");
                    
                        var aliveCharactersInTheFaction = faction?.AliveCharactersInTheFaction;
                        for (var i = 0; i < state.CurrentTeam.Count; i++)
                        {
                            // Team slots whose hero cannot be found in the profile keep the value
                            // 0, which is reported the same as alive.
                            var hdef = profile.GetHero(state.CurrentTeam[i]);
                            if (hdef != null)
                            {

                                // A hero counts as dead (1) when no living character in the player
                                // faction has its UniqueID. For example, a team of three where
                                // only the second hero died gives [0,1,0,0,0].
                                var character = aliveCharactersInTheFaction?.FirstOrDefault(x => x.SpawnInfo.UniqueID == hdef.UniqueID);
                                ItemName itemName = 0;
                                Enum.TryParse($"CHAMPIONS_{hdef.HeroID.ToUpper()}", out itemName);
                                aliveDeath[i] = (character != null) ? 0 : 1;
                            }
                        }
                    

                    int potionUsed = state.NumberPotionUsed;
                    int potionLoot = state.NumberPotionLoot;

                    MissionType missionType = 0;
                    // If TryParse fails, the out value is the enum's default, 0. A missing
                    // dictionary key throws instead, and the catch below absorbs it.
                    Enum.TryParse(missionStart["missionType"].ToUpper(), out missionType);
                    MissionSource missionSource = 0;
                    Enum.TryParse(missionStart["missionSource"].ToUpper(), out missionSource);
                    MissionDificulty missionDificulty = 0;
                    Enum.TryParse(missionStart["missionDiff"].ToUpper(), out missionDificulty);
                    MissionName missionName = 0;
                    Enum.TryParse(missionStart["mission"].ToUpper(), out missionName);
                    Result resultMission = 0;
                    // A win maps to Success, running away to Exited and dying to Fail. Every other
                    // status is reported as RewardLoss.
                    if (status == MissionResult.Status.Win)
                        resultMission = Result.Success;
                    else if (status == MissionResult.Status.PlayerRun)
                        resultMission = Result.Exited;
                    else if (status == MissionResult.Status.PlayerDead)
                        resultMission = Result.Fail;
                    else
                        resultMission = Result.RewardLoss;

                    // The start time is stored as a tick count string and rebuilt into a DateTime
                    // here.
                    var startTimeDate = new DateTime(Convert.ToInt64(missionStart["startTime"]));


                    // The duration is measured against the profile's server time. It is later
                    // truncated to whole seconds by the int cast of TotalSeconds.
                    TimeSpan timeSpend = profile.GetServerTime() - startTimeDate; 
                    int playerXp = 0;
                    // Only the first HeroExpReward in the list is taken; any later ones are
                    // ignored.
                    foreach (var item in rewards)
                    {
                        if(item is HeroExpReward)
                        {
                            playerXp = item.Amount;
                            break;
                        }
                    }

                    // Slots holding -1 or -2 are not counted as heroes.
                    int nbHero = (from hero in state.CurrentTeam where hero != -1 && hero != -2 select hero).Count();

                    int xp_Gain_Champions = (nbHero > 0) ? playerXp / nbHero : 0;

                    int goldRandomLoot = 0;
                    int gemRandomLoot = 0;
                    int goldKilled = 0;
                    int goldKilledAmount = 0;
                    int openChest = 0;
                    string name = "";
                    string currencyEventName = "";
                    int heroCurrency = 0;
                    int goldCurrency = 0;
                    int pvpEnergy = 0;
                    int pvpCurrency = 0;
                    int energy = 0;
                    int guildCurrency = 0;
                    int currencyEventAmount = 0;
                    int itemAmount = 0;
                    string itemType = "";
                    // Each CurrencyReward lands in at most one loot bucket, chosen by the first
                    // matching check: Gold, then Dungeon, then Campaign, then destructible.
                    // Separately, it is also added to one per-currency total further down.
                    foreach (var item in rewards)
                    {
                        if (item is CurrencyReward)
                        {
                            var typeLoot = ((CurrencyReward)item).TypeLoot;
                            if (typeLoot.HasFlag(RandomLootType.Gold))
                            {
                                // Gold-flagged rewards add their amount whatever their CurrencyId
                                // is.
                                goldKilledAmount += item.Amount;
                                if (((CurrencyReward) item).IsKillOrOpen)
                                {
                                    // This is a 0/1 flag, not a count. Several kill-or-open gold
                                    // rewards still report 1.
                                    goldKilled = 1;
                                }
                            }
                            else if (typeLoot.HasFlag(RandomLootType.Dungeon))
                            {
                                if (((CurrencyReward) item).IsKillOrOpen)
                                {
                                    // Also a 0/1 flag, set by any kill-or-open dungeon reward.
                                    openChest = 1;
                                }

                                // SOFT_CURRENCY_1 and HARD_CURRENCY are read here as gold and hero
                                // currency, matching the goldCurrency and heroCurrency totals below.
                                if (((CurrencyReward) item).CurrencyId == Tracking.Currency.SOFT_CURRENCY_1)
                                {
                                    goldRandomLoot += item.Amount;
                                }

                                if (((CurrencyReward) item).CurrencyId == Tracking.Currency.HARD_CURRENCY)
                                {
                                    gemRandomLoot += item.Amount;
                                }
                            }
                            else if (typeLoot.HasFlag(RandomLootType.Campaign))
                            {
                                 // Campaign loot only adds hard currency to gemRandomLoot; soft
                                 // currency from campaign loot is not counted as random loot.
                                 if (((CurrencyReward) item).CurrencyId == Tracking.Currency.HARD_CURRENCY)
                                {
                                    gemRandomLoot += item.Amount;
                                }
                            }
                            else if(((CurrencyReward)item).IsDestructibleLoot)
                            {
                                if (((CurrencyReward) item).CurrencyId == Tracking.Currency.SOFT_CURRENCY_1)
                                {
                                    goldRandomLoot += item.Amount;
                                }
                                else if (((CurrencyReward) item).CurrencyId == Tracking.Currency.HARD_CURRENCY)
                                {
                                    gemRandomLoot += item.Amount;
                                }
                            }
                            // These totals go by CurrencyId alone. A dungeon hard-currency reward
                            // of 10 therefore adds 10 to gemRandomLoot and also 10 to
                            // heroCurrency.
                            if (((CurrencyReward) item).CurrencyId == Tracking.Currency.HARD_CURRENCY)
                            {
                                heroCurrency += item.Amount;
                            }
                            else if (((CurrencyReward) item).CurrencyId == Tracking.Currency.SOFT_CURRENCY_1)
                            {
                                goldCurrency += item.Amount;
                            }
                            else if (((CurrencyReward) item).CurrencyId == Tracking.Currency.SOFT_CURRENCY_3)
                            {
                                pvpCurrency += item.Amount;
                            }
                            else if (((CurrencyReward) item).CurrencyId == Tracking.Currency.SOFT_CURRENCY_4)
                            {
                                pvpEnergy += item.Amount;
                            }
                            else if (((CurrencyReward) item).CurrencyId == Tracking.Currency.SOFT_CURRENCY_5)
                            {
                                guildCurrency += item.Amount;
                            }
                            else if (item.Id.ToLower().Contains("eventcurrency"))
                            {
                                currencyEventName = item.Id;
                                currencyEventAmount = item.Amount;
                            }
                            else
                            {
                                // name, itemAmount and itemType are shared with the champion, gear
                                // and shard branches below. Whichever matching reward comes last
                                // in the list is the one reported.
                                name = ((CurrencyReward) item).ItemName.ToString();
                                itemAmount = item.Amount;
                                itemType = "CURRENCY";
                            }
                        }
                        else if (item is EnergyReward)
                        {
                            // Only energy in SOFT_CURRENCY_2 is counted; other EnergyReward
                            // currencies are ignored.
                            if (((EnergyReward) item).CurrencyId == Tracking.Currency.SOFT_CURRENCY_2)
                            {
                                energy += item.Amount;
                            }
                        }
                        else if (item is TrackableItem)
                        {
                            itemType = "CHAMPIONS";
                            name = ((TrackableItem) item).TrackingId.ToString();
                            itemAmount = item.Amount;
                        }
                        else if (item is GearTrackableItem)
                        {
                            itemType = "GEAR";
                            name = ((GearTrackableItem) item).TrackingId.ToString();
                            itemAmount = item.Amount;
                        }
                        else if (item is ShardReward)
                        {
                            itemType = "CURRENCY";
                            name = ItemName.CURRENCY_Shard.ToString();
                            itemAmount = item.Amount;
                            
                        }
                    }
                    // The last mission's name, type and TLE event id are kept in local storage
                    // after this event.
                    World.LocalStorage?.Set("LastMissionName", missionName.ToString());
                    World.LocalStorage?.Set("LastMissionType", missionType.ToString());
                    World.LocalStorage?.Set("LastTLEEvent", state.SEMId);
                    // isAutoMode is only ever raised here. If auto mode is not active, it keeps
                    // its current value, which is reset to 0 after each tracked mission.
                    if (isAutoModeActivated)
                        isAutoMode = 1;
                    // These indices stay within range because the array always has exactly five
                    // entries.
                    TrackSingleMissionPlayed(aliveDeath[0], aliveDeath[1], aliveDeath[2], aliveDeath[3], aliveDeath[4],
                        isAutoMode, isSwitching, missionDificulty, missionName, missionSource, missionType,
                        resultMission, nbTacticalMode, (int) timeSpend.TotalSeconds, timerDisplay, state.SEMId);
                    GameApplication.Instance.World.GetProfile().GetAllSpendingEventScores();
                    TrackMissionStatus(nbBreakables, nbEnnemyKilled, gemRandomLoot, goldKilledAmount, goldKilled,
                        goldRandomLoot,
                        isSlowMotion, potionUsed, openChest,
                        TemplateLifetimeManagerComponent.MemoryPeak, potionLoot, targetFocus);
                    // An empty SEMId is sent as "0". A null SEMId stays null here and becomes ""
                    // in the tle_Event_ID parameter.
                    string sem = (state.SEMId == "") ? "0" : state.SEMId;

                    // The champion parameters come from keys ch1..ch5 with _lvl, _star and _br
                    // suffixes, plus ch_lend, all written into the start record. Every one of
                    // these keys must exist, and the numeric ones must parse as Int64, or an
                    // exception aborts the whole event.
                    GameEvent evMission = new GameEvent("gamemodeplayed")
                        .AddParam("champion_01", missionStart["ch1"].ToUpper())
                        .AddParam("champion_02", missionStart["ch2"].ToUpper())
                        .AddParam("champion_03", missionStart["ch3"].ToUpper())
                        .AddParam("champion_04", missionStart["ch4"].ToUpper())
                        .AddParam("champion_05", missionStart["ch5"].ToUpper())

                        .AddParam("champion_lvl_01", Convert.ToInt64(missionStart["ch1_lvl"]))
                        .AddParam("champion_lvl_02", Convert.ToInt64(missionStart["ch2_lvl"]))
                        .AddParam("champion_lvl_03", Convert.ToInt64(missionStart["ch3_lvl"]))
                        .AddParam("champion_lvl_04", Convert.ToInt64(missionStart["ch4_lvl"]))
                        .AddParam("champion_lvl_05", Convert.ToInt64(missionStart["ch5_lvl"]))

                        .AddParam("champion_star_01", Convert.ToInt64(missionStart["ch1_star"]))
                        .AddParam("champion_star_02", Convert.ToInt64(missionStart["ch2_star"]))
                        .AddParam("champion_star_03", Convert.ToInt64(missionStart["ch3_star"]))
                        .AddParam("champion_star_04", Convert.ToInt64(missionStart["ch4_star"]))
                        .AddParam("champion_star_05", Convert.ToInt64(missionStart["ch5_star"]))

                        .AddParam("champion_br_01", Convert.ToInt64(missionStart["ch1_br"]))
                        .AddParam("champion_br_02", Convert.ToInt64(missionStart["ch2_br"]))
                        .AddParam("champion_br_03", Convert.ToInt64(missionStart["ch3_br"]))
                        .AddParam("champion_br_04", Convert.ToInt64(missionStart["ch4_br"]))
                        .AddParam("champion_br_05", Convert.ToInt64(missionStart["ch5_br"]))

                        .AddParam("champion_death_01", aliveDeath[0])
                        .AddParam("champion_death_02", aliveDeath[1])
                        .AddParam("champion_death_03", aliveDeath[2])
                        .AddParam("champion_death_04", aliveDeath[3])
                        .AddParam("champion_death_05", aliveDeath[4])
                        .AddParam("itemName", name)
                        .AddParam("itemAmount", itemAmount)
                        .AddParam("itemType", itemType)
                        .AddParam("event_currency_amount", currencyEventAmount)
                        .AddParam("event_currency_name", currencyEventName)
                        .AddParam("hCurrency", heroCurrency)
                        .AddParam("goldCurrency", goldCurrency)
                        .AddParam("pvpEnergy", pvpEnergy)
                        .AddParam("pvpCurrency", pvpCurrency)
                        .AddParam("energy", energy)
                        .AddParam("guildCurrency", guildCurrency)
                        .AddParam("isAuto", (isAutoMode == 1) ? true : false)
                        .AddParam("isSwitch", (isSwitching == 1) ? true : false)
                        .AddParam("champion_lend", missionStart["ch_lend"].ToUpper())
                        .AddParam("game_Mode", "SOLO")
                        .AddParam("mission_Type", missionType.ToString())
                        .AddParam("mission_Name", missionName.ToString())
                        .AddParam("mission_Source", missionSource.ToString())
                        .AddParam("mission_Difficulty", missionDificulty.ToString())
                        .AddParam("result", resultMission.ToString())
                        .AddParam("tactical_Mode", nbTacticalMode)
                        .AddParam("time_Spent", (int) timeSpend.TotalSeconds)
                        .AddParam("timer_Display", timerDisplay)
                        .AddParam("tle_Event_ID", sem == null ? "" : sem)
                        .AddParam("destroyed_breakables", nbBreakables)
                        .AddParam("enemies_killed", nbEnnemyKilled)
                        .AddParam("gem_random_loot", gemRandomLoot)
                        .AddParam("gold_from_goblin", goldKilledAmount)
                        .AddParam("gold_goblin_killed", goldKilled)
                        .AddParam("gold_random_loot", goldRandomLoot)
                        .AddParam("is_slow_motion", (isSlowMotion == 1) ? true : false)
                        .AddParam("nb_potions_used", potionUsed)
                        .AddParam("open_chest", openChest)
                        .AddParam("peak_memory", TemplateLifetimeManagerComponent.MemoryPeak)
                        .AddParam("potion_random_loot", potionLoot)
                        .AddParam("target_focus", targetFocus)
                        .AddParam("userLevel", profile.GetPlayerLevel())
                        .AddParam("userScore", 0)
                        .AddParam("userXP", profile.GetPlayerExpToCurrentLevel());

                    // If no DDNA instance exists, the event is dropped, but the counters below are
                    // still reset and the start data removed.
                    Singleton<DDNA>.Instance?.RecordEvent(evMission);

                    // These counters are accumulated on the component during a mission and are
                    // zeroed only after a tracked end. Potion counts come from the state and are
                    // not reset here.
                    nbEnnemyKilled = 0;
                    targetFocus = 0;
                    nbBreakables = 0;
                    isSlowMotion = 0;
                    isSwitching = 0;
                    nbTacticalMode = 0;
                    isAutoMode = 0;

                    // Removing and saving the start record means a later end call without a new
                    // start record tracks nothing.
                    storage?.Remove(MATCH_STARTED);
                    storage?.Save();
                }
            }
            catch (Exception e)
            {
            }
        }

        #endregion Mission Track Event

        #region Events

        /// <summary>
        /// Counts every focus-fire target change during the mission. The total is sent as
        /// target_focus and reset after the mission is tracked.
        /// </summary>
        private void FocusFireTargetChanged(object sender, MainCharacterControlsComponent.FocusFireEventArgs e)
        {
            ++targetFocus;
        }

        #endregion Events
    }
}
