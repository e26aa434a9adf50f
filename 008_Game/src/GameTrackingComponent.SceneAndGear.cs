/*
 * Reports scene loading, HUD and lobby activity, gear sales and champion options to tracking and
 * analytics. World_LoadingScene starts a loading timer whose mode depends on the UI root's
 * environment. World_LoadedScene raises waitingForLoadingFinished and subscribes to the SWF root
 * and to global HUD, speed, tactical and matchmaking components. Root creation wires the tracking
 * bridge and OnMenuStackInit, which ends the timer once; root destruction detaches most of those
 * handlers again. Gear and character-option handlers are remote methods: on the side where
 * RemoteCall says to invoke, they forward to the player's server connection, and otherwise they
 * read the profile and emit tracking events.
 */
using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.AudioInternal;
using Ixtarex.Engine.Lifecycle;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.DeltaDNA;
using Game.Tracking;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Managers;

using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Util;

namespace Game
{
    public partial class GameTrackingComponent : TrackingComponent
    {
        #region functions
        /// <summary>
        /// Attaches popup shown, closed and redirection handlers to the CRM popups component once
        /// it has been fetched asynchronously. A cancelled token is swallowed, so cancellation only
        /// leaves popups untracked. Any other exception reaches the caller.
        /// </summary>
        private async Task InitCRMAsync(CancellationToken ct)
        {
            try
            {
                // Without a CRM object nothing is awaited or subscribed.
                if (World.CRM != null)
                {
                    var popups = await World.CRM.GetUserComponentAsync<PopUpsComponent>(ct);

                    if (popups != null)
                    {
                        popups.PopupShown += Popups_PopupShown;
                        popups.PopupClosed += Popups_PopupClosed;
                        popups.PopupRedirection += Popups_PopupRedirection;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                
            }
        }
        #endregion
        #region EventHandlers
        /// <summary>
        /// Starts the loading timer for the scene about to load, choosing its mode from the current
        /// UI root's environment.
        /// </summary>
        private void World_LoadingScene(object sender, EventArgs e)
        {
            // Headless worlds have no UI stage to inspect, so no loading time is tracked for them.
            if (World.Headless)
            {
                return;
            }
            // rm ends up null when the stage is null or its root child is not a RootManager. In
            // that case no timer starts.
            RootManager rm = ((DisplayObjectContainer) this.World.LevelComponents.GetComponent<SWFComponent>().Stage)?.GetChildByName(UserInterface.Config.Global.RootName) as RootManager;
            if (rm != null)
            {
                // A pending restart in the Metagame environment takes priority over the switch
                // below. It starts a Restart timer with false as second argument, then clears
                // isRestart. Example: isRestart true in Metagame reports Restart, and the next
                // Metagame load falls through to OpenFromHub2.
                if (rm.Environment == RootManager.EnvironmentTypes.Metagame && isRestart)
                {
                    TrackLoadingTimeStarted(LoadingModes.Restart, false);
                    this.isRestart = false;
                    return;
                }
                // Any environment other than Metagame or Action starts no timer.
                switch (rm.Environment)
                {                    
                    case RootManager.EnvironmentTypes.Metagame:
                        TrackLoadingTimeStarted(LoadingModes.OpenFromHub2);
                        break;
                    case RootManager.EnvironmentTypes.Action:
                        TrackLoadingTimeStarted(LoadingModes.Restart);
                        break;
                }
            }
        }
        private void World_LoadedScene(object sender, EventArgs e)
        {
            // Consumed once by OnMenuStackInit, which ends the timer that World_LoadingScene
            // started.
            this.waitingForLoadingFinished = true;
            SWFComponent swc = this.World.LevelComponents.GetComponent<SWFComponent>();

            if (swc != null)
            {
                // Both handlers are removed again in SwpCmp_DestroyRootEvent, which receives this
                // component as sender.
                swc.RootCreated += this.SwpCmp_CreateRootEvent;
                swc.RootDestroyed += this.SwpCmp_DestroyRootEvent;
            }
            // Kept in fields so that SwpCmp_DestroyRootEvent can unsubscribe from the same
            // instances. Each may be null, and each subscription below is guarded.
            this.hudGamePadCmp = World.GetGlobalComponent<HudGamepadComponent>();
            this.hudCmp = World.GetGlobalComponent<HudComponent>();
            this.gameSpeedCmp = World.GetGlobalComponent<GameSpeedComponent>();
            this.tacticalModeCmp = World.GetGlobalComponent<TacticalModeComponent>();
            this.gameMatchMakingCmp = World.GetGlobalComponent<GameMatchmakingComponent>();
            this.clientMatchMakingCmp = World.GetGlobalComponent<GameClientComponent>();
            if (hudGamePadCmp != null)
            {
                this.hudGamePadCmp.SwitchCharacterEvent += this.gp_SwitchChampions;
            }
            if (hudCmp != null)
            {
                this.hudCmp.AutoModeActivatedEvent += this.hc_AutoModeActivated;
            }
            if (gameSpeedCmp != null)
            {
                this.gameSpeedCmp.OnSlowMotion += this.gs_SlowMotion;
            }
            if (tacticalModeCmp != null)
            {
                this.tacticalModeCmp.TacticalModeEnterEvent += this.IncTacticalMode;
            }
            // The multiplayer interaction event is only hooked when a matchmaking component
            // exists. multiplayerCmp is a field that this method does not assign.
            if(gameMatchMakingCmp != null)
            {
                gameMatchMakingCmp.LobbyStateChanged += mk_lobbyUpdated;
                if (multiplayerCmp != null) multiplayerCmp.ClientMobaInteractionEvent += mk_clientMobaInteraction;
            }
            if (clientMatchMakingCmp != null)
            {
                clientMatchMakingCmp.ClientMobaInteractionEvent += clientMk_clientMobaInteraction;
            }
            var roomCmp = World.EnumerateActiveComponents<SocialHUBRoomComponent>().FirstOrDefault();
            if(roomCmp != null)
            {
                // Removing before adding keeps a single subscription when several scenes load on
                // the same room component.
                roomCmp.EnteredSocialHubEvent -= SocialHubEnteredEvent;
                roomCmp.EnteredSocialHubEvent += SocialHubEnteredEvent;
            }
        }

        /// <summary>
        /// All three timestamps come from the profile's server clock. LobbyInit opens the lobby
        /// period, and LobbyLoadingStart closes it and opens the loading period at the same time.
        /// Other lobby states are ignored.
        /// </summary>
        private void mk_lobbyUpdated(object sender, GameMatchmakingComponent.MultiplayerLobbyState e)
        {
            if (e == GameMatchmakingComponent.MultiplayerLobbyState.LobbyInit)
            {
                LobbyStart = profile.GetServerTime();
            }
            else if (e == GameMatchmakingComponent.MultiplayerLobbyState.LobbyLoadingStart)
            {
                LobbyEnd = profile.GetServerTime();
                LoadingStart = profile.GetServerTime();
            }
        }

        private void IncTacticalMode(object sender, EventArgs e)
        {
            // Counts every entry into tactical mode since the counter was last set elsewhere.
            nbTacticalMode++;
        }

        private void gs_SlowMotion(object sender, EventArgs e)
        {
            // Set to 1 as a flag and never cleared by this handler.
            isSlowMotion = 1;
        }

        private void hc_AutoModeActivated(object sender, bool e)
        {
            // isAutoMode records that auto mode was touched at all. isAutoModeActivated flips on
            // each event, so the first event gives true and the second false. The event's bool
            // argument is not read.
            isAutoMode = 1;
            if (!isAutoModeActivated)
            {
                isAutoModeActivated = true;
            }
            else
            {
                isAutoModeActivated = false;
            }
        }

        private void gp_SwitchChampions(object sender, HudGamepadComponent.SwitchCharacterEventArgs e)
        {
            // Flag set to 1 on any champion switch; the switch details are not used.
            isSwitching = 1;
        }

        /// <summary>
        /// Undoes the subscriptions made in World_LoadedScene and SwpCmp_CreateRootEvent for a root
        /// that is going away. sender must be the SWFComponent, because its Stage is read below.
        /// </summary>
        private void SwpCmp_DestroyRootEvent(object sender, EventArgs e)
        {
            (sender as SWFComponent).RootCreated -= this.SwpCmp_CreateRootEvent;
            (sender as SWFComponent).RootDestroyed -= this.SwpCmp_DestroyRootEvent;
            SWFComponent swf = sender as SWFComponent;
            // Only the HUD, gamepad, game speed and tactical handlers are detached here. The lobby
            // and client matchmaking handlers stay attached.
            if (hudGamePadCmp != null)
            {
                this.hudGamePadCmp.SwitchCharacterEvent -= this.gp_SwitchChampions;
            }
            if (hudCmp != null)
            {
                this.hudCmp.AutoModeActivatedEvent -= this.hc_AutoModeActivated;
            }
            if (gameSpeedCmp != null)
            {
                this.gameSpeedCmp.OnSlowMotion -= this.gs_SlowMotion;
            }
            if (tacticalModeCmp != null)
            {
                this.tacticalModeCmp.TacticalModeEnterEvent -= this.IncTacticalMode;
            }
            // Bridge and social hub handlers are detached only for Metagame or Action roots, the
            // same condition under which SwpCmp_CreateRootEvent attached them.
            RootManager rm = (swf.Stage as DisplayObjectContainer)?.GetChildByName(UserInterface.Config.Global.RootName) as RootManager;
            if (rm != null  && (rm.Environment == RootManager.EnvironmentTypes.Metagame || rm.Environment == RootManager.EnvironmentTypes.Action))
            {
                rm.RootInitialized -= OnMenuStackInit;
                var bridge = rm.GetBridge<UserInterface.Bridges.Tracking.TrackingBridge>();
                if (bridge != null)
                {
                    bridge.TabFocused -= OnVisitTab;
                    bridge.MenuFocused -= OnVisitScreen;
                    bridge.MissionEnded -= EndMissionFromFLash;
                    bridge.HintsLoots -= OnClickHintsLoot;
                }
                var roomCmp = World.EnumerateActiveComponents<SocialHUBRoomComponent>().FirstOrDefault();
                if (roomCmp != null)
                {
                    roomCmp.EnteredSocialHubEvent -= SocialHubEnteredEvent;
                }
            }
        }
        /// <summary>
        /// For Metagame or Action roots, hooks menu initialization and the tracking bridge and
        /// records a social hub entry. Other environments get no tracking handlers.
        /// </summary>
        private void SwpCmp_CreateRootEvent(object sender, EventArgs e)
        {
            SWFComponent swc = sender as SWFComponent;
            
            // Unlike the destroy handler, this assumes the root child exists and is a RootManager.
            RootManager rm = swc.Stage.GetChildByName(UserInterface.Config.Global.RootName) as RootManager;
            if(rm.Environment == RootManager.EnvironmentTypes.Metagame || rm.Environment == RootManager.EnvironmentTypes.Action)
            {
                rm.RootInitialized += OnMenuStackInit;
                var bridge = rm.GetBridge<UserInterface.Bridges.Tracking.TrackingBridge>();
                if(bridge != null)
                {
                    bridge.MenuFocused += OnVisitScreen;
                    bridge.TabFocused += OnVisitTab;
                    bridge.MissionEnded += EndMissionFromFLash;
                    bridge.HintsLoots += OnClickHintsLoot;
                }
                // isLastHubEnter selects whether this entry counts as automatic or manual.
                if (!isLastHubEnter)
                {
                    SocialHubPlayers(HubAction.ManualEnter);
                }
                else
                {
                    SocialHubPlayers(HubAction.AutomaticEnter);
                }
            }
            
        }

        private void EndMissionFromFLash(object sender, UserInterface.Bridges.Tracking.UITrackingMissiondEndEventArgs args)
        {
            // Stores the mission time reported by the UI bridge as an int for later tracking.
            timerDisplay = (int)args.Time.Seconds;
        }

        /// <summary>
        /// Runs when a root's menu stack is initialized and closes the loading measurement opened
        /// for the scene.
        /// </summary>
        private void OnMenuStackInit(RootManager sender, object args)
        {
            // The scene's menus are up: the loading that World_LoadedScene waits for ends here.
            if (this.waitingForLoadingFinished)
            {
                // Cleared before tracking, so later initializations within the same scene do not
                // report a finish again.
                this.waitingForLoadingFinished = false;
                TrackLoadingTimeFinished();
            }
            // Hooks the focus and hint handlers on the initialized root's bridge. MissionEnded is
            // only hooked in SwpCmp_CreateRootEvent.
            var bridge = sender.GetBridge<UserInterface.Bridges.Tracking.TrackingBridge>();
            if (bridge != null)
            {
                bridge.MenuFocused += OnVisitScreen;
                bridge.TabFocused += OnVisitTab;
                bridge.HintsLoots += OnClickHintsLoot;

            }
        }


        /// <summary>
        /// One-shot handler that only removes itself from the destroyed menu stack.
        /// </summary>
        private void MenuStack_Destroyed(object sender, EventArgs e)
        {
            (sender as MenuStack).Destroyed -= this.MenuStack_Destroyed;
        }
        /// <summary>
        /// Server-side entry point that passes the event's FedID, so the remote call below can
        /// target that player's connection.
        /// </summary>
        private void OnInteractionGear_Server(object sender, InteractionGearEventArgs e)
        {
            OnInteractionGear(e, e.FedID);
        }
        /// <summary>
        /// When RemoteCall reports ShouldInvoke, the arguments are sent over the TCP channel of the
        /// first server connection whose FedId matches. With no server or no match, the channel
        /// passed is null. Otherwise the event is tracked locally.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        private void OnInteractionGear(InteractionGearEventArgs e, string fedId="")
        {
            if (this.RemoteCall(false, fedId).ShouldInvoke)
            {
                this.RemoteCall().InvokeFor(World.Server?.Connections.FirstOrDefault(x => x.FedId == fedId)?.GetChannel(TransportProtocol.Tcp), e, null);
            }
            else
            {
                // Nothing is tracked without a profile or without a gear instance.
                if (this.profile == null)
                { return; }
                GearInstance gi = e.GetGearInstance;
                if (gi == null)
                {
                    return;
                }
                // Joins slot, set type, star and rarity with hyphens. Example: slot A, set B, star
                // 3, rarity C gives "A-B-3-C".
                string gearID = gi.DisplaySlot + "-" + gi.GearSetType + "-" + gi.DisplayStar + "-" + gi.RarityType;
                Game.Tracking.MissionName tempMissionName = Game.Tracking.MissionName.undefined;
                Game.Tracking.MissionType tempMissionType = Game.Tracking.MissionType.undefined;
                // A gear interaction carries no level data, so it reports the undefined mission
                // name and type.
                if (e.Action == Game.Tracking.SpendAction.Sell)
                {
                    Game.Tracking.Currency currencyType = Game.Tracking.Currency.undefined;
                    int quantity = 0;
                    GetCurrencyPaid(e.GetCurrency, e.Cost, out currencyType, out quantity);
                    TrackEventSpentArgs eventArgs = new TrackEventSpentArgs()
                    {
                        Location = CurrentScreen,
                        Action = Game.Tracking.SpendAction.Sell,
                        CurrencyAmount = System.Math.Abs(e.Cost),
                        CurrencyID = currencyType,
                        Item = Game.Tracking.ItemName.undefined,
                        ItemAmount = 0,
                        ItemLevel = 0,
                        ItemAmountDiscount = 0,
                        PriceDiscount = 0,
                        QuantitySecondCurrency = 0,
                        SecondCurrency = Game.Tracking.ItemName.undefined,
                        MissionName = tempMissionName,
                        MissionType = tempMissionType,
                        GearID = gearID,
                        IsPiedestal = isPiedestalClicked ? 1 : 0,
                        joker = 0,
                        KeepStats = Game.Tracking.YesNo.NO,
                        ContentID = "",
                    };
                    TrackSpentCurrency(eventArgs);

                }      

                // Checked independently of the Sell action, so one event can produce both a spend
                // and an income report.
                if (e.Source == IncomeSource.SELL)
                {
                    // Balances are read from the profile when the event is tracked and sent with
                    // both the income report and the analytics transaction.
                    int gemBalance = profile.GetCurrencyAmount(Currency.Type.Hard.ToString());
                    int goldBalance = profile.GetCurrencyAmount(Currency.Type.Soft.ToString());
                    int pvpBalance = profile.GetCurrencyAmount(Currency.Type.Pvp.ToString());
                    int guardianToken = profile.GetCurrencyAmount("GUARDIAN_TOKEN");
                    int energyBalance = profile.GetEnergyAmount(Energy.Type.Energy.ToString());
                    int pvpEnergyBalance = profile.GetEnergyAmount(Energy.Type.EnergyPVP.ToString());
                    int guildCoinbalance = profile.GetCurrencyAmount("GUILD_CURRENCY");
                    int commonDiscbalance = profile.GetCurrencyAmount("COMMON_DISC");
                    int rareDiscBalance = profile.GetCurrencyAmount("RARE_DISC");
                    int onyxShards = profile.GetCurrencyAmount("ONYX_SHARD");
                    int soulBalance = profile.GetCurrencyAmount("SOUL");
                    int heroicSoulBalance = profile.GetCurrencyAmount("HEROIC_SOUL");
                    int armyTokenBalance = profile.GetCurrencyAmount("ARMY_TOKEN");
                    int epicSoulBalance = profile.GetCurrencyAmount("EPIC_SOUL");
                    int refinedEpicSoulBalance = profile.GetCurrencyAmount("REFINED_EPIC_SOUL");


                    // One currency string is compared against each type, so only the amount for
                    // the matching currency gets the price and the rest stay 0. Example: currency
                    // "GUILD_CURRENCY" at price 40 gives guildCoinIncomeAmount 40 and 0 elsewhere.
                    int gemIncomeAmount = e.GetCurrency == Currency.Type.Hard.ToString() ? e.GetPrice : 0; //Diamond
                    int goldIncomeAmount = e.GetCurrency == Currency.Type.Soft.ToString() ? e.GetPrice : 0; //Gold
                    int pvpIncomeAmount = e.GetCurrency == Currency.Type.Pvp.ToString() ? e.GetPrice : 0; //PVP Coins
                    int energyIncomeAmount = e.GetCurrency == Energy.Type.Energy.ToString() ? e.GetPrice : 0;
                    int pvpEnergyIncomeAmount = e.GetCurrency == Energy.Type.EnergyPVP.ToString() ? e.GetPrice : 0;
                    int guildCoinIncomeAmount = e.GetCurrency == "GUILD_CURRENCY" ? e.GetPrice : 0;
                    int commonDiscIncomeAmount = e.GetCurrency == "COMMON_DISC" ? e.GetPrice : 0;
                    int rareDiscIncomeAmount = e.GetCurrency == "RARE_DISC" ? e.GetPrice : 0;
                    int armyTokenIncomeAmount = e.GetCurrency == "ARMY_TOKEN" ? e.GetPrice : 0;
                    int epicSoulIncomeAmount = e.GetCurrency == "EPIC_SOUL" ? e.GetPrice : 0;
                    int refinedEpicSoulIncomeAmount = e.GetCurrency == "REFINED_EPIC_SOUL" ? e.GetPrice : 0;

                    // No income or transaction is reported unless one of the amounts listed here
                    // is nonzero.
                    if (gemIncomeAmount != 0 || goldIncomeAmount != 0 || pvpIncomeAmount != 0 || energyIncomeAmount != 0 || guildCoinIncomeAmount != 0 || commonDiscIncomeAmount != 0 || rareDiscIncomeAmount != 0 || armyTokenIncomeAmount != 0 || epicSoulIncomeAmount != 0 || refinedEpicSoulIncomeAmount != 0)
                    {
                        string tleEventID = "";
                        if (goldIncomeAmount > 0)
                        {
                            // For gold income, the active TLE gold multiplier's id is attached to
                            // the report.
                            tleEventID = profile.GetCurrentTLEBoostActif(PlayerStats.Type.TLE_GOLD_MULTIPLIER);
                        }
                        else if (pvpIncomeAmount > 0 && tleEventID == "0")
                        {
                            tleEventID = profile.GetCurrentTLEBoostActif(PlayerStats.Type.TLE_DUELPTS_MULTIPLIER);
                        }
                        // Reports whether an ad reward multiplier is active on the profile.
                        YesNo arewardmultiplied = profile.IsAdRewardMultiplierActive() ? YesNo.YES : YesNo.NO;
                        // A null id is turned into an empty string before it is passed to tracking
                        // and to the transaction parameters.
                        if (tleEventID == null) {tleEventID = ""; }
                        TrackCurrencyIncomes(arewardmultiplied, "", commonDiscbalance, gearID, gemBalance, gemIncomeAmount, IncomeSource.UpgradePiedestal, 0, tempMissionName, tempMissionType, rareDiscBalance, onyxShards, goldBalance, goldIncomeAmount, energyBalance, energyIncomeAmount, pvpBalance, pvpIncomeAmount, pvpEnergyBalance, pvpEnergyIncomeAmount, guildCoinbalance, guildCoinIncomeAmount, 0, 0, 0, 0, 0, 0, 0, 0, tleEventID, "", 0);
                        // Builds and sends a SELL transaction to DeltaDNA. Any exception is
                        // swallowed, so an analytics failure does not stop the handler before the
                        // champion setup check.
                        try
                        {
                            GameEvent ec_event = new GameEvent("transaction");
                            Product _cost = new Product();
                            Product _reward = new Product();

                            // Each positive income amount is added under its own currency name.
                            // Disc, army token and soul incomes are not added here.
                            if (gemIncomeAmount > 0)
                            {
                                _cost.AddVirtualCurrency("HARD", "PREMIUM", gemIncomeAmount);
                            }

                            if (goldIncomeAmount > 0)
                            {
                                _cost.AddVirtualCurrency("GOLD", "PREMIUM", goldIncomeAmount);
                            }

                            if (energyIncomeAmount > 0)
                            {
                                _cost.AddVirtualCurrency("ENERGY", "PREMIUM", energyIncomeAmount);
                            }

                            if (pvpIncomeAmount > 0)
                            {
                                _cost.AddVirtualCurrency("PVP", "PREMIUM", pvpIncomeAmount);
                            }

                            if (pvpEnergyIncomeAmount > 0)
                            {
                                _cost.AddVirtualCurrency("ENERGY_PVP", "PREMIUM", pvpEnergyIncomeAmount);
                            }
                            if (guildCoinIncomeAmount > 0)
                            {
                                _cost.AddVirtualCurrency("GUILD_CURRENCY", "PREMIUM", guildCoinIncomeAmount);
                            }
                            // The reward side holds the sold gear as a single GEAR item keyed by
                            // gearID.
                            if (!(string.IsNullOrEmpty(gearID)))
                            {
                                _reward.AddItem(gearID, "GEAR", 1);
                            }

                            Transaction ec_transaction = new Transaction("SELL", "SALE", _cost, _reward);

                            ec_transaction.AddParam("missionName", tempMissionName.ToString());
                            ec_transaction.AddParam("mission_Type", tempMissionType.ToString());
                            ec_transaction.AddParam("tle_Event_ID", tleEventID);
                            ec_transaction.AddParam("userLevel", profile.GetPlayerLevel());
                            ec_transaction.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
                            ec_transaction.AddParam("commonDiscBalance", commonDiscbalance);
                            ec_transaction.AddParam("energyBalance", energyBalance);
                            ec_transaction.AddParam("gemBalance", gemBalance);
                            ec_transaction.AddParam("goldBalance", goldBalance);
                            ec_transaction.AddParam("guildCoinBalance", guildCoinbalance);
                            ec_transaction.AddParam("pvpCoinBalance", pvpBalance);
                            ec_transaction.AddParam("pvpEnergyBalance", pvpEnergyBalance);
                            ec_transaction.AddParam("rareDiscBalance", rareDiscBalance);
                            ec_transaction.AddParam("rareShardBalance", onyxShards);

                            // When no DDNA instance exists, the transaction is silently skipped.
                            DDNA.Instance?.RecordEvent(ec_transaction);

                        }

                        catch (Exception)
                        {
                        }


                    }
                }       

                // Equipped gear changes the hero's setup, so the owning hero's setup is tracked
                // too.
                if (gi.Equipped)
                {
                    HeroDef hero = profile.GetHero(gi.HeroUniqueID);
                    TrackChampionSetup(hero);
                }

            }
        }

        /// <summary>
        /// Server-side entry point that forwards the event with its FedID to the remote method
        /// below.
        /// </summary>
        private void OnCharacterOptions_Server(object sender, CharacterOptionsEventArgs e)
        {
            OnCharacterOptions(e, e.FedID);
        }
        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        private void OnCharacterOptions(CharacterOptionsEventArgs e, string fedId="")
        {
            // Same routing as OnInteractionGear: either forward over the matching player's TCP
            // channel or track locally.
            if (this.RemoteCall(false, fedId).ShouldInvoke)
            {
                this.RemoteCall().InvokeFor(World.Server?.Connections.FirstOrDefault(x => x.FedId == fedId)?.GetChannel(TransportProtocol.Tcp), e, null);
            }
            else
            {
                if (this.profile == null)
                    return;
                // Without a profile or a matching hero, nothing is tracked.
                HeroDef hd = profile.GetHero(e.HeroUID);
                if (hd == null)
                {
                    return;
                }
                Game.Tracking.ItemName champType = Game.Tracking.ItemName.undefined;
                int level = hd.DisplayLevel;
                int rank = hd.DisplayStar;
                // The champion type is parsed from "CHAMPIONS_" plus the uppercased hero id; for
                // example "knight" gives "CHAMPIONS_KNIGHT". If parsing fails, TryParse writes the
                // enum's default value into champType.
                Enum.TryParse<Game.Tracking.ItemName>("CHAMPIONS_" + hd.HeroID.ToUpper(), out champType);
                // The locked, shared and social avatar flags are sent as 1 or 0.
                TrackCharacterOptions(level, rank, champType , e.Locked ? 1 : 0, e.Shared ? 1 : 0, e.SocialAvatar ? 1 : 0);
            }
        }
        /// <summary>
        /// Forwards the item interaction with its FedID, following the same server-to-remote
        /// pattern as the gear and character handlers.
        /// </summary>
        private void OnInteractionItems_Server(object sender, InteractionItemEventArgs e)
        {
            OnInteractionItems(e, e.FedID);
        }
        #endregion
    }
}
