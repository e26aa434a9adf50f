/*
 * Holds the player profile's synced inventory and progression state (heroes, gear, outfits,
 * upgrade levels, boosts, pending reward choices) and answers queries derived from it. Replacing
 * the Heroes, Gear or Outfits list re-runs HeroDefChanged for every hero, so hero-derived data
 * follows the new lists. Upgrade bonuses are looked up by name and level in the MetaComponent
 * upgrades table, using the levels kept in UpgradeLevels, which has to be marked dirty by hand
 * after changes. Boost totals combine PlayerBoosts entries with time-limited boost events drawn
 * from GameTimeLimitedEvents. Moba availability combines MobaUnlocked, CRM flags and, on Android,
 * a gameplay switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Localization;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Tencent;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Game.Tracking;
using Game.DeltaDNA;
using Game.Weather;
using Ixtarex.Util;
using System.Linq;
using Ixtarex.Util.Analytics.Facebook;
using System.Threading.Tasks;
using System.Threading;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler
    {
        /// <summary>
        /// When RemoteRequest reports ShouldInvoke, the call goes out through InvokeAsync and this
        /// side leaves the counter untouched. Otherwise this side decrements
        /// ShowReviewPopUpCountdown and persists the change with PostTransaction.
        /// </summary>
        [Remote(
                RemoteAttribute.Permission.Authority,
                RemoteAttribute.Permission.Owner,
                true,
                false
            )]
        private async Task DecrementShowReviewPopUpCountdown(CancellationToken ct)
        {
            var ctx = this.RemoteRequest();
            if (ctx.ShouldInvoke)
            {
                await ctx.InvokeAsync(ct);
            }
            else
            {
                ShowReviewPopUpCountdown--;
                await PostTransaction(ct);
            }
        }
        /// <summary>
        /// Reports whether the review pop-up countdown has just reached zero, sending a decrement
        /// as a side effect on each call.
        /// </summary>
        public bool CanShowReviewPopUpCountdown()
        {
            // The decrement is fired without being awaited. On the local path the async method
            // runs synchronously up to its first await, so the decrement has already happened when
            // the comparison below runs. For example, a countdown of 1 becomes 0 and the call
            // returns true. The next call takes it to -1 and returns false, and from then on no
            // more decrements are sent.
            if (ShowReviewPopUpCountdown >= 0)
            {
                MoreAsync.FireAndForgetTask(DecrementShowReviewPopUpCountdown(CancellationToken));
            }
            return ShowReviewPopUpCountdown == 0;
        }

        [TemplateIgnore(false)]
        [SyncReliable]
        [Category("Profile")]
        public AdsReplacementUserDetails AdsReplacementUserDetails
        {
            get
            {
                return adsReplacementUserDetails;
            }
            set
            {
                NotifySet(ref adsReplacementUserDetails, value);
            }
        }

        /// <summary>
        /// The property and its backing field wantsNonDevErrorMessages are one flag under two
        /// names.
        /// </summary>
        [Category("Profile")]
        [SyncReliable]
        public bool WantsSimpleErrorMessages
        {
            get { return wantsNonDevErrorMessages; }
            set { NotifySet(ref wantsNonDevErrorMessages, value); }
        }

        /// <summary>
        /// Has no SyncReliable attribute, unlike PlayerStats below, so it is not part of the synced
        /// profile state.
        /// </summary>
        public PlayerStats SavedStats { get; set; } = new PlayerStats();

        [SyncReliable]
        [TemplateIgnore(true)]
        public PlayerStatsCombo PlayerStats { get; private set; } = new PlayerStatsCombo();

        [SyncReliable]
        [TemplateIgnore(false)]
        [Category("Profile")]
        public List<PlayerBoost> PlayerBoosts { get; private set; } = new List<PlayerBoost>();

        /// <summary>
        /// Maps the id to a stat type. Soft, Exp and Pvp need an exact match; Essence and
        /// AllMobaChampionsAvailable only need to appear as a substring. Any other id leaves the
        /// type as None. Matching PlayerBoosts percents are then summed and the event total is
        /// added. Example: two SoftCurrencyBoost entries of 10 and 20, with an in-progress boost
        /// event listing SoftCurrencyBoost at 20. The 20 entry is skipped, giving 10 plus whatever
        /// GetAllActiveTLEBoost returns for that type.
        /// </summary>
        public int GetBoost(string id)
        {
            int sum = 0;
            PlayerStats.Type type = Game.PlayerStats.Type.None;

            if (id == Currency.Type.Soft.ToString())
                type = Game.PlayerStats.Type.SoftCurrencyBoost;
            else if (id == Currency.Type.Exp.ToString())
                type = Game.PlayerStats.Type.XPBoost;
            else if (id == Currency.Type.Pvp.ToString())
                type = Game.PlayerStats.Type.PvpBoost;
            else if (id.Contains(Currency.Type.Essence.ToString()))
                type = Game.PlayerStats.Type.ElixirBoost;
            else if (id.Contains(Game.PlayerStats.Type.AllMobaChampionsAvailable.ToString()))
                type = Game.PlayerStats.Type.AllMobaChampionsAvailable;

            // Boost entries are matched by comparing their StatBoostType string with the enum
            // name.
            foreach (PlayerStatBoostModifier item in PlayerBoosts.Where(x => x.StatBoostType == type.ToString()))
            {
                // An entry is left out when HasActiveTLEBoostEvent finds an in-progress event
                // listing this type at exactly this percent.
                if (!HasActiveTLEBoostEvent(type, item.Percent))
                    sum += item.Percent;
            }

            sum += GetAllActiveTLEBoost(type);

            return sum;
        }
        /// <summary>
        /// Uses the same id-to-type mapping and exclusion rule as GetBoost, but keeps each percent
        /// as a separate list element instead of summing them.
        /// </summary>
        public List<int> GetBoostList(string id)
        {
            List<int> percentList = new List<int>();
            PlayerStats.Type type = Game.PlayerStats.Type.None;

            if (id == Currency.Type.Soft.ToString())
                type = Game.PlayerStats.Type.SoftCurrencyBoost;
            else if (id == Currency.Type.Exp.ToString())
                type = Game.PlayerStats.Type.XPBoost;
            else if (id == Currency.Type.Pvp.ToString())
                type = Game.PlayerStats.Type.PvpBoost;
            else if (id.Contains(Currency.Type.Essence.ToString()))
                type = Game.PlayerStats.Type.ElixirBoost;
            else if (id.Contains(Game.PlayerStats.Type.AllMobaChampionsAvailable.ToString()))
                type = Game.PlayerStats.Type.AllMobaChampionsAvailable;

            foreach (PlayerStatBoostModifier item in PlayerBoosts.Where(x => x.StatBoostType == type.ToString()))
            {
                if (!HasActiveTLEBoostEvent(type, item.Percent))
                    percentList.Add(item.Percent);
            }

            // Passes the list itself to the GetAllActiveTLEBoost overload, which works on the same
            // list instance that is returned.
            GetAllActiveTLEBoost(percentList, type);

            return percentList;
        }

        private void PropertyChanged_Heroes(object sender, PropertyChangedEventArgs e)
        {
        }

        void _heroes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// The setter acts only when NotifySet reports a change.
        /// </summary>
        [SyncReliable]
        [TemplateIgnore(false)]
        public List<HeroDef> Heroes
        {
            get { return _heroes; }
            private set
            {
                // The old list is captured before NotifySet overwrites _heroes, so that its
                // HeroDefChangedEvent handlers can still be detached.
                var oldHeroes = _heroes;
                if (NotifySet(ref _heroes, value))
                {
                    if (oldHeroes != null)
                    {
                        oldHeroes.ForEach( x => x.HeroDefChangedEvent -= HeroDefChanged);
                    }
                    if (_heroes != null)
                    {
                        // Each new hero is subscribed and then given one immediate HeroDefChanged
                        // call, so derived data is refreshed without waiting for the hero to raise
                        // its own event.
                        _heroes.ForEach(x =>
                        {
                            x.HeroDefChangedEvent += HeroDefChanged;
                            HeroDefChanged(x, EventArgs.Empty);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Manual dirty mode means in-place edits are not synced by themselves; each mutation has
        /// to call SetComponentPropertyDirty, as IncreasePlayerHeroMaxCountUpgradeLevel does.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
        public Dictionary<string , int> UpgradeLevels { get; set; } = new Dictionary<string, int>();

        // The player's chats need their first start: the hub's refresh starts them once the chat is unlocked.
        [TemplateIgnore(true)]
        public bool ChatNeedsRefresh { get; set; } = true;

        #region Loadout

        [SyncReliable]
        [TemplateIgnore(false)]
        public Dictionary<string, Loadout> LoadoutInfos { get; private set; } = new Dictionary<string, Loadout>();

        /// <summary>
        /// Replacing the gear list with a non-null list re-runs HeroDefChanged for every hero, so
        /// hero data reflects the new gear. Assigning null does not trigger that refresh.
        /// </summary>
        [TemplateIgnore(false)]
        [SyncReliable]
        public List<GearInstance> Gear
        {
            get { return gear; }
            private set
            {
                var oldGear = gear;
                if (NotifySet(ref gear, value))
                {
                    if (gear != null)
                    {
                        Heroes?.ForEach( x => HeroDefChanged(x, EventArgs.Empty));
                    }
                }
            }
        }

        private void Gear_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        #endregion Loadout

        /// <summary>
        /// Returns only the base limit from gearDataComponent; unlike MaxHeroes, no upgrade bonus
        /// is added.
        /// </summary>
        public int MaxGear
        {
            get
            {
                return gearDataComponent.GetBaseGearInventoryLimit();
            }
        }

        /// <summary>
        /// Counts gear instances that IsUnassigned reports as not assigned.
        /// </summary>
        public int UnequippedGearCount
        {
            get
            {
                return Gear.Count(x => x.IsUnassigned());
            }
        }

        /// <summary>
        /// Outside a PC dev build this always returns true; on a PC dev build it follows
        /// checkItemOverflow.
        /// </summary>
        public bool CheckForItemOverflow() { if (!GameUtil.IsPcDev()) { return true; } return checkItemOverflow; }

        /// <summary>
        /// Sums, for every upgrade whose key contains "ShopInventory", the bonus of its current
        /// level. For example, a ShopInventory upgrade at level 2 whose level-2 row has Bonus 5
        /// contributes 5. MaxHeroes adds this total to the base hero limit.
        /// </summary>
        public int GetHeroSlotsBonus()
        {
            int value = 0;

            foreach (var tempPair in UpgradeLevels)
            {
                if (tempPair.Key.Contains("ShopInventory"))
                {
                    value += GetUpgradeBonus(tempPair.Key, tempPair.Value);
                }
            }

            return value;
        }

        /// <summary>
        /// Returns what the next level of a known upgrade would add. Unknown ids return 0 and,
        /// unlike GetPlayerUpgradeLevel, do not create an entry.
        /// </summary>
        public int GetUpgradeBonusDelta(string id)
        {
            if (UpgradeLevels.ContainsKey(id))
                return GetUpgradeBonusDelta(id, UpgradeLevels[id] + 1);

            return 0;
        }

        /// <summary>
        /// Reading a missing name inserts it at level 0. That insert does not mark UpgradeLevels
        /// dirty.
        /// </summary>
        public int GetPlayerUpgradeLevel(string name)
        {
            if (!UpgradeLevels.ContainsKey(name))
                UpgradeLevels[name] = 0;

            return UpgradeLevels[name];
        }
        /// <summary>
        /// Runs only on the server, and raises the level only while it is below the cap that
        /// GameCrmComponent gives for this player and upgrade.
        /// </summary>
        public void IncreasePlayerHeroMaxCountUpgradeLevel(string name)
        {
            if (!World.IsServer())
                return;

            int maxLevel = GameCrmComponent.GetUpgradeMaxLevel(this, name);
            // The GetPlayerUpgradeLevel call also guarantees the key exists, so the increment on
            // the next line cannot hit a missing key.
            if (GetPlayerUpgradeLevel(name) < maxLevel)
            {
                UpgradeLevels[name]++;
                // Needed because UpgradeLevels uses manual dirty mode; without this call the new
                // level would not be synced.
                World.Synchronization.SetComponentPropertyDirty(this, "UpgradeLevels");
            }
        }

        /// <summary>
        /// Returns the Bonus of the row whose UpgradeLevel equals level exactly. It returns 0 when
        /// the upgrade name, its table, or that row is missing.
        /// </summary>
        public int GetUpgradeBonus(string id, int level)
        {
            InventoryUpgrades u = World.GetGlobalComponent<MetaComponent>().GetUpgradesTable().Find(x => x.Name == id);
            if (u == null || u.InventoryUpgradeTable == null)
            {
                return 0;
            }

            InventoryUpgradeRow row = u.InventoryUpgradeTable.Find(x => x.UpgradeLevel == level);

            return row?.Bonus ?? 0;
        }

        /// <summary>
        /// Returns the bonus at level minus the bonus at level - 1, treating a missing row as 0 and
        /// clamping a negative difference to 0. Example: level 3 has Bonus 15 and level 2 has Bonus
        /// 10, giving 5. If the level-2 row is missing the result is 15. If level 2 had Bonus 20,
        /// the result would be 0.
        /// </summary>
        public int GetUpgradeBonusDelta(string id, int level)
        {
            InventoryUpgrades u = World.GetGlobalComponent<MetaComponent>().GetUpgradesTable().Find(x => x.Name == id);
            if (u == null || u.InventoryUpgradeTable == null)
            {
                return 0;
            }

            InventoryUpgradeRow row = u.InventoryUpgradeTable.Find(x => x.UpgradeLevel == level);
            InventoryUpgradeRow prevRow = u.InventoryUpgradeTable.Find(x => x.UpgradeLevel == level - 1);

            int prevBonus = prevRow?.Bonus ?? 0;
            int bonus = row?.Bonus ?? 0;
            if (prevBonus <= bonus)
                return bonus - prevBonus;
            else
                return 0;
        }

        /// <summary>
        /// Returns the table row for the player's next level (current + 1). It returns null when
        /// the player is at or above the CRM cap, when the upgrade or its table is missing, or when
        /// no row has that level.
        /// </summary>
        public InventoryUpgradeRow GetAvailableUpgradeForPlayer(string id)
        {
            // As a side effect this inserts a level-0 entry for an id the player has not seen
            // before.
            int playerLevel = GetPlayerUpgradeLevel(id);

            int maxLevel = GameCrmComponent.GetUpgradeMaxLevel(this, id);

            if (playerLevel >= maxLevel)
                return null;

            InventoryUpgrades u = World.GetGlobalComponent<MetaComponent>().GetUpgradesTable().Find(x => x.Name == id);

            if (u == null || u.InventoryUpgradeTable == null)
                return null;

            InventoryUpgradeRow row =
                u.InventoryUpgradeTable.Find(x => x.UpgradeLevel == playerLevel + 1);

            return row;
        }

        /// <summary>
        /// Example: a base limit of 30 plus a ShopInventory bonus of 5 gives 35.
        /// </summary>
        public int MaxHeroes
        {
            get
            {
                return gearDataComponent.GetBaseHeroInventoryLimit() + GetHeroSlotsBonus();
            }
        }

        [SyncReliable]
        [TemplateIgnore(false)]
        public List<OutfitDef> Outfits
        {
            get { return _outfits; }
            private set
            {
                // The hero refresh runs only when NotifySet reports that the value actually
                // changed.
                if (NotifySet(ref _outfits, value))
                {
                    // Notify all heroes the gear has changed.
                    Heroes?.ForEach(x => HeroDefChanged(x, EventArgs.Empty));
                }
            }
        }

        [SyncReliable]
        [TemplateIgnore(false)]
        public MissionState PreMissionState
        {
            get { return _missionState; }
            private set { NotifySet(ref _missionState, value); }
        }

        /// <summary>
        /// Maps an outer string key to an inner map from string key to Difficulty. Browsable(false)
        /// hides it from property-grid style editors.
        /// </summary>
        [SyncReliable]
        [TemplateIgnore(false)]        
        [Browsable(false)]                
        public Dictionary<string, Dictionary<string, Difficulty>> LastDifficulty { get; set;} = new Dictionary<string, Dictionary<string, Difficulty>>();

        [SyncReliable]
        [TemplateIgnore(false)]
        public List<string> UniqueIaps { get; private set; } = new List<string>();

        public DateTime LastLogin { get; set; }
        public DateTime CreatedDate { get; set; }

        [SyncReliable]
        [TemplateIgnore(true)]
        public bool ShowAgeBlock { get; set; }

        /// <summary>
        /// Has no backing field on the profile; both get and set go through the global
        /// GamePreferencesComponent.
        /// </summary>
        [TemplateIgnore(true)]
        public bool CheatModeRequested
        {
            get
            {
                return World.GetGlobalComponent<GamePreferencesComponent>().ShowSomething;
            }
            set
            {
                World.GetGlobalComponent<GamePreferencesComponent>().ShowSomething = value;
            }
        }

        public bool IsFakeDeveloper { get; set; }

        public bool ShowCheatMenus
        {
            // Both conditions are required: a developer who has not requested cheat mode sees no
            // cheat menus.
            get { return IsDeveloper && CheatModeRequested; }
        }

        #region TLE

        public DateTime LastBoostCheck { get; set; }
        public event EventHandler<CurrencyChangedEventArgs> OnCurrencyChanged;
        public event EventHandler<EnergyChangedEventArgs> OnEnergyChanged;
        public event EventHandler<EnergyChangedEventArgs> OnEnergySpent;
        /// <summary>
        /// The add and remove accessors are empty, so handlers attached to this event are dropped
        /// and never stored.
        /// </summary>
        public event EventHandler<BuyItemEventArgs> OnBuyItem
        {
            add { }
            remove { }
        }
        public event EventHandler<HeroLevelUpEventArgs> OnHeroLevelUp;
        public event EventHandler<HeroAddXPEventArgs> OnHeroAddedXP;
        public event EventHandler<PlayerLevelUpEventArgs> OnPlayerLevelUp;
        public event EventHandler<EventArgs> PlayerProfileUpdate;
        public event EventHandler<EventArgs> ItemPurchasedInInbox;
        public event EventHandler<EventArgs> InboxRefreshed;
        public event EventHandler<EventArgs> TutorialSectionSyncAttempt;
        public event EventHandler<EventArgs> SocialRefreshed;
        public event EventHandler<CrmStandardData> CrmStandardDataReloaded;
        public event EventHandler<ShowRewardsEventArgs> OnArenaListCleared;
        public event EventHandler PendingRewardChoiceAvailableEvent;
        public event HeroesStatsRefreshedDelegate OnHeroesStatsRefreshed;

        /// <summary>
        /// Has no initializer, so it stays null until it is assigned.
        /// </summary>
        [SyncReliable]
        public Dictionary<string, SocialChest> SocialChests { get; set; }

        /// <summary>
        /// Uses manual dirty mode; PendingRewardChoicesCollectionChanged marks it dirty on the
        /// server after each collection change.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
        public SynchronizationFriendlyList<PendingRewardChoice> PendingRewardChoices
        {
            get { return _pendingRewardChoices; }
            set
            {
                // The collection handler is moved from the old list to the new one, so only the
                // current list raises notifications.
                if (_pendingRewardChoices != value)
                {
                    if (_pendingRewardChoices != null)
                    {
                        _pendingRewardChoices.CollectionChanged -= PendingRewardChoicesCollectionChanged;
                    }
                    _pendingRewardChoices = value;
                    if (_pendingRewardChoices != null)
                    {
                        _pendingRewardChoices.CollectionChanged += PendingRewardChoicesCollectionChanged;
                        // On a client, a non-empty list arriving through assignment raises no
                        // CollectionChanged of its own. A synthetic Add carrying a snapshot of
                        // every item is replayed so that PendingRewardChoiceAvailableEvent still
                        // fires.
                        if (!World.IsServer() && _pendingRewardChoices.Count > 0)
                        {
                            PendingRewardChoicesCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _pendingRewardChoices.ToList()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises PendingRewardChoiceAvailableEvent after any change that leaves at least one
        /// choice, including removals that leave items behind. On the server it also marks the
        /// property dirty for sync.
        /// </summary>
        private void PendingRewardChoicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_pendingRewardChoices.Count > 0)
            {
                PendingRewardChoiceAvailableEvent?.Invoke(this, EventArgs.Empty);
            }
            if (World.IsServer())
            {
                World.Synchronization.SetComponentPropertyDirty(this, "PendingRewardChoices");
            }
        }

        [Browsable(false)]
        MetaComponent metaComponent { get; set; }

        [TemplateIgnore(false)]        
        public DateTime TowerSeasonEnd { get; private set; }

        GameDatabase gameDatabase;

        public GameDatabase GetGameDatabase() { return gameDatabase; }

        /// <summary>
        /// Returns events of type T ordered by ascending EndDate, or an empty sequence when
        /// GameTimeLimitedEvents is null. The query is lazy and is evaluated again on each
        /// enumeration.
        /// </summary>
        public IEnumerable<T> GetAllEvents<T>() where T : GameTimeLimitedEvent
        {
            return GameTimeLimitedEvents?
                .Select(tle => tle.Event).Where(tleEvent => tleEvent is T)
                .OrderBy(tleEvent => tleEvent.EndDate)
                .Cast<T>()
                ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Filters GetAllEvents by IsInProgress against the current World, keeping the EndDate
        /// order.
        /// </summary>
        public IEnumerable<T> GetInProgressEvents<T>() where T : GameTimeLimitedEvent
        {
            return this.GetAllEvents<T>().Where(x => x.IsInProgress(World)).Cast<T>();
        }

        /// <summary>
        /// Filters GetAllEvents by IsFinished against the current World, keeping the EndDate order.
        /// </summary>
        public IEnumerable<T> GetFinishedEvents<T>() where T : GameTimeLimitedEvent
        {
            return this.GetAllEvents<T>().Where(x => x.IsFinished(World)).Cast<T>();
        }

        /// <summary>
        /// If several events share an id, the one with the earliest EndDate wins, because of the
        /// ordering in GetAllEvents. Returns null when no event matches.
        /// </summary>
        public T GetEventById<T>(string id) where T : GameTimeLimitedEvent
        {
            return GetAllEvents<T>().FirstOrDefault(x => x.Id == id);
        }

        #endregion

        /// <summary>
        /// Drops both the Dungeon and Mission scenario entries, then installs a fresh, empty
        /// AllScenarios for Mission only; Dungeon is not recreated.
        /// </summary>
        internal void MigrateToUpdate6()
        {
            Scenarios.Remove(LevelType.Dungeon.ToString());
            Scenarios.Remove(LevelType.Mission.ToString());

            Scenarios[LevelType.Mission.ToString()] = new AllScenarios();
        }

        /// <summary>
        /// Builds an inbox message from three localization keys, attaches a reward of 1000 Hard
        /// currency with source NEW_ADVENTURE_GIFT, and appends it to inboxMessages.
        /// </summary>
        internal void SendMigrateToUpdate6Gift()
        {
            var inboxItemTitle = new InboxMessage.LocInfo("menu.inbox_message_story_reset_title");
            var inboxItemSubTitle = new InboxMessage.LocInfo("menu.inbox_message_story_reset_subtitle");
            var inboxItemMessage = new InboxMessage.LocInfo("menu.inbox_message_story_reset_desc");

            var inboxMessage = new InboxMessage(
                            InboxMessage.Category.Inbox,
                            inboxItemTitle,
                            inboxItemSubTitle,
                            inboxItemMessage,
                            InboxMessage.Sender.Ixtarex.ToString());

            inboxMessage.Rewards.Add(new CurrencyReward() { Id = Currency.Type.Hard.ToString(), Amount = 1000, Source = IncomeSource.NEW_ADVENTURE_GIFT });

            inboxMessages.Add(inboxMessage);
        }

        /// <summary>
        /// Returns false when there is no CRM or when its CRMComponent is not a GameCrmComponent.
        /// </summary>
        public bool IsAdsReplacementEnabled()
        {
            return (World.CRM?.GetUserComponent<CRMComponent>() as GameCrmComponent)?.IsAdsReplacementEnabled() ?? false;
        }

        /// <summary>
        /// Requires both MobaUnlocked and the CRM moba flag; a missing CRM counts as disabled.
        /// </summary>
        public bool IsMobaEnabled()
        {
            bool mobaEvent = (World.CRM?.GetUserComponent<CRMComponent>() as GameCrmComponent)?.IsMobaEnabled() ?? false;

            // On Android, GameplayComponent.EnableMoba has to be true as well.
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
            {
                bool value = GameplayComponent.EnableMoba;
                return MobaUnlocked && mobaEvent && value;
            }

            return MobaUnlocked && mobaEvent;
        }

        /// <summary>
        /// Requires the CRM to report moba as both enabled and always active, together with
        /// MobaUnlocked. Android adds the same EnableMoba check as IsMobaEnabled.
        /// </summary>
        public bool IsMobaAlwaysActive()
        {
            GameCrmComponent crmComp = World.CRM?.GetUserComponent<CRMComponent>() as GameCrmComponent;
            bool mobaAlwaysSafe = crmComp?.IsMobaEnabled() == true && (crmComp?.IsMobaAlwaysActive() ?? false);

            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
            {
                bool value = GameplayComponent.EnableMoba;
                return MobaUnlocked && mobaAlwaysSafe && value;
            }

            return MobaUnlocked && mobaAlwaysSafe;
        }

        /// <summary>
        /// Looks only at the first TimeLimitedMobaEvent in list order (the "is var tle" pattern
        /// always matches). Returns true when that event is in progress and its StartDate is not
        /// later than the server time.
        /// </summary>
        public bool HasActiveMobaEvent()
        {
            var mobaEventData = GameTimeLimitedEvents.Where(gameEventData => gameEventData.Event is TimeLimitedMobaEvent
                    && (gameEventData.Event as TimeLimitedMobaEvent) is var tle).FirstOrDefault();

            if (mobaEventData != null && mobaEventData.Event.IsInProgress(World) && mobaEventData.Event.StartDate <= GetServerTime())
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the EndDate of the first moba event when it is in progress. Otherwise it returns
        /// DateTime.MaxValue, meaning no end date.
        /// </summary>
        public DateTime GetActiveMobaEventEndDate()
        {
            var mobaEventData = GameTimeLimitedEvents.Where(gameEventData => gameEventData.Event is TimeLimitedMobaEvent
                    && (gameEventData.Event as TimeLimitedMobaEvent) is var tle).FirstOrDefault();
            if (mobaEventData != null && mobaEventData.Event.IsInProgress(World))
                return mobaEventData.Event.EndDate;
            else
                return DateTime.MaxValue;
        }

        /// <summary>
        /// Returns the StartDate of the first moba event when it has neither started nor finished.
        /// Otherwise it returns DateTime.MaxValue.
        /// </summary>
        public DateTime GetNextMobaEventStartDate()
        {
            var mobaEventData = GameTimeLimitedEvents.Where(gameEventData => gameEventData.Event is TimeLimitedMobaEvent
                    && (gameEventData.Event as TimeLimitedMobaEvent) is var tle).FirstOrDefault();
            if (mobaEventData != null && !mobaEventData.Event.IsInProgress(World) && !mobaEventData.Event.IsFinished(World))
                return mobaEventData.Event.StartDate;
            else
                return DateTime.MaxValue;
        }

        /// <summary>
        /// Registers every in-progress calendar event that has a Days value with the daily login
        /// reward component. Events whose Days is null are skipped.
        /// </summary>
        public void AddCalendarDefinition(DailyLoginRewardComponent dailyLoginRewardComponent)
        {
            var inProgressCalendarEvents = this.GetInProgressEvents<TimeLimitedCalendarEvent>();
            if (inProgressCalendarEvents == null)
                return;

            inProgressCalendarEvents.ForEach(x =>
                {
                    if (x.Days != null)
                        dailyLoginRewardComponent.AddCalendarDefinition(this, x);
                });
        }

        #region BOOSTS
        /// <summary>
        /// Takes the first boost event in list order that lists the type and, when percent is
        /// given, lists it at exactly that percent. That event is returned only if it is in
        /// progress; otherwise the result is null, even if a later matching event is in progress.
        /// </summary>
        TimeLimitedBoostEvent GetActiveTLEBoostEvent(PlayerStats.Type type, int? percent = null)
        {
            var boostEventData = GameTimeLimitedEvents.Where(gameEventData => gameEventData.Event is TimeLimitedBoostEvent
                 && (gameEventData.Event is TimeLimitedBoostEvent tle
                     ? percent == null
                         ? tle.Boosts.ContainsKey(type.ToString())
                         : tle.Boosts.ContainsKey(type.ToString()) && tle.Boosts[type.ToString()] == percent
                     : false)).FirstOrDefault();

            return boostEventData != null && boostEventData.Event.IsInProgress(World)
                ? boostEventData.Event as TimeLimitedBoostEvent
                : null;
        }

        /// <summary>
        /// Collects every in-progress boost event in list order, whatever stats it boosts.
        /// </summary>
        public List<TimeLimitedBoostEvent> GetAllActiveTLEBoostEvent()
        {
            List<TimeLimitedBoostEvent> events = new List<TimeLimitedBoostEvent>();
            foreach (var item in GameTimeLimitedEvents)
            {
                if (item.Event is TimeLimitedBoostEvent && item.Event.IsInProgress(World))
                {
                    events.Add(item.Event as TimeLimitedBoostEvent);
                }
            }
            return events;
        }
        
        /// <summary>
        /// GetBoost and GetBoostList use this with a percent to decide whether a PlayerBoosts entry
        /// is left out of their results.
        /// </summary>
        public bool HasActiveTLEBoostEvent(PlayerStats.Type type, int? percent = null)
        {
            return GetActiveTLEBoostEvent(type, percent) != null ? true : false;
        }
        #endregion BOOSTS
    }
}
