/*
 * A debug cheat tab builds a panel of buttons and numeric steppers and wires each button's
 * TouchEnd to a handler. The handlers call the profile, gameplay, inventory, challenge or tutorial
 * bridges, push a debug menu, or rewrite local-storage history lists. Init caches the bridges and
 * creates every control, and RegisterEventListeners and UnregisterEventListeners dereference those
 * button fields, so they need Init to have run. Server requests are bracketed by a named Throbber
 * transaction, and the completion callback ends it with the same name. Toggle buttons show their
 * state through a label and a blue or red background, refreshed after each change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Debug.Controls;
using UserInterface.Menus.Guild;
using UserInterface.Menus.Shop;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Display;
using System.Linq;
using Tween = Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.Debug.Cheat
{
    /// <summary>
    /// Tab container whose content area (mc_content) holds the button holder and the four stepper
    /// panels. Destroy clears that area.
    /// </summary>
    public class QualityAssuranceTab : ContainerBase
    {
        /// <summary>
        /// Bridges fetched once in Init and reused by the handlers. Other handlers look bridges up
        /// again through Root.GetBridge on each call.
        /// </summary>
        private InventoryBridge _inventoryBridge;
        private PlayerProfileBridge _profileBridge;
        private MissionBridge _missionBridge;

        /// <summary>
        /// Lays out the buttons made through CreateItem. The tab keeps a reference to each returned
        /// button so it can attach and detach its handler and relabel it later.
        /// </summary>
        private CheatButtonHolder mc_buttonHolder;
        private SimpleButton btn_eloPlus;
        private SimpleButton btn_eloMinus;
        private SimpleButton btn_eloReset;
        private SimpleButton btn_narrativeReset;
        private SimpleButton btn_reddotHistoryReset;
        private SimpleButton btn_resetAll;
        private SimpleButton btn_mission;
        private SimpleButton btn_tutorialCheat;
        private SimpleButton btn_dayPlus;
        private SimpleButton btn_dayMinus;
        private SimpleButton btn_changeName;
        private SimpleButton btn_skipProgression;
        private SimpleButton btn_resetProgression;
        private SimpleButton btn_toggleMOBA;
        private SimpleButton btn_language;
        private SimpleButton btn_welcomeRedirection;
        private SimpleButton btn_chestTimerReset;
        private SimpleButton btn_stringId;
        private SimpleButton btn_randomLoot;
        private SimpleButton btn_guild;
        private SimpleButton btn_guildinfo;
        private SimpleButton btn_fontTest;
        private SimpleButton btn_sellAllGear;

        /// <summary>
        /// Each stepper has an Apply button added as its child, so the button's X and Y are
        /// relative to the stepper and it moves with the stepper.
        /// </summary>
        private NumericUpDown cmp_playerLevelUpDown;
        private SimpleButton btn_levelApply;

        private NumericUpDown cmp_pveEnergyUpDown;
        private SimpleButton btn_pveEnergyApply;

        private NumericUpDown cmp_pvpEnergyUpDown;
        private SimpleButton btn_pvpEnergyApply;

        private NumericUpDown cmp_snkEnergyUpDown;
        private SimpleButton btn_snkEnergyApply;

        public QualityAssuranceTab()
        {
            // Display-object name, set in the constructor so it exists before Init runs.
            Name = "mc_qaTab";
        }

        protected override void Init()
        {
            base.Init();

            // Bridges are cached before any control is built, because the random-loot label below
            // already reads _profileBridge.Profile.
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _missionBridge = Root.GetBridge<MissionBridge>();
            _profileBridge = Root.GetBridge<PlayerProfileBridge>();

            // The holder sits at (40, 250) inside mc_content. It is added to the content area
            // before any item is created.
            mc_buttonHolder = new CheatButtonHolder()
            {
                Name = "mc_buttonHolder",
                X = 40,
                Y = 250
            };

            mc_content.AddChild(mc_buttonHolder);
            // The missions, MOBA and string ID buttons get no label here.
            // RefreshToggleMissionDisplay, RefreshToggleMOBADisplay and
            // RefreshToggleStringIDDisplay set their labels and backgrounds after all buttons
            // exist.
            btn_resetAll = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_resetAll", "Reset Account");
            btn_mission = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_missions");
            btn_narrativeReset = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_narrativeReset", "Reset Narrative");
            btn_reddotHistoryReset = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_reddotHistoryReset", "Reset RedDotHistory");
            btn_toggleMOBA = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_toggleMOBA");
            // The language code is read once, when the label is built. This tab does not relabel
            // the button after the ChangeLanguage menu is used.
            btn_language = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_language", "LOC: " + LocalizationManager.CurrentLanguage.LanguageCode);

            btn_eloPlus = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_eloPlus", "Elo +50");
            btn_eloMinus = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_eloMinus", "Elo -50");
            btn_eloReset = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_eloReset", "Reset Elo to 1000");
            btn_tutorialCheat = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_tutorialCheat", "Tutorial Cheat");
            // The label shows the weekday a press would reach: server time shifted by DebugDay
            // minus one. For example, with DebugDay 0 on a Wednesday, this shows Tuesday and the
            // plus button shows Thursday.
            btn_dayMinus = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_dayMinus", "-1 day (" + (Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime().AddDays(Root.GetBridge<GameplayBridge>().DebugDay - 1).DayOfWeek).ToString() + ")");
            btn_dayPlus = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_dayPlus", "+1 day (" + (Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime().AddDays(Root.GetBridge<GameplayBridge>().DebugDay + 1).DayOfWeek).ToString() + ")");
            btn_changeName = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_changeName", "Change Name");
            btn_skipProgression = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_skipProgression", "Skip Progression");
            btn_resetProgression = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_sresetProgression", "reset Progression");
            btn_welcomeRedirection = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_welcomeRedirection", "Welcome Redirection");
            btn_chestTimerReset = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_chestTimerReset", "Chest Timer Reset");
            btn_stringId = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_stringId");
            // The label reflects the profile's current debug loot type at build time.
            // RandomLootTouchEndHandler changes the type, and OnRandomLootChanged later rewrites
            // this label.
            btn_randomLoot = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_randomLoot", "RandomLoot:" + _profileBridge.Profile.DebugRandomLootType.ToString());

            btn_guild = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_guild", "Guild");
            btn_guildinfo = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_guildINfo", "Guild Info");
            btn_fontTest = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_fontTest", "Font Test");

            btn_sellAllGear = mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_sellAllGear", "Sell All Gear");

            // These three calls must follow the CreateItem calls, because each one writes the
            // Label and background of a button created above.
            RefreshToggleMissionDisplay();
            RefreshToggleMOBADisplay();
            RefreshToggleStringIDDisplay();

            // The stepper starts at the player's current level, so pressing Apply without changing
            // it sends the present level back to DebugAddPlayerLevel.
            cmp_playerLevelUpDown = new NumericUpDown(1, 99, 1, "Player Level", Root.GetBridge<PlayerProfileBridge>().GetPlayerLevel())
            {
                Name = "cmp_playerLevelUpDown",
                ScaleX = 0.75f,
                ScaleY = 0.75f,
                X = 1800,
                Y = 350,
            };
            mc_content.AddChild(cmp_playerLevelUpDown);

            btn_levelApply = new SimpleButton(commonButton.btn_large);
            btn_levelApply.Name = "btn_levelApply";
            btn_levelApply.Label = "Apply";
            btn_levelApply.ScaleX = 0.7f;
            btn_levelApply.ScaleY = 0.7f;
            // Setting X to minus half the button's width places the button's middle on the
            // stepper's horizontal origin. Y = 80 puts it below the stepper's own content.
            btn_levelApply.X = -(btn_levelApply.Width * 0.5f);
            btn_levelApply.Y = 80;
            cmp_playerLevelUpDown.AddChild(btn_levelApply);

            // The PVE stepper starts at the current "Energy" amount. PveEnergyApplyTouchEndHandler
            // sends the difference from that amount, not the raw stepper value.
            cmp_pveEnergyUpDown = new NumericUpDown(0, 999, 1, "PVE Energy", Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount("Energy"))
            {
                Name = "cmp_pveEnergyUpDown",
                ScaleX = 0.75f,
                ScaleY = 0.75f,
                X = 1800,
                Y = 650,
            };
            mc_content.AddChild(cmp_pveEnergyUpDown);

            // This button's X is taken from btn_levelApply's width. Both buttons are built from
            // the same asset at the same scale.
            btn_pveEnergyApply = new SimpleButton(commonButton.btn_large)
            {
                Name = "btn_pveEnergyApply",
                Label = "Apply",
                ScaleX = 0.7f,
                ScaleY = 0.7f,
                X = -(btn_levelApply.Width * 0.5f),
                Y = 80
            };
            cmp_pveEnergyUpDown.AddChild(btn_pveEnergyApply);


            // The PVP stepper sits 300 units below the PVE one in the same column and starts at
            // the current "EnergyPVP" amount.
            cmp_pvpEnergyUpDown = new NumericUpDown(0, 999, 1, "PVP Energy", Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount("EnergyPVP"))
            {
                Name = "cmp_pvpEnergyUpDown",
                ScaleX = 0.75f,
                ScaleY = 0.75f,
                X = 1800,
                Y = 950,
            };
            mc_content.AddChild(cmp_pvpEnergyUpDown);

            btn_pvpEnergyApply = new SimpleButton(commonButton.btn_large)
            {
                Name = "btn_pvpEnergyApply",
                Label = "Apply",
                ScaleX = 0.7f,
                ScaleY = 0.7f,
                X = -(btn_levelApply.Width * 0.5f),
                Y = 80
            };
            cmp_pvpEnergyUpDown.AddChild(btn_pvpEnergyApply);

            // The SNK stepper sits at the same height as the PVP one, 400 units to its left. It
            // starts at the current "EnergySNK" amount.
            cmp_snkEnergyUpDown = new NumericUpDown(0, 999, 1, "SNK Energy", Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount("EnergySNK"))
            {
                Name = "cmp_snkEnergyUpDown",
                ScaleX = 0.75f,
                ScaleY = 0.75f,
                X = 1400,
                Y = 950,
            };
            mc_content.AddChild(cmp_snkEnergyUpDown);

            btn_snkEnergyApply = new SimpleButton(commonButton.btn_large);
            btn_snkEnergyApply.Name = "btn_snkEnergyApply";
            btn_snkEnergyApply.Label = "Apply";
            btn_snkEnergyApply.ScaleX = 0.7f;
            btn_snkEnergyApply.ScaleY = 0.7f;
            // Centered from its own width, the same way btn_levelApply is.
            btn_snkEnergyApply.X = -(btn_snkEnergyApply.Width * 0.5f);
            btn_snkEnergyApply.Y = 80;
            cmp_snkEnergyUpDown.AddChild(btn_snkEnergyApply);
        }

        protected override void Destroy()
        {
            // Children of the content area are detached before the base teardown runs.
            mc_content.RemoveAllChildren();
            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            // Base listeners are registered first, then one TouchEnd handler per button. Each line
            // here has a matching removal in UnregisterEventListeners, so add and remove handlers
            // in pairs.
            base.RegisterEventListeners();
            btn_mission.TouchEnd += MissionBtnTouchEndHandler;
            btn_eloPlus.TouchEnd += EloPlusBtnTouchEndHandler;
            btn_eloMinus.TouchEnd += EloMinusBtnTouchEndHandler;
            btn_eloReset.TouchEnd += EloResetBtnTouchEndHandler;
            btn_toggleMOBA.TouchEnd += ToggleMobaTouchEndHandler;
            btn_language.TouchEnd += LanguageTouchEndHandler;
            btn_tutorialCheat.TouchEnd += TutorialCheatTouchEndHandler;
            btn_dayMinus.TouchEnd += DayMinusTouchEndHandler;
            btn_dayPlus.TouchEnd += DayPlusTouchEndHandler;
            btn_changeName.TouchEnd += ChangeNameTouchEndHandler;
            btn_skipProgression.TouchEnd += SkipProgressionTouchEndHandler;
            btn_resetProgression.TouchEnd += ResetProgressionTouchEndHandler;
            btn_welcomeRedirection.TouchEnd += WelcomeRedirectionTouchEndHandler;
            btn_chestTimerReset.TouchEnd += ChestResetTouchEndHandler;
            btn_levelApply.TouchEnd += LevelApplyTouchEndHandler;
            btn_pveEnergyApply.TouchEnd += PveEnergyApplyTouchEndHandler;
            btn_pvpEnergyApply.TouchEnd += PvpEnergyApplyTouchEndHandler;
            btn_snkEnergyApply.TouchEnd += SnkEnergyApplyTouchEndHandler;
            btn_narrativeReset.TouchEnd += NarrativeResetTouchEndHandler;
            btn_reddotHistoryReset.TouchEnd += RedDotResetTouchEndHandler;
            btn_resetAll.TouchEnd += ResetAllTouchEndHandler;
            btn_stringId.TouchEnd += StringIdTouchEndHandler;
            btn_randomLoot.TouchEnd += RandomLootTouchEndHandler;

            btn_guild.TouchEnd += GuildTouchEndHandler;
            btn_guildinfo.TouchEnd += GuildInfoTouchEndHandler;
            btn_fontTest.TouchEnd += FontTestTouchEndHandler;
            btn_sellAllGear.TouchEnd += SellAllGearTouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            // Every subscription made in RegisterEventListeners is removed here, so the buttons
            // keep no delegates pointing at this tab after it is torn down.
            base.UnregisterEventListeners();

            btn_mission.TouchEnd -= MissionBtnTouchEndHandler;
            btn_eloPlus.TouchEnd -= EloPlusBtnTouchEndHandler;
            btn_eloMinus.TouchEnd -= EloMinusBtnTouchEndHandler;
            btn_eloReset.TouchEnd -= EloResetBtnTouchEndHandler;
            btn_toggleMOBA.TouchEnd -= ToggleMobaTouchEndHandler;
            btn_language.TouchEnd -= LanguageTouchEndHandler;
            btn_tutorialCheat.TouchEnd -= TutorialCheatTouchEndHandler;
            btn_dayMinus.TouchEnd -= DayMinusTouchEndHandler;
            btn_dayPlus.TouchEnd -= DayPlusTouchEndHandler;
            btn_changeName.TouchEnd -= ChangeNameTouchEndHandler;
            btn_skipProgression.TouchEnd -= SkipProgressionTouchEndHandler;
            btn_resetProgression.TouchEnd -= ResetProgressionTouchEndHandler;
            btn_welcomeRedirection.TouchEnd -= WelcomeRedirectionTouchEndHandler;
            btn_chestTimerReset.TouchEnd -= ChestResetTouchEndHandler;
            btn_levelApply.TouchEnd -= LevelApplyTouchEndHandler;
            btn_pveEnergyApply.TouchEnd -= PveEnergyApplyTouchEndHandler;
            btn_pvpEnergyApply.TouchEnd -= PvpEnergyApplyTouchEndHandler;
            btn_snkEnergyApply.TouchEnd -= SnkEnergyApplyTouchEndHandler;
            btn_narrativeReset.TouchEnd -= NarrativeResetTouchEndHandler;
            btn_reddotHistoryReset.TouchEnd -= RedDotResetTouchEndHandler;
            btn_resetAll.TouchEnd -= ResetAllTouchEndHandler;
            btn_stringId.TouchEnd -= StringIdTouchEndHandler;
            btn_randomLoot.TouchEnd -= RandomLootTouchEndHandler;

            btn_guild.TouchEnd -= GuildTouchEndHandler;
            btn_guildinfo.TouchEnd -= GuildInfoTouchEndHandler;
            btn_fontTest.TouchEnd -= FontTestTouchEndHandler;
            btn_sellAllGear.TouchEnd -= SellAllGearTouchEndHandler;
        }

        /// <summary>
        /// async void handler: the touch event does not wait for the sale, and the "DebugSellAll"
        /// throbber covers the await.
        /// </summary>
        private async void SellAllGearTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("DebugSellAll", null, true);
            // Selects only gear whose HeroUniqueID is zero or less and materializes the instances
            // into a list before the request. The request is cancelled through the world's token.
            await Root.Profile.SellMultipleGearTask(Stage.World.CancellationToken, Root.Profile.Gear.Where(x => x.HeroUniqueID <= 0).Select(x => x.Instance).ToList());
            Root.GetControl<Throbber>().TransactionEnd("DebugSellAll");
        }

        private void FontTestTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Opens the font test menu on top of the current menu stack.
            Root.MenuStack.Push(typeof(FontTest));
        }

        private void GuildInfoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(GuildInfo));
        }

        private void GuildTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The type is written with its full Menus.Guild path so it is not confused with the
            // Guild namespace brought in by the using directive.
            Root.MenuStack.Push(typeof(Menus.Guild.Guild));
        }

        private void RandomLootTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Each press moves one step through the cycle None, FIRST, SECOND, THIRD, EPIC and
            // back to None. A value outside these five is left as it is, but the throbber and
            // the delayed relabel still run.
            switch (Root.GetBridge<PlayerProfileBridge>().Profile.DebugRandomLootType)
            {
                case RandomLootType.None:
                    Root.GetBridge<PlayerProfileBridge>().Profile.DebugSetRandomLootGiverType(RandomLootType.RANDOM_LOOT_TYPE_FIRST);
                    break;
                case RandomLootType.RANDOM_LOOT_TYPE_FIRST:
                    Root.GetBridge<PlayerProfileBridge>().Profile.DebugSetRandomLootGiverType(RandomLootType.RANDOM_LOOT_TYPE_SECOND);
                    break;
                case RandomLootType.RANDOM_LOOT_TYPE_SECOND:
                    Root.GetBridge<PlayerProfileBridge>().Profile.DebugSetRandomLootGiverType(RandomLootType.RANDOM_LOOT_TYPE_THIRD);
                    break;
                case RandomLootType.RANDOM_LOOT_TYPE_THIRD:
                    Root.GetBridge<PlayerProfileBridge>().Profile.DebugSetRandomLootGiverType(RandomLootType.RANDOM_LOOT_TYPE_EPIC);
                    break;
                case RandomLootType.RANDOM_LOOT_TYPE_EPIC:
                    Root.GetBridge<PlayerProfileBridge>().Profile.DebugSetRandomLootGiverType(RandomLootType.None);
                    break;
                default:
                    break;
            }
            // The throbber starts after the profile call and stays up until OnRandomLootChanged
            // ends the same "CheatRandomLoot" transaction.
            Root.GetControl<Throbber>().TransactionBegin("CheatRandomLoot");

            // The 2000 delay passes before the label is rewritten. The label then shows whatever
            // type the profile reports at that moment.
            Tween.DelayedCall(2000, OnRandomLootChanged);
        }

        void OnRandomLootChanged(object param)
        {
            // By the time the delay ends, the tab may no longer be on stage. In that case the
            // method returns before touching the label or the throbber.
            if (Stage == null || Root == null)
                return;

            // The new text uses the prefix "Loot:", while Init builds it with "RandomLoot:". Once
            // relabelled, the button keeps the shorter prefix.
            btn_randomLoot.Label = "Loot:" + Root.GetBridge<PlayerProfileBridge>().Profile.DebugRandomLootType.ToString();

            Root.GetControl<Throbber>().TransactionEnd("CheatRandomLoot");
        }

        private void ResetAllTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The UI root is hidden first, then the narrative and red-dot histories are cleared
            // and saved. After that, achievements and the local profile are reset, and the online
            // profile reset runs last.
            Root.Visible = false;

            // These handlers are called directly with the original sender and touch event. They
            // ignore both, so any arguments would do.
            NarrativeResetTouchEndHandler(sender, touchEvent);

            RedDotResetTouchEndHandler(sender, touchEvent);

            Root.GetBridge<ChallengeBridge>().DebugResetAchievements();

            _inventoryBridge.DebugResetLocalProfile();

            PlayerProfileComponent.ResetOnlineProfile();
        }

        private void RedDotResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Each history key is overwritten with an empty list instead of being removed. Readers
            // of these keys then find an empty history rather than no entry.
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_LOOT_TABLE", new List<string>());
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_SCENARIO_DIFFICULTY", new List<string>());
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_SCENARIO_MISSION", new List<string>());
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_DAILY_DUNGEON", new List<string>());
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_MONTHLY_TOWER", new List<string>());

            // Nothing written through SetData above is persisted until Save is called.
            LocalStorageManager.Save();
        }

        private void NarrativeResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Clears only the narrative history. The full reset also calls this, and
            // ResetProgressionTouchEndHandler clears the same key itself.
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_NARRATIVE", new List<string>());

            LocalStorageManager.Save();
        }

        private void ChestResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Passes 10 to the profile bridge's chest-timer reset. What the number controls is
            // decided inside the bridge.
            _profileBridge.DebugResetChestTimer(10);
        }

        private void ChangeNameTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The debug layer is hidden so the name menu is visible. The code expects the push to
            // make ChangeName the focused menu, because it casts that menu and sets fields on it
            // right away.
            TutorialBridge bridge = Root.GetBridge<TutorialBridge>();
            Root.LayerDebug.Visible = false;
            Root.MenuStack.Push(typeof(ChangeName));
            ChangeName changeNameMenu = Root.GetFocusedMenu() as ChangeName;
            // The menu submits through the tutorial bridge's name-change transaction and reports
            // the outcome to SetPlayerNameCallback.
            changeNameMenu.Callback = SetPlayerNameCallback;
            changeNameMenu.TransactionFunction = bridge.TutorialChangePlayerName;
            // Exceptions from the tutorial bridge are shown on the pop-up layer.
            bridge.RegisterExceptionTarget(Root.LayerPopUps);
        }

        private void SetPlayerNameCallback(PlayerProfileComponent.ChangePlayerNameResponse obj)
        {
            // A TIMEOUT status shows the timeout alert and passes along the response's
            // TimeoutHandled. OK hides the debug layer again. Any other status shows the profanity
            // error alert.
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                Root.LayerDebug.Visible = false;
            }
            else
            {
                Root.GetControl<GenericAlert>().Alert("menu.error_changeName_profanity_body", "menu.error_changeName_profanity_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
            }
        }

        private async void ResetProgressionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The button is passed to the throbber along with the transaction name. Every path
            // below ends the "resetProgression" transaction exactly once.
            Root.GetControl<Throbber>().TransactionBegin("resetProgression", btn_resetProgression);

            // A fresh CancellationToken cannot be cancelled, so this reset always runs to
            // completion or throws. If it throws, the histories are not cleared, the throbber ends
            // and the unknown-error alert shows.
            try
            {
                await Root.Profile.DebugResetProgressionTask(new System.Threading.CancellationToken());
            }
            catch
            {
                Root.GetControl<Throbber>().TransactionEnd("resetProgression");
                Root.UnknownAlert();
                return;
            }

            // Six histories are cleared: narrative plus the five keys that
            // RedDotResetTouchEndHandler also clears. This happens only after the server reset
            // succeeded.
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_NARRATIVE", new List<string>());
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_LOOT_TABLE", new List<string>());
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_SCENARIO_DIFFICULTY", new List<string>());
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_SCENARIO_MISSION", new List<string>());
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_DAILY_DUNGEON", new List<string>());
            LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_MONTHLY_TOWER", new List<string>());

            LocalStorageManager.Save();

            Root.GetControl<Throbber>().TransactionEnd("resetProgression");
        }

        private void SkipProgressionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(SkipProgression));
        }

        private void WelcomeRedirectionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(WelcomeRedirection));
        }

        private void TutorialCheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // A fresh TutorialCheat is created and added as a child of this tab on each press.
            // Nothing here removes an earlier instance.
            TutorialCheat tutorialCheat = new TutorialCheat()
            {
                Name = "ui_tutorialCheat",
            };
            AddChild(tutorialCheat);
            tutorialCheat.Show();
        }

        private void LanguageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(ChangeLanguage));
        }

        private void StringIdTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The flag is flipped first so the refresh shows the new state. Pressing twice returns
            // it to where it started.
            DebugTweakers.ShowStringID = !DebugTweakers.ShowStringID;
            RefreshToggleStringIDDisplay();
        }

        private void ToggleMobaTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Same toggle-then-refresh pattern as the string ID button, applied to the MOBA debug
            // flag.
            DebugTweakers.TurnOnDebugMobaMenu = !DebugTweakers.TurnOnDebugMobaMenu;
            RefreshToggleMOBADisplay();
        }

        private void RecallConfirmationHandler(object sender, PopUpAnswer args)
        {
            // Only a Confirm answer resets anything. The null-conditional calls skip the resets if
            // Root, the challenge bridge or the inventory bridge is missing.
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                Root?.GetBridge<ChallengeBridge>()?.DebugResetAchievements();
                _inventoryBridge?.DebugResetLocalProfile();
            }
        }

        private void LevelApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The stepper's value is cast to int and sent. AddPlayerLevelCallbackHandler ends
            // "CheatLevelModifier" when the request completes.
            Root.GetControl<Throbber>().TransactionBegin("CheatLevelModifier");
            _profileBridge.DebugAddPlayerLevel((int)cmp_playerLevelUpDown.Value, AddPlayerLevelCallbackHandler);
        }

        private void PveEnergyApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("CheatEnergy");
            // The stepper holds a target amount, so the handler sends target minus current. With
            // 30 energy and a stepper value of 100, it adds 70. With a value of 10, it adds -20.
            int wCurrentAmount = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount("Energy");
            _profileBridge.DebugAddCurrency("Energy", (int)cmp_pveEnergyUpDown.Value - wCurrentAmount, OnEnergyAdded);
        }

        void OnPveEnergyAdded(UserInterfaceRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("CheatEnergy");
        }

        private void PvpEnergyApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("CheatEnergy");
            // The PVP stepper follows the same target-minus-current rule for the "EnergyPVP"
            // currency.
            int wCurrentAmount = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount("EnergyPVP");
            _profileBridge.DebugAddCurrency("EnergyPVP", (int)cmp_pvpEnergyUpDown.Value - wCurrentAmount, OnEnergyAdded);
        }

        private void SnkEnergyApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("CheatEnergy");
            // The SNK stepper follows the same target-minus-current rule for the "EnergySNK"
            // currency.
            int wCurrentAmount = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount("EnergySNK");
            _profileBridge.DebugAddCurrency("EnergySNK", (int)cmp_snkEnergyUpDown.Value - wCurrentAmount, OnEnergyAdded);
        }

        /// <summary>
        /// Callback shared by the three energy Apply handlers. All of them use the "CheatEnergy"
        /// transaction name, so one completion ends whichever of them began it.
        /// </summary>
        private void OnEnergyAdded(UserInterfaceRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("CheatEnergy");
        }

        private void AddPlayerLevelCallbackHandler(UserInterfaceRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("CheatLevelModifier");
        }

        private void DayMinusTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Server time is read once and both labels are derived from it, so they use the same
            // base time after DebugDay changes.
            DateTime lTime = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();

            // DebugDay is lowered by one day. From 0, it becomes -1, so the minus label then shows
            // server time minus two days and the plus label shows server time itself.
            Root.GetBridge<GameplayBridge>().DebugDay = Root.GetBridge<GameplayBridge>().DebugDay - 1;
            btn_dayMinus.Label = "-1 day (" + (lTime.AddDays(Root.GetBridge<GameplayBridge>().DebugDay - 1).DayOfWeek).ToString() + ")";
            btn_dayPlus.Label = "+1 day (" + (lTime.AddDays(Root.GetBridge<GameplayBridge>().DebugDay + 1).DayOfWeek).ToString() + ")";
        }

        private void DayPlusTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            DateTime lTime = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();

            // DebugDay is raised by one day. From 0, it becomes 1, so the minus label shows
            // today's weekday and the plus label shows the weekday two days ahead.
            Root.GetBridge<GameplayBridge>().DebugDay = Root.GetBridge<GameplayBridge>().DebugDay + 1;
            btn_dayMinus.Label = "-1 day (" + (lTime.AddDays(Root.GetBridge<GameplayBridge>().DebugDay - 1).DayOfWeek).ToString() + ")";
            btn_dayPlus.Label = "+1 day (" + (lTime.AddDays(Root.GetBridge<GameplayBridge>().DebugDay + 1).DayOfWeek).ToString() + ")";
        }

        private void EloPlusBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The "add" mode with 50 shifts Elo by that amount. The minus button sends "add" with
            // -50, and the reset button sends "set" with 1000.
            _profileBridge.DebugModifyElo("add", 50);
        }

        private void EloMinusBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            _profileBridge.DebugModifyElo("add", -50);
        }

        private void EloResetBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            _profileBridge.DebugModifyElo("set", 1000);
        }

        private void MissionBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("CheatProgressionUnlock");
            // The current unlocked flag from the profile bridge is sent to the gameplay bridge.
            // The button's label is updated only in the callback, once the request completes.
            Root.GetBridge<GameplayBridge>().DebugUnlockMissions(_profileBridge.Profile.DebugProgressionUnlocked, OnDebugUnlockMissions);
        }

        private void OnDebugUnlockMissions(UserInterfaceRequestResponse obj)
        {
            // The label is refreshed from the profile before the throbber ends, so it already
            // shows the state reported after the request.
            RefreshToggleMissionDisplay();
            Root.GetControl<Throbber>().TransactionEnd("CheatProgressionUnlock");
        }

        private void RefreshToggleMOBADisplay()
        {
            if (DebugTweakers.TurnOnDebugMobaMenu)
            {
                btn_toggleMOBA.Label = "MOBA: Enabled";
                // The enabled branch swaps in the blue background and does nothing more. The
                // disabled branch also scales the background to 0.8 and calls RefreshTextDisplay.
                btn_toggleMOBA.AddBackground(commonButton.btn_large_blue, false, true);
            }
            else
            {
                btn_toggleMOBA.Label = "MOBA: Disabled";
                btn_toggleMOBA.AddBackground(commonButton.btn_large_red, false, true);
                btn_toggleMOBA.AssetBackground.ScaleX = btn_toggleMOBA.AssetBackground.ScaleY = 0.8f;
                btn_toggleMOBA.RefreshTextDisplay();
            }
        }

        private void RefreshToggleStringIDDisplay()
        {
            if (DebugTweakers.ShowStringID)
            {
                btn_stringId.Label = "String ID: On";
                // Same two-state display as the MOBA toggle, driven by DebugTweakers.ShowStringID.
                btn_stringId.AddBackground(commonButton.btn_large_blue, false, true);
            }
            else
            {
                btn_stringId.Label = "String ID: Off";
                btn_stringId.AddBackground(commonButton.btn_large_red, false, true);
                btn_stringId.AssetBackground.ScaleX = btn_stringId.AssetBackground.ScaleY = 0.8f;
                btn_stringId.RefreshTextDisplay();
            }
        }

        private void RefreshToggleMissionDisplay()
        {
            // The state is read from the gameplay bridge's Profile. MissionBtnTouchEndHandler
            // reads the same flag name from _profileBridge.Profile when sending.
            if (Root.GetBridge<GameplayBridge>().Profile.DebugProgressionUnlocked)
            {
                btn_mission.Label = "Progression: Unlocked";
                btn_mission.AddBackground(commonButton.btn_large_blue, false, true);
            }
            else
            {
                btn_mission.Label = "Progression: Locked";
                btn_mission.AddBackground(commonButton.btn_large_red, false, true);
                btn_mission.AssetBackground.ScaleX = btn_mission.AssetBackground.ScaleY = 0.8f;
                btn_mission.RefreshTextDisplay();
            }
        }
    }
}
