/*
 * Manages the player profile's roster and resources: currency and energy balances, player level,
 * the hero and gear inventories, and named team loadouts. Energy is kept per id as an EnergyData
 * holding an amount and a LastUpdate timestamp. The energy methods move that timestamp so that
 * elapsed refill time carries over when the amount changes. Heroes and gear take their instance
 * ids from the same InventoryInstanceGenerator counter. Loadouts store those hero instance ids,
 * and RemoveHero strips a removed hero's id from every loadout. OnStop and OnDestroy detach the
 * event handlers, dispose the timers and save the local profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Game.Tracking;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
    {
        #region Component
        /// <summary>
        /// Handlers are detached only when the component was initialized. The China-only handlers
        /// are removed under the same World.IsChina() test that guards them here. The local profile
        /// is saved last, after base.OnStop has run.
        /// </summary>
        public override void OnStop()
        {
            if (IsInitialized)
            {
                if (World.CRM != null)
                {
                    World.CRM.ComponentAdded -= CrmRefreshedCalendar;
                    if (World.IsChina())
                        World.CRM.ComponentAdded -= CrmRefreshedAdsReplacement;
                }

                // A direct cast, so a CRM user component of another type throws
                // InvalidCastException. A null result passes through as null and skips the block.
                var crm = (GameCrmComponent)World.CRM?.GetUserComponent<CRMComponent>(FedId);
                if (crm != null)
                {
                    crm.Initialized -= CrmInitializedCalendar;
                    if (World.IsChina())
                        crm.Initialized -= CrmInitializedAdsReplacement;
                }

                var store = World.CRM?.GetUserComponent<IapStoreComponent>(FedId);
                if (store != null)
                {
                    store.PurchaseCompleted -= IapStore_PurchaseCompleted;
                    store.GoogleRedeemCode -= IapStore_GoogleRedeemCodeClaimed;
                }

                if (World.Messaging != null)
                {
                    var messaging = World.Messaging.GetUserComponent<MessagingSessionComponent>(FedId);
                    // The handler is a method of inboxComponent, so it needs inboxComponent to be
                    // set. It is detached from both the Signal and the Http transport.
                    if (messaging != null && inboxComponent != null)
                    {
                        messaging.GetTransport(MessagingTransportType.Signal).MessageReceived -= inboxComponent.InboxMessage_MessageReceived;
                        messaging.GetTransport(MessagingTransportType.Http).MessageReceived -= inboxComponent.InboxMessage_MessageReceived;
                    }
                }

                if (World.IsServer())
                {
                    var loc = World.EnumerateActiveComponents<GameLocalizationComponent>().FirstOrDefault();
                    if (loc != null)
                    {
                        loc.LanguageChangedEvent -= OnLanguageChanged;
                    }
                }
            }

            // This sits outside the IsInitialized check, so the level-up handler is removed on
            // every stop.
            OnPlayerLevelUp -= CheckRivalUnlockAtPlayerLevelUp;

            fightManager = null;
            gameplayComponent = null;
            base.OnStop();

            SaveLocalProfile();
        }

        /// <summary>
        /// Each timer is disposed through a null-conditional call and then set to null, so a second
        /// call skips it. The WillLinkAccount handler is removed only on a client.
        /// </summary>
        protected override void OnDestroy()
        {
            if (World.IsServer())
            {
                World.Server.ResumingServer -= PlayerProfile_ResumingServer;
            }

            resetChampionLendingTimer?.Dispose();
            resetChampionLendingTimer = null;
            nextRivalTimer?.Dispose();
            nextRivalTimer = null;
            RegisterRequestShouldContinue(false);

            if (!World.IsServer())
            {
                World.Authentication.WillLinkAccount -= Authentication_WillLinkAccount;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// The base handler always runs, but nothing below reacts until Created is true. XP and
        /// AchievementSection changes raise PlayerProfileUpdate, and AutoSave changes restart the
        /// autosave timer. A ChangeDatacenter change starts SetDatacenterAndNotifyUser without
        /// awaiting it.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (!Created)
                return;

            switch (propertyName)
            {
                case nameof(XP):
                case nameof(AchievementSection):
                    PlayerProfileUpdate?.Invoke(this, new EventArgs());
                    break;
                case nameof(AutoSave):
                    ResetAutoSaveTimer();
                    break;
                case nameof(ChangeDatacenter):
                    if (World.IsServer == false)
                        MoreAsync.FireAndForgetTask(SetDatacenterAndNotifyUser(ChangeDatacenter));
                    break;
            }
        }
        #endregion

        #region Currency
        #region Get
        /// <summary>
        /// A null, empty or unknown id reads as 0, so a missing currency counts the same as an
        /// empty one.
        /// </summary>
        public int GetCurrencyAmount(string id)
        {
            return (!string.IsNullOrEmpty(id) && Currencies.ContainsKey(id)) ? Currencies[id] : 0;
        }
        #endregion

        /// <summary>
        /// Each entry is checked on its own, and an empty cost dictionary passes because All is
        /// true on an empty sequence.
        /// </summary>
        public bool HasEnoughCurrencies(Dictionary<string, int> cost)
        {
            return cost.All(x => HasEnoughCurrency(x.Key, x.Value));
        }
        public bool HasEnoughCurrency(CurrencyCost cost)
        {
            return HasEnoughCurrency(cost.Id, cost.Amount);
        }
        public bool HasEnoughCurrency(string id, int quantity)
        {
            // The Free currency passes for any quantity. Any other id must exist in Currencies, so
            // an unknown id fails even for a quantity of 0. Example: a balance of 50 passes a cost
            // of 50 but not 51.
            if (id == Currency.Type.Free.ToString()) return true;
            return !string.IsNullOrEmpty(id) && Currencies.ContainsKey(id) && Currencies[id] >= quantity;
        }

        /// <summary>
        /// Each entry goes through AddCurrency with the same source, one after another.
        /// </summary>
        public void AddCurrencies(Dictionary<string, int> currencies, IncomeSource source)
        {
            currencies.ForEach(x => AddCurrency(x.Key, x.Value, source));
        }
        #endregion

        #region Level
        /// <summary>
        /// The level is derived from the stored xp and is 0 while metaComponent is null.
        /// </summary>
        public int GetPlayerLevel()
        {
            return metaComponent != null ? metaComponent.GetPlayerLevelByExp(xp) : 0;
        }

        /// <summary>
        /// Passes the level below the current one, so this is the XP span of the step that reached
        /// the current level. Example: at level 5 it returns GetExpToNextLevel(4). Unlike
        /// GetPlayerLevel, both these methods need metaComponent to be set.
        /// </summary>
        public int GetPlayerExpToCurrentLevel()
        {
            return metaComponent.GetExpToNextLevel(GetPlayerLevel() - 1);
        }

        public int GetPlayerExpToNextLevel()
        {
            return metaComponent.GetExpToNextLevel(GetPlayerLevel());
        }
        #endregion

        #region Energy
        /// <summary>
        /// Ids containing "EventEnergy" use their own cap and get no EnergyBonus. For other ids a
        /// negative level cap falls back to the current amount before the bonus is added. Example:
        /// cap 60 with bonus 10 gives 70. Cap -1 with amount 25 and bonus 10 gives 35.
        /// </summary>
        public int GetMaxEnergyById(string id)
        {
            if (id.Contains("EventEnergy"))
                return GetEventEnergyCap(id);

            var LevelCap = metaComponent.GetMaxEnergyByLevel(GetPlayerLevel(), id);
            if (LevelCap < 0)
                LevelCap = GetEnergyAmount(id);
            return LevelCap + PlayerStats.EnergyBonus;
        }

        public bool IsEnergyFull(string id)
        {
            return GetEnergyAmount(id) >= GetMaxEnergyById(id);
        }

        /// <summary>
        /// Only raises the amount to the cap and stamps it with server time. An amount already at
        /// or above the cap is left unchanged.
        /// </summary>
        public void ResetEnergy(string id)
        {
            EnsureServerOrClientOffline();
            int currentEnery = GetEnergyAmount(id);
            int maxEnergy = GetMaxEnergyById(id);
            if (currentEnery < maxEnergy)
            {
                Energies[id].Set(maxEnergy, GetServerTime());
            }
        }

        /// <summary>
        /// Sets the exact quantity, even above the cap or lower than now. An unknown id is ignored.
        /// </summary>
        public void ResetEnergy(string id, int quantity)
        {
            EnsureServerOrClientOffline();
            if (Energies.ContainsKey(id))
            {
                Energies[id].Set(quantity, GetServerTime());
            }
        }

        /// <summary>
        /// Returns zero when the energy is full or the id is unknown. Otherwise it returns the time
        /// left in the current refill interval. Example: interval 300 s with 700 s since LastUpdate
        /// gives 700 % 300 = 100, so 200 s remain.
        /// </summary>
        public TimeSpan GetEnergyTimer(string id)
        {
            if (IsEnergyFull(id) || !Energies.ContainsKey(id))
            {
                return new TimeSpan();
            }
            var data = Energies.GetValueOrDefault(id, null);
            if (data == null)
            {
                return new TimeSpan();
            }
            var refillTime = (int)GetEnergy(id).GetRefillIntervalInSeconds();
            int nextRefillDelay = refillTime - ((int)(GetServerTime() - data.LastUpdate).TotalSeconds % refillTime);

            return new TimeSpan(0, 0, nextRefillDelay);
        }

        /// <summary>
        /// A missing id is first created with amount 0, which also means TryGetValue below always
        /// finds an entry. The result is floored at 0. Gains above the cap are trimmed unless
        /// canOverflow is set. Action points count a quantity of 0 as gaining.
        /// </summary>
        public void AddEnergy(string id, int quantity, SpendAction action, IncomeSource source, LevelType lvlType, string mission, string scenario, bool canOverflow = false)
        {
            EnsureServerOrClientOffline();

            // This is a fallback Energy cost in case the actual energy cost is not present in Energies
            if (!Energies.ContainsKey(id))
            {
                Energies[id] = new EnergyData(0, GetServerTime());
            }

            // Take server time for the logic inside this function
            var dateTime = GetServerTime();
            EnergyData energyData;
            Energies.TryGetValue(id, out energyData);

            var previousValue = GetEnergyAmount(id, dateTime);
            var maxEnergy = GetMaxEnergyById(id);
            var resultingValue = previousValue + quantity;
            if (resultingValue < 0)
            {
                resultingValue = 0;
            }

            // If energy is not full base the timer on the refresh cycle and next refill time
            var timestamp = dateTime;
            // While energy is below the cap, the new timestamp is moved back by the part of the
            // interval that has already elapsed, so the next refill keeps its schedule. Example:
            // interval 300 s and 700 s since LastUpdate give a shift of 100, so the next point
            // still comes in 200 s.
            if (previousValue < maxEnergy)
            {
                var refillTime = (int)GetEnergy(id).GetRefillIntervalInSeconds();
                var shift = (int)(dateTime - energyData.LastUpdate).TotalSeconds % refillTime;
                timestamp = timestamp.AddSeconds(-shift);
            }
            energyData.Set(resultingValue, timestamp);

            // Handling energy trimming
            if (quantity > 0)
            {
                if (GetEnergyAmount(id, dateTime) > maxEnergy && !canOverflow)
                {
                    energyData.Set(maxEnergy, dateTime);
                }
            }
            else if (quantity < 0)
            {
                // if energy got spent and the energy was at max capacity
                var notTrimmedValue = previousValue + quantity;
                // When spending from a full or overflowed amount, the untrimmed result is stored
                // with the current time. The refill countdown starts from the moment the amount
                // drops below the cap.
                if (previousValue >= maxEnergy && notTrimmedValue < maxEnergy)
                {
                    energyData.Set(notTrimmedValue, dateTime);
                }
            }

            var newEnergy = GetEnergyAmount(id);

            // The event fires only if the amount actually changed. Its Delta is the real change
            // after the floor and trimming, which can differ from quantity.
            if (previousValue != newEnergy)
            {
                OnEnergyChanged?.Invoke(this, new EnergyChangedEventArgs()
                    {ChangedEnergy = id, Delta = newEnergy - previousValue, Source = source, Action = action, LvlType = lvlType, Mission = mission, Scenario = scenario});
            }

            if (quantity < 0) UpdateActionPoints(PointActions.SpendingEnergy, id, quantity);
            else UpdateActionPoints(PointActions.GainingEnergy, id, quantity);
        }

        /// <summary>
        /// Without enough energy the call fails, unless the tutorial's StartingStep is valid; in
        /// that case all remaining energy is spent instead. The achievement and the spent-currency
        /// tally see only positive amounts. OnEnergySpent reports -quantity even when the stored
        /// amount did not change.
        /// </summary>
        public bool SpendEnergy(string id, int quantity, SpendAction action, LevelType lvlType, string mission, string scenario)
        {
            if (!HasEnoughEnergy(id, quantity))
            {
                // A missing TutorialComponent counts as not valid, so the spend is refused.
                if (!(World.GetGlobalComponent<TutorialComponent>()?.IsValideStep(TutorialSection.StartingStep) ?? false))
                    return false;

                quantity = GetEnergyAmount(id);
                UpdateActionPoints(PointActions.SpendingEnergy, id, quantity);
            }
            EnsureServerOrClientOffline();

            if (quantity > 0)
            {
                OnGenericAchievement?.Invoke(this, "SPEND_ENERGY", (uint)quantity);

                UpdateSpentCurrencies(id, quantity);
            }
            AddEnergy(id, -quantity, action, IncomeSource.TRACKING_TODO, lvlType, mission, scenario);

            OnEnergySpent?.Invoke(this, new EnergyChangedEventArgs()
                {ChangedEnergy = id, Delta = -quantity, Action = action, Source = IncomeSource.TRACKING_TODO, LvlType = lvlType, Mission = mission, Scenario = scenario});

            return true;
        }
        #endregion

        #region Others
        public void ApplyPlayername()
        {
            // Only a null wanted name falls back to "Guest"; an empty string is kept as it is.
            PlayerName = wantedPlayername ?? "Guest";
        }

        public void EnsureServerOrClientOffline()
        {
        }

        /// <summary>
        /// Moves every energy's LastUpdate back by the given seconds and keeps its stored amount,
        /// so the refill code sees that much more elapsed time.
        /// </summary>
        public void SkipTime(int seconds)
        {
            EnsureServerOrClientOffline();

            foreach (var energyData in Energies.Values)
            {
                // An energy never stamped is anchored at server time first, because subtracting
                // from DateTime.MinValue would throw ArgumentOutOfRangeException.
                var lastEnergyTimestamp = energyData.LastUpdate == DateTime.MinValue ? GetServerTime() : energyData.LastUpdate;
                energyData.Set(energyData.LastUpdatedAmount, lastEnergyTimestamp - TimeSpan.FromSeconds(seconds));
            }
        }
        #endregion

        #region Gear Management
        /// <summary>
        /// Gear and heroes both draw instance ids from this counter through a post-increment, so
        /// they share one id sequence.
        /// </summary>
        public int InventoryInstanceGenerator { get; set; }

        /// <summary>
        /// Add a gear to the profile
        /// </summary>
        /// <param name="gearInstance">Gear to add</param>
        public void AddGear(GearInstance gearInstance)
        {
            // Make sure gear being added has proper data (not using Invalid or Random stat type)
            EnsureServerOrClientOffline();

            // A main stat of type Invalid or Random throws before any id is assigned or any gear
            // is added.
            if (gearInstance.MainStats.Type == GearStatsType.Invalid ||
                gearInstance.MainStats.Type == GearStatsType.Random)
            {
                throw new Exception(string.Format(
                    "WARNING: Adding a gear with a main stat of type {0}.",
                    gearInstance.MainStats.Type));
            }

            // New instance = next id
            if (gearInstance.Instance == -1)
            {
                // An Instance of -1 means no id has been assigned yet. Gear that already has an id
                // keeps it.
                gearInstance.Instance = InventoryInstanceGenerator++;
            }

            gearInstance.IsNew = true;
            Gear.Add(gearInstance);
        }

        public void AddGear(GearSetData.Type gearSet, GearStatsType mainStatsType, int slotIndex, int star, Rarity.Type rarity)
        {
            EnsureServerOrClientOffline();
            var gear = gearDataComponent.GenerateGear(gearSet, mainStatsType, slotIndex, star, rarity, false);
            AddGear(gear);
        }

        /// <summary>
        /// The generated gear is returned but not added to the profile. Given substats overwrite
        /// existing ones by position, and any extra ones are appended. LevelUpGear runs
        /// zeroBasedLevel - 1 times. Example: 4 gives three level-ups, while 0 or 1 gives none.
        /// </summary>
        public GearInstance GenerateFakeGear(GearSetData.Type gearSet, GearStatsType mainStatsType, int slotIndex, int star, Rarity.Type rarity, int zeroBasedLevel, List<GearStatsType> substats)
        {
            var gear = gearDataComponent.GenerateGear(gearSet, mainStatsType, slotIndex, star, rarity, false);

            // Write the actual substats after the traits
            if (substats != null && substats.Count > 0)
            {
                for (int i = 0; i < substats.Count; i++)
                {
                    var inc = gearDataComponent.GetSubStatIncrement(substats[i], gear.Star);
                    var newSubStat = new SubStats(substats[i], inc, true);
                    if (gear.SubStats.Count <= i)
                    {
                        gear.SubStats.Add(newSubStat);

                    }
                    else
                    {
                        gear.SubStats[i] = newSubStat;
                    }
                }
            }

            for (int i = 1; i < zeroBasedLevel; i++)
            {
                LevelUpGear(gear);
            }

            return gear;
        }
        #endregion

        #region Hero Management
        public event AddHeroDelegate OnAddHero;

        /// <summary>
        /// Add a hero to the profile. If hero already exist in the profile then nothing changes
        /// </summary>
        /// <param name="heroID">Hero to add</param>
        public HeroDef AddHero(string heroID, int star, int? zeroBasedLevel = null, bool forceLock = false)
        {
            EnsureServerOrClientOffline();

            HeroData heroData = gameDatabase.GetHeroData(heroID);
            if (heroData != null)
            {
                var heroDef = new HeroDef() { aWorld = World, HeroID = heroID, Instance = InventoryInstanceGenerator++, Star = star, Level = zeroBasedLevel ?? heroData.ZeroBasedDefaultLevel, Obtained = GetServerTime()};
                // XP is derived from the level only when a level is given. With the default level,
                // XP stays 0. Non-Normal sagas use their own XP table.
                heroDef.XP = zeroBasedLevel != null ? metaDatabase.GetXPForLevel(star, zeroBasedLevel.Value, heroData.Saga != Game.Saga.Normal) : 0;
                heroDef.IsNew = true;
                // A hero is locked when forceLock is set or when it has 3 or more stars.
                heroDef.SetLock(forceLock ? true : (heroDef.Star >= 3));

                // RemoveHero detaches this handler again.
                heroDef.HeroDefChangedEvent += HeroDefChanged;
                gameDatabase.SetHeroStats(heroDef, true);

                // Set default Skillups and UpgradeItems
                SetDefaultSkillups(heroData, heroDef);
                Heroes.Add(heroDef);
                AddChampionStory(heroDef, "+");

                if (heroDef.DisplayStar == 4 || heroDef.DisplayStar == 5)
                    CrmConfigRefreshTimer = DateTime.MinValue;
                UpdateHeroOption();

                AcquireHero(heroDef.HeroID, heroDef.Obtained);
                OnAddHero?.Invoke(this, heroDef);

                return heroDef;
            }

            return null;
        }

        /// <summary>
        /// Only skills whose key has an int value of 5 or less and a non-null value get an entry at
        /// level 1. Any existing entry with that key is overwritten.
        /// </summary>
        private static void SetDefaultSkillups(HeroData data, HeroDef newHero)
        {
            foreach (var skill in data.Skills.Where(x => (int)x.Key <= 5))
            {
                if (skill.Value != null)
                {
                    newHero.Skillups[skill.Key.ToString()] = new SkillInstance {Level = 1};
                }
            }
        }

        /// <summary>
        /// Excludes both -1 and -2. LoadoutTeamFriend excludes only -1, so a -2 slot fills capacity
        /// but does not count as one of the player's own heroes.
        /// </summary>
        private bool LoadoutTeamOnly(int heroInstance)
        {
            return (heroInstance != -1 && heroInstance != -2);
        }

        private bool LoadoutTeamFriend(int heroInstance)
        {
            return (heroInstance != -1);
        }
        /// <summary>
        /// Checks run in order and the first match wins: team below capacity, gear, then element.
        /// Gear fails when the fully equipped own heroes are at most half the own count, using
        /// integer division. Example: with 5 own heroes, 2 equipped fails and 3 passes. After those
        /// checks the hint depends on the level type.
        /// </summary>
        public string GetFailureHint(LevelData ld, Difficulty diff, List<int> loadoutUsed)
        {
            if (ld == null)
                return "menu.failure_hints_mission";

            if (loadoutUsed != null)
            {
                if (loadoutUsed.Where(LoadoutTeamFriend).Count() < ld.Difficulties[diff.ToInt()].Capacity)
                    return "menu.failure_hints_team_not_full";

                if (loadoutUsed.Where(LoadoutTeamOnly).Count(x => IsFullyEquipped(GetHero(x))) <= loadoutUsed.Where(LoadoutTeamOnly).Count() / 2)
                    return "menu.failure_hints_team_not_fully_geared";

                var loadouts = ld.Difficulties[diff.ToInt()].Loadouts;
                if (loadouts != null)
                {
                    var elements = new List<Element>();

                    foreach (var loadout in loadouts)
                        elements.Add(loadout.ChampionDef.Element);

                    var bestElement = ElementalScalerComponent.FindBestElement(elements);

                    // Element.Count means no best element was found, and then the element check is
                    // skipped.
                    if(bestElement != Element.Count)
                        if (loadoutUsed.Where(LoadoutTeamOnly).Count(x => GetHero(x).Element == bestElement) < loadoutUsed.Where(LoadoutTeamOnly).Count()/2)
                            return "menu.failure_hints_wrong_element";
                }
            }

            switch (ld.LevelType)
            {
                case LevelType.Dungeon:
                case LevelType.Coop:
                    return "menu.failure_hints_dungeon";
                case LevelType.Tower:
                    return "menu.failure_hints_tower";
                case LevelType.Rivals:
                    return "menu.failure_hints_rivals";
                case LevelType.Mission:
                case LevelType.TeamDeath:
                case LevelType.MaxPower:
                case LevelType.TrialEvent:
                case LevelType.Dailies:
                default:
                    return "menu.failure_hints_mission";
            }
        }

        public HeroData GetHeroData(HeroDef hero)
        {
            return hero != null ? gameDatabase?.GetHeroData(hero.HeroID) : null;
        }

        /// <summary>
        /// A linear search by instance id that returns the first match. Both GetHero overloads call
        /// EnsureGearSize on the hero they return.
        /// </summary>
        public HeroDef GetHero(int id)
        {
            var hero = Heroes.FirstOrDefault(x => x.Instance == id);

            hero?.EnsureGearSize();

            return hero;
        }

        public HeroDef GetHero(string id)
        {
            // Because AddHero allows duplicates, the hero added first with this HeroID wins.
            var hero = Heroes.FirstOrDefault(x => x.HeroID == id);

            hero?.EnsureGearSize();

            return hero;
        }
        /// <summary>
        /// True if any non-null gear is below max level. All-null or empty gear gives false.
        /// </summary>
        public bool HasUpgradableGear(HeroDef hero)
        {
            foreach (var gear in hero.Gear)
            {
                if (gear != null)
                {
                    if (!gear.IsMaxLevel())
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if hero's gear set is "complete"
        /// </summary>
        /// <param name="hero">Hero to check</param>
        /// <returns>true if current gear set is complete (equipped with the required number of 5 star gear)</returns>
        public bool HasAllCompleteGearSet(HeroDef hero)
        {
            // Every equipped uid must exist in Gear, and every set type needs at least one effect,
            // or First throws. A set type's count passes when it is a multiple of that effect's
            // NumGear, and 0 passes too. Example: NumGear 2 passes with 4 pieces, while NumGear 4
            // fails with 2.
            int[] gearSetTypebyCount = new int[(int)GearSetData.Type.Count];

            foreach (int gearUid in hero.GearUIDs)
            {
                // If the hero has less than 6 gears equipped, no gear set is complete
                if (gearUid == -1)
                {
                    return false;
                }

                // Count how many gear of each type the hero have equipped
                var gear = GetGear(gearUid);
                gearSetTypebyCount[(int)gear.GearSetType]++;
            }

            for (int i = 0; i < gearSetTypebyCount.Length; ++i)
            {
                GearSetEffect effect = gearDataComponent.GetGearSetEffects((GearSetData.Type)i).First();

                // If a gear set bonus is not active, no gear set is complete
                if (effect != null && gearSetTypebyCount[i] % effect.NumGear != 0)
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsSafeToFuse(HeroDef hero)
        {
            // Only unlocked 0-star heroes qualify. They must also have no equipped gear, not be
            // lent, rep or awakened, and not be in the arena defense.
            if (hero == null || hero.IsLocked || hero.Star != 0 || IsHeroLending(hero) || IsHeroRep(hero) || IsAwakened(hero.Instance)) return false;
            if (hero.GearUIDs.Any(x => x != -1)) return false;
            if (IsInArenaDefense(hero)) return false;

            return true;
        }
        #endregion

        #region Gear Management
        /// <summary>
        /// Get a gear from player profile by Gear Uid
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public GearInstance GetGear(int id)
        {
            return Gear.FirstOrDefault(x => x.Instance == id);
        }
        #endregion

        #region Loadout management

        /// <summary>
        /// Convert.ToInt32 turns null into 0 and throws FormatException on text that is not a
        /// number. Only non-Dungeon and non-Coop scenarios become zero-based. Example: Mission with
        /// "3" and "2" gives scenario index 2 and mission index 2.
        /// </summary>
        public string MakeLoadoutName(LevelType levelType, string scenario = "1", string missionId = "1", string additionalInfo = null)
        {
            int scenarioIdx = Convert.ToInt32(scenario);
            int missionIdx = Convert.ToInt32(missionId);
            if (levelType != LevelType.Dungeon && levelType != LevelType.Coop)
            {
                scenarioIdx -= 1;
            }
            return MakeLoadoutName(levelType, scenarioIdx, missionIdx, additionalInfo);
        }

        /// <summary>
        /// The key starts with the level type name. Dungeons add "_" and the dungeon name, which is
        /// empty when no dungeon is found. Missions whose first difficulty holds one hero add
        /// "_solo". Any additionalInfo is added last. Example: a solo mission with "x" gives
        /// "Mission_solo_x".
        /// </summary>
        public string MakeLoadoutName(LevelType levelType, int scenarioIdx = 0, int missionId = 0, string additionalInfo = null)
        {
            var mc = World.GetGlobalComponent<MissionComponent>();
            string key = levelType.ToString();
            if (levelType == LevelType.Dungeon)
            {
                var data = mc.GetDungeon(scenarioIdx.ToString());
                key += "_" + data?.DungeonName;
            }
            else if (levelType == LevelType.Mission)
            {
                if (mc.GetLevelData(levelType, scenarioIdx.ToString(), missionId.ToString())?.Difficulties.ElementAtOrDefault(0)?.Capacity == 1)
                {
                    key += "_solo";
                }
            }

            if (!string.IsNullOrEmpty(additionalInfo))
            {
                key += string.Format("_{0}", additionalInfo);
            }

            return key;
        }

        internal void SetLoadout(string name, PlayerProfileComponent.Loadout loadout)
        {
            LoadoutInfos[name] = loadout;
        }

        /// <summary>
        /// Creates the entry on first use, then overwrites its team, friend and leader trait index.
        /// </summary>
        internal void SetLoadout(string name, List<int> loadout, string friendFedId, int leaderTraitIdx)
        {
            if (!LoadoutInfos.ContainsKey(name))
            {
                LoadoutInfos.Add(name, new Loadout());
            }

            LoadoutInfos[name].TeamIds = loadout;
            LoadoutInfos[name].FriendFedId = friendFedId;
            LoadoutInfos[name].LeaderTraitIdx = leaderTraitIdx;
        }

        /// <summary>
        /// Stores each hero's Instance in list order. A null hero in the list throws.
        /// </summary>
        internal void SetLoadout(string name, List<HeroDef> loadout, string friendFedId, int leaderTraitIdx)
        {
            var idLoadout = new List<int>();
            loadout.ForEach(x => idLoadout.Add(x.Instance));
            SetLoadout(name, idLoadout, friendFedId, leaderTraitIdx);
        }

        public List<LoadoutDataSimplified> GetSimplifiedLoadoutHero(string name, bool allow_null = false, bool allow_br = false)
        {
            // Ids with no matching hero give null entries, which are dropped unless allow_null is
            // set. With allow_null they are kept, so slot positions line up with the stored team.
            return GetLoadoutHero(name).Where((hero) => allow_null || hero != null).Select((hero) => hero == null ? null : new LoadoutDataSimplified(hero.HeroID, hero.Level, hero.DisplayStar, GetChampionBattleRating(hero))).ToList();
        }

        /// <summary>
        /// Returns an empty list when the loadout is missing. Unknown ids stay in place as null
        /// entries.
        /// </summary>
        public List<HeroDef> GetLoadoutHero(string name)
        {
            List<HeroDef> loadoutHeros = new List<HeroDef>();
            var loadout = GetLoadout(name);

            loadout?.TeamIds.ForEach(x => loadoutHeros.Add(GetHero(x)));

            return loadoutHeros;
        }

        public Loadout GetLoadout(string name)
        {
            Loadout loadout = null;

            if (LoadoutInfos.ContainsKey(name))
            {
                loadout = LoadoutInfos[name];
            }

            return loadout;
        }

        /// <summary>
        /// Builds the name with the same MakeLoadoutName used for saving, so it finds the loadout
        /// stored for the current level. It returns null when no level descriptor exists.
        /// </summary>
        public Loadout GetCurrentLoadout(string additionalInfo = null)
        {
            Loadout loadout = null;

            var ld = World.GetGlobalComponent<MissionComponent>()?.CurrentLevelDescriptor;
            if (ld != null)
            {
                var loadoutName = MakeLoadoutName(ld.LevelType, ld.Scenario, ld.Mission, additionalInfo);
                loadout = GetLoadout(loadoutName);
            }

            return loadout;
        }
        #endregion
        #region Hero and Gear Option Handling

        /// <summary>
        /// Locked heroes are refused and false is returned. Every loadout that contained the hero
        /// loses its id and has its leader trait index reset to -1.
        /// </summary>
        public bool RemoveHero(HeroDef heroToRemove)
        {
            EnsureServerOrClientOffline();

            if (IsLocked(heroToRemove))
            {
                return false;
            }

            foreach (var pair in LoadoutInfos)
            {
                if (pair.Value.TeamIds.Remove(heroToRemove.Instance))
                    pair.Value.LeaderTraitIdx = -1;
            }

            heroToRemove.HeroDefChangedEvent -= HeroDefChanged;
            Heroes.Remove(heroToRemove);
            AddChampionStory(heroToRemove, "-");

            return true;
        }

        /// <summary>
        /// Clones skip EnsureServerOrClientOffline. Each reward is clamped to between 0 and the
        /// star's maximum XP, and then the level is recomputed from the total. Example: a max of
        /// 1000 with a reward of 1500 adds 1000. OnHeroAddedXP always fires, but sendEvent
        /// suppresses only the level-up event.
        /// </summary>
        public void AddHeroXP(HeroDef hero, int xpReward, bool sendEvent = true)
        {
            if(hero.IsClone)
            { }
            else
            {
                EnsureServerOrClientOffline();
            }
            var oldLevel = hero.Level;
            var heroData = World.GetGameDatabase().GetHeroData(hero.HeroID);
            var xpToAdd = GameMath.Clamp(xpReward, 0, metaDatabase.GetMaxXPForStar(hero.Star, heroData.Saga != Game.Saga.Normal));
            hero.XP += xpToAdd;
            hero.Level = metaDatabase.GetLevelForXP(hero.Star, hero.XP, heroData.Saga != Game.Saga.Normal);
            OnHeroAddedXP?.Invoke(this, new HeroAddXPEventArgs { Hero = hero, AddedXP = xpToAdd });
            if (hero.Level > oldLevel)
            {
                gameDatabase.SetHeroStats(hero, true);

                if (sendEvent)
                    OnHeroLevelUp?.Invoke(this, new HeroLevelUpEventArgs{Hero = hero, OldLevel = oldLevel, NewLevel = hero.Level});
            }
        }

        /// <summary>
        /// Each award is clamped to the XP of MAX_LEVEL. UpgradeMainStats runs once per level
        /// gained. Example: going from level 3 to level 6 gives three upgrades.
        /// </summary>
        public void AddXP(GearInstance gear, int xpReward)
        {
            int oldLevel = gear.Level;
            gear.Xp += GameMath.Clamp(xpReward, 0, metaDatabase.GetGearXPForLevel(gear.Star, GearInstance.MAX_LEVEL));
            gear.Level = metaDatabase.GetGearLevelForXP(gear.Star, gear.Xp);

            while (oldLevel < gear.Level)
            {
                gearDataComponent.UpgradeMainStats(gear);
                ++oldLevel;
            }
        }

        /// <summary>
        /// The target is capped at MAX_LEVEL, and Xp is replaced rather than added to.
        /// UpgradeMainStats runs once per level gained. A computed level below the old one runs no
        /// upgrades.
        /// </summary>
        public void AddLevel(GearInstance gear, int level)
        {
            int oldLevel = gear.Level;
            int addedXp = metaDatabase.GetGearXPForLevel(gear.Star, GameMath.Min(oldLevel + level, GearInstance.MAX_LEVEL));

            // WARNING HACK: Artificially set this value to one less than the level itself so that the player can see a nice shiny level up screen.
            gear.Xp = addedXp - 1;
            gear.Level = metaDatabase.GetGearLevelForXP(gear.Star, gear.Xp);

            while (oldLevel < gear.Level)
            {
                gearDataComponent.UpgradeMainStats(gear);
                ++oldLevel;
            }
        }
        #endregion
    }
}
