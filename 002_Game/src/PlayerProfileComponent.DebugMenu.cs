/*
 * Debug and cheat entry points for the player profile, in two layers. Instance methods such as
 * DebugAddGear or DebugForceNextDay are synchronous wrappers. Each starts a matching asynchronous
 * task and discards it with MoreAsync.FireAndForgetTask, so results reach the caller only through
 * the optional callback. Static methods tagged with the Debug attribute are menu commands: they
 * look up every PlayerProfileComponent under the world root, or a global component, and call
 * methods on each. A DebugMethodParam names, as a string, a static property of this class whose
 * dictionary maps a display label to the value passed in. The Remote request methods either
 * forward the call to the other side or, on that side, apply the change locally.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Localization;
using Ixtarex.Engine.Macaw;
using Ixtarex.Engine.Macaw.Data;
using Ixtarex.Engine.Resources;
using Ixtarex.Logs;
using Game.Tracking;
using Ixtarex.CRM;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Morpheme;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.DataApi;
using Ixtarex.OnlinePlatform.IplApi;
using Ixtarex.OnlinePlatform.IplApi.CRM;
using static Ixtarex.OnlinePlatform.SocialApi;
using Ixtarex.OnlinePlatform.Tencent;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
    {
        /// <summary>
        /// Uses the world-wide CancellationToken, unlike the gear, hero and currency helpers below,
        /// which use the level token. The callback is handed to the task unchanged and takes a bool
        /// rather than a response object.
        /// </summary>
        public void Debug_GearAction(int gearId, DebugGearAction action, Action<bool> callback = null)
        {
            MoreAsync.FireAndForgetTask(StartDebugGearActionTask(World.CancellationToken, gearId, action, callback));
        }

        /// <summary>
        /// Bound to World.LevelCancellationToken, as are the other gear, hero, currency, energy,
        /// shard and player-level helpers below, so whatever cancels that token also abandons the
        /// request. Nothing is returned here; the callback, when given, is forwarded to the task.
        /// </summary>
        public void DebugAddGear(GearSetData.Type gearSet, int slotIndex, int star, Rarity.Type rarity, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(StartDebugAddGearTask(World.LevelCancellationToken, gearSet, slotIndex, star, rarity, callback));
        }

        /// <summary>
        /// zeroBasedLevel is nullable and, like mainStats and subStats, goes to the task unchanged;
        /// how a null level or an empty sub-stat list is treated is decided inside that task.
        /// </summary>
        public void DebugAddCustomGear(GearSetData.Type gearSet, int slotIndex, int star, Rarity.Type rarity,
            int? zeroBasedLevel, MainStats mainStats, List<SubStats> subStats, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(StartDebugAddCustomGearTask(World.LevelCancellationToken, gearSet, slotIndex, star, rarity, zeroBasedLevel, mainStats, subStats, callback));
        }

        public void DebugAddRandomGears(int quantity, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(StartDebugAddRandomGearsTask(World.LevelCancellationToken, quantity, callback));
        }

        public void DebugAddHero(string heroID, int star, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(StartDebugAddHeroTask(World.LevelCancellationToken, heroID, star, callback));
        }

        public void DebugAddCurrency(string currencyId, int amount, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(StartDebugAddCurrencyTask(World.LevelCancellationToken, currencyId, amount, callback));
        }

        public void DebugAddEnergy(string EnergyId, int amount, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(StartDebugAddEnergyTask(World.LevelCancellationToken, EnergyId, amount, callback));
        }

        public void DebugAddShard(string shardId, int amount, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(StartDebugAddShardTask(World.LevelCancellationToken, shardId, amount, callback));
        }

        public void DebugResetAllCurrencies(Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(StartDebugResetAllCurrenciesTask(World.LevelCancellationToken, callback));
        }

        /// <summary>
        /// nbLevels defaults to 1; the static AddPlayerLevel command at the end also passes
        /// negative counts taken from AddPlayerLevelsChoices.
        /// </summary>
        public void DebugAddPlayerLevel(int nbLevels = 1, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(StartDebugAddPlayerLevelTask(World.LevelCancellationToken, nbLevels, callback));
        }

        /// <summary>
        /// type defaults to null and is passed through as is; the achievement, challenge,
        /// social-chest and day helpers from here on run on World.CancellationToken instead of the
        /// level token.
        /// </summary>
        internal void ClearAchievementDebug(AchievementType? type=null, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(ClearAchievementDebugTask(World.CancellationToken, type, callback));
        }

        internal void CompleteAllAchievementDebug(Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(CompleteAllAchievementDebugTask(World.CancellationToken, callback));
        }

        public void CompleteAchievementDebug(AchievementType achievementType, string achievementId, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(CompleteAchievementDebugTask(World.CancellationToken, achievementType, achievementId, callback));
        }

        internal void CompleteActiveChallengeDebug(Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(CompleteActiveChallengeDebugTask(World.CancellationToken, callback));
        }

        public void ResetSocialChestsDebug(Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(ResetSocialChestsDebugTask(World.CancellationToken, callback));
        }

        public void DebugForceNextDay(string key, int offset = 0, Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(DebugForceNextDayTask(World.CancellationToken, key, offset, callback));
        }

        public void DebugForceReturningUser(Action<UserInterfaceRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(DebugForceReturningUserTask(World.CancellationToken, callback));
        }

        /// <summary>
        /// The social helpers report through GameSocialComponent response types instead of
        /// UserInterfaceRequestResponse.
        /// </summary>
        public void DebugAddFriend(string credential, Action<GameSocialComponent.SocialRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(DebugAddFriendTask(World.CancellationToken, credential, callback));
        }

        public void DebugMakeChoiceOnPendingRequest(RequestOperation op, string requestId,
            Action<GameSocialComponent.SocialRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(DebugMakeChoiceOnPendingRequestTask(World.CancellationToken, op, requestId, callback));
        }

        public void DebugGetFriendList(Action<GameSocialComponent.SocialConnectionListResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(DebugGetFriendListTask(World.CancellationToken, callback));
        }

        /// <summary>
        /// No callback here: this toggle and the five helpers after it give the caller no
        /// completion signal at all.
        /// </summary>
        public void DebugForceMatcher(bool value)
        {
            MoreAsync.FireAndForgetTask(DebugForceMatcherTask(World.CancellationToken, value));
        }

        public void DebugResetChampionLending()
        {
            MoreAsync.FireAndForgetTask(DebugResetChampionLendingTask(World.CancellationToken));
        }
        
        /// <summary>
        /// Starts DebugSetChampionLendingTask; the entry point and task names differ, so trace this
        /// method by the task name.
        /// </summary>
        public void DebugSetChampionLendingAsRep()
        {
            MoreAsync.FireAndForgetTask(DebugSetChampionLendingTask(World.CancellationToken));
        }

        public void DebugSetRandomLootGiverType(RandomLootType randomLootType)
        {
            MoreAsync.FireAndForgetTask(DebugSetRandomLootGiverTypeTask(World.CancellationToken, randomLootType));
        }

        public void DebugResetNonRepeatableMissions()
        {
            MoreAsync.FireAndForgetTask(DebugResetNonRepeatableMissionsTask(World.CancellationToken));
        }

        /// <summary>
        /// Passes the component's own CancellationToken, while every other helper here takes its
        /// token from World.
        /// </summary>
        public void DebugCheckItemOverflow(bool check)
        {
            MoreAsync.FireAndForgetTask(DebugCheckItemOverflowTask(CancellationToken, check));
        }

        /// <summary>
        /// Resolves the profile for the running application's world through
        /// PlayerProfileSceneExtension and starts its ShowArenaMaintenanceInfoRequest without
        /// awaiting it.
        /// </summary>
        [Debug("Arena")]
        public static void ShowArenaMaintenanceInfo()
        {
            var profile = PlayerProfileSceneExtension.GetProfile(GameApplication.Instance.World);
            profile.ShowArenaMaintenanceInfoRequest().FireAndForgetTask();
        }

        /// <summary>
        /// Fetches the standard-data tables for the account and returns the names of the arena
        /// maintenance entries, each followed by a space; entries A and B give "A B ". There are
        /// three outcomes: null when MoreAsync.CheckState returns false, an empty string when the
        /// request fails or parsing throws, and otherwise the name list.
        /// </summary>
        private async Task<string> GetArenaMaintenanceCheatInfo()
        {
            // Account, mock and data service come from the world's global PlayerProfileComponent,
            // not from this instance, while the await below still uses this instance's
            // CancellationToken.
            var profileComponent = World.GetGlobalComponent<PlayerProfileComponent>();
            var swindle = profileComponent.GetStandardDataApiServiceSwindleMock();
            // Without an account id a local random UUID is sent instead, and GetTableNames then
            // receives false, so the requested table set can differ from a signed-in request.
            var accountId = profileComponent.AccountId ?? GetLocalRandomUuid();

            // Caching is off so each call asks the service again; DataMocks carries the swindle
            // mock's assignments only when a mock exists and is null otherwise.
            var sdaParams = new ServiceSendGetAllParams
            {
                AccountId = accountId,
                AccountIdType = DataCollector.ACCOUNT_ID_TYPE,
                TableNames = GetTableNames(profileComponent.AccountId != null),
                UseCache = false,
                DataMocks = swindle != null ? swindle.assignments : null,
            };
            var response = await profileComponent.StandardDataApiService.SendGetAll(sdaParams, CancellationToken);
            // Returns null, which is distinct from the empty-string results below, when CheckState
            // returns false for this component and the response code.
            if (!MoreAsync.CheckState(this, response.Code)) return null;

            if (response.IsSuccess)
            {
                var maintenance = new ArenaMaintenanceInfo();
                var jsonSerializer = JsonSerializer.CreateDefault();
                try
                {
                    // Populate fills the existing ArenaMaintenanceInfo from the whole JSON
                    // payload; any exception from it, or from iterating a null Maintenance list,
                    // lands in the catch below.
                    var wholeData = response.JsonData.CreateReader();
                    jsonSerializer.Populate(wholeData, maintenance);
                    var output = string.Empty;
                    foreach (var maintenanceEntry in maintenance.Maintenance)
                    {
                        // Each name is followed by one space, including the last one.
                        output += $"{maintenanceEntry.Name} ";
                    }

                    return output;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }

            return string.Empty;
        }

        #region Cheats
        /// <summary>
        /// Each read builds a new dictionary mapping a label to whole seconds, for example "1 hour"
        /// to 3600 = 60 × 60; CheatSkipTime refers to it by name.
        /// </summary>
        public static Dictionary<string, object> Time_Values => new Dictionary<string, object> { {"5 minutes", 300}, { "15 minutes", 900}, {"30 minutes", 1800}, {"1 hour", 3600}, { "6 hours", 21600}, { "1 day", 86400 } };
        /// <summary>
        /// Applies the chosen amount from EnergyAmountChoices, negatives included, to the main
        /// Energy type of every profile component under the world root.
        /// </summary>
        [Debug("Meta Prototype")] public static void AddEnergy([DebugMethodParam("EnergyAmountChoices")]int solo)
        {
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                profileComponent.AddEnergyRequest(Energy.Type.Energy.ToString(), solo);
            }
        }

        /// <summary>
        /// Every profile gets SkipTimeRequest with the seconds chosen from Time_Values.
        /// </summary>
        [Debug("Meta Prototype")]
        public static void CheatSkipTime([DebugMethodParam("Time_Values")]int seconds)
        {
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                profileComponent.SkipTimeRequest(seconds);
            }
        }

        /// <summary>
        /// Resets the main and the PVP energy on each profile; any other energies, such as event
        /// energies, keep their amounts.
        /// </summary>
        [Debug("Meta Prototype")]
        public static void CheatResetEnergies()
        {
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                profileComponent.ResetEnergyRequest(Energy.Type.Energy.ToString());
                profileComponent.ResetEnergyRequest(Energy.Type.EnergyPVP.ToString());
            }
        }

        /// <summary>
        /// Writes one console line per energy in the form "- id: amount", reading the amount
        /// through GetEnergyAmount rather than from the EnergyData entry.
        /// </summary>
        [Debug("Meta Prototype")]
        public static void PrintEnergies()
        {
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                foreach (KeyValuePair<string, EnergyData> kvp in profileComponent.Energies)
                {
                    Console.WriteLine(string.Format("- {0}: {1}", kvp.Key, profileComponent.GetEnergyAmount(kvp.Key)));
                }
            }
        }

        /// <summary>
        /// Takes 10 from every energy whose id contains "EventEnergy" anywhere, by adding -10
        /// through AddEnergyRequest.
        /// </summary>
        [Debug("Meta Prototype")]
        public static void SpendEventEnergies()
        {
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                foreach (KeyValuePair<string, EnergyData> kvp in profileComponent.Energies)
                {
                    if (kvp.Key.Contains("EventEnergy"))
                        profileComponent.AddEnergyRequest(kvp.Key, -10);
                }
            }
        }

        /// <summary>
        /// On the side where RemoteCall reports ShouldInvoke, the arguments are sent over. On the
        /// receiving side, AddEnergy runs with TRACKING_TODO tracking values and LevelType.Mission.
        /// Unlike the two requests below, this one raises no OnEnergyChanged event on the sending
        /// side.
        /// </summary>
        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.ClientOnly)]
        public void AddEnergyRequest(string id, int solo)
        {
            var ctx = this.RemoteCall(true);
            if (ctx.ShouldInvoke)
            {
                ctx.Invoke(id, solo);
            }
            else
            {
                AddEnergy(id, solo, Tracking.SpendAction.TRACKING_TODO, Tracking.IncomeSource.TRACKING_TODO, LevelType.Mission, null, null);
            }
        }

        /// <summary>
        /// The sending side raises OnEnergyChanged for id right after forwarding, without waiting
        /// for the remote reset. The receiving side sets the energy to 0, stamped with the server
        /// time, and then posts the transaction without awaiting it.
        /// </summary>
        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.ClientOnly)]
        public void ResetEnergyRequest(string id)
        {
            var ctx = this.RemoteCall(true);
            if (ctx.ShouldInvoke)
            {
                ctx.Invoke(id);
                OnEnergyChanged?.Invoke(this, new EnergyChangedEventArgs() { ChangedEnergy = id });
            }
            else
            {
                Energies[id].Set(0, GetServerTime());
                PostTransaction(World.CancellationToken, true).FireAndForgetTask();
            }
        }

        /// <summary>
        /// After forwarding, OnEnergyChanged is raised only for the main Energy type; the receiving
        /// side runs SkipTime with the same number of seconds.
        /// </summary>
        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.ClientOnly)]
        public void SkipTimeRequest(int seconds)
        {
            var ctx = this.RemoteCall(true);
            if (ctx.ShouldInvoke)
            {
                ctx.Invoke(seconds);
                OnEnergyChanged?.Invoke(this, new EnergyChangedEventArgs()
                {
                    ChangedEnergy = Energy.Type.Energy.ToString()
                });
            }
            else
            {
                SkipTime(seconds);
            }
        }

        /// <summary>
        /// Built from the game database on each read. Heroes that cannot be acquired are dropped,
        /// and grouping by HeroID keeps the first entry per id, so repeated ids don't make
        /// ToDictionary throw. Label and value are both the id, and with no database the list is
        /// empty.
        /// </summary>
        public static Dictionary<string, object> HeroID_Values
        {
            get
            {
                var db = GameApplication.Instance.World.GetGameDatabase();
                if (db != null)
                {
                    return db.Heroes
                        .Where(x => x.CanBeAcquired)
                        .GroupBy(h => h.HeroID)
                        .Select(g => g.First())
                        .ToDictionary(x => x.HeroID, x => (object) x.HeroID);
                }
                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Shares the star choices defined on PlayerPartySpawnerComponent, so CheatAddHero and
        /// CheatAddGear offer the same values as that component.
        /// </summary>
        public static Dictionary<string, object> Star_Values => PlayerPartySpawnerComponent.Star_Values;

        /// <summary>
        /// The Boss Raid commands act on the global MissionComponent and do nothing when it is
        /// absent.
        /// </summary>
        [Debug("Boss Raid")] public static void AddAllDungeons()
        {
            var missionComponent = GameApplication.Instance.World.GetGlobalComponent<MissionComponent>();
            if (missionComponent != null)
            {
                missionComponent.AddAllDungeons();
            }
        }

        [Debug("Boss Raid")] public static void RemoveAllDungeons()
        {
            var missionComponent = GameApplication.Instance.World.GetGlobalComponent<MissionComponent>();
            if (missionComponent != null)
            {
                missionComponent.RemoveAllDungeons();
            }
        }

        /// <summary>
        /// The day of week of the world's server time is passed along, so the events added are
        /// chosen for that day by MissionComponent.
        /// </summary>
        [Debug("Boss Raid")] public static void AddAllChampionEvent()
        {
            var missionComponent = GameApplication.Instance.World.GetGlobalComponent<MissionComponent>();
            if (missionComponent != null)
            {
                missionComponent.AddAllChampionEvents(GameApplication.Instance.World.GetWorldServerTime().DayOfWeek);
            }
        }

        [Debug("Boss Raid")] public static void RemoveAllChampionEvents()
        {
            var missionComponent = GameApplication.Instance.World.GetGlobalComponent<MissionComponent>();
            if (missionComponent != null)
            {
                missionComponent.RemoveAllChampionEvents();
            }
        }

        /// <summary>
        /// Calls AddHero directly on each profile rather than a Remote request, with the id and
        /// star picked from HeroID_Values and Star_Values.
        /// </summary>
        [Debug("Meta Prototype")] public static void CheatAddHero([DebugMethodParam("HeroID_Values")] string heroID, [DebugMethodParam("Star_Values")] int star)
        {
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                profileComponent.AddHero(heroID, star);
            }
        }

        /// <summary>
        /// Labels are the enum names from ToString and values are the boxed GearSetData.Type, so
        /// the menu hands the enum straight to CheatAddGear. The slot and rarity lists below follow
        /// the same pattern and are empty when no gear data component exists.
        /// </summary>
        public static Dictionary<string, object> GearSet_Value
        { 
            get
            {
                var component = GameApplication.Instance.World.GetGearDataComponent();
                if (component != null)
                { 
                    return component.GearSets.ToDictionary(x => x.GearSetType.ToString(), x => (object)x.GearSetType);
                }
                return new Dictionary<string, object>();
            }
        }

        public static Dictionary<string, object> GearSlot_Value
        {
            get
            {
                var component = GameApplication.Instance.World.GetGearDataComponent();
                if (component != null)
                { 
                    return component.GearSlots.ToDictionary(x => x.Id.ToString(), x => (object)x.Id);
                }
                return new Dictionary<string, object>();
            }
        }

        public static Dictionary<string, object> Rarity_Values
        {
            get
            {
                var component = GameApplication.Instance.World.GetGearDataComponent();
                if (component != null)
                { 
                    return component.Rarities.ToDictionary(r => r.RarityType.ToString(), r => (object) r.RarityType);
                }
                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Random stats for the chosen slot are drawn inside the loop, so each profile gets its own
        /// draw from the gear data component.
        /// </summary>
        [Debug("Meta Prototype")] public static void CheatAddGear([DebugMethodParam("GearSet_Value")] GearSetData.Type gearSetType, [DebugMethodParam("GearSlot_Value")] int slotIndex, [DebugMethodParam("Star_Values")] int star, [DebugMethodParam("Rarity_Values")] Rarity.Type rarity)
        {
            var component = GameApplication.Instance.World.GetGearDataComponent();
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                profileComponent.AddGear(gearSetType, component.GetRandomGearStatsBySlotIndex(slotIndex), slotIndex, star, rarity);
            }
        }

        /// <summary>
        /// Referenced by name from AddCurrency and AddEssence; amounts run from 0 to 1000.
        /// </summary>
        static Dictionary<string, object> CurrencyAmountChoices { get { return new Dictionary<string, object>() { { "0", 0 }, { "5", 5 }, { "10", 10 }, { "100", 100 }, { "1000", 1000 } }; } }

        /// <summary>
        /// Gold maps to the Soft currency and gem to Hard. Both are added on every run, zero
        /// amounts included, and both are recorded with the ACHIEVEMENT income source.
        /// </summary>
        [Debug("Meta Prototype")]
        public static void AddCurrency([DebugMethodParam("CurrencyAmountChoices")]int gold, [DebugMethodParam("CurrencyAmountChoices")]int gem)
        {
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                profileComponent.AddCurrency(Currency.Type.Soft.ToString(), gold, Tracking.IncomeSource.ACHIEVEMENT);
                profileComponent.AddCurrency(Currency.Type.Hard.ToString(), gem, Tracking.IncomeSource.ACHIEVEMENT);
            }
        }

        /// <summary>
        /// Lists only the currency ids whose category is Essence. Without a MetaComponent the
        /// single choice is "None" with a null value, so AddEssence may receive a null id.
        /// </summary>
        static Dictionary<string, object> Essence_Values
        {
            get
            {

                var metaComponent = GameApplication.Instance.World.GetGlobalComponent<MetaComponent>();
                if (metaComponent != null)
                {
                    return metaComponent.CurrencyTypes.Where(x => metaComponent.GetCurrency(x).Category == Currency.Type.Essence).ToDictionary(x => x, x => (object)x);
                }
                return new Dictionary<string, object>() { { "None", null } };

            }
        }

        [Debug("Meta Prototype")]
        public static void AddEssence([DebugMethodParam("Essence_Values")]string essenceID, [DebugMethodParam("CurrencyAmountChoices")]int essenceAmount)
        {
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                profileComponent.AddCurrency(essenceID, essenceAmount, Tracking.IncomeSource.ACHIEVEMENT);
            }
        }

        /// <summary>
        /// Includes negative amounts, so choosing -10 for AddEnergy passes -10 straight to
        /// AddEnergyRequest.
        /// </summary>
        static Dictionary<string, object> EnergyAmountChoices { get { return new Dictionary<string, object>() { { "-10", -10 }, { "-5", -5 }, { "0", 0 }, { "5", 5 }, { "10", 10 } }; } }

        public static Dictionary<string, object> ExpAmountChoices { get { return new Dictionary<string, object>() { { "100", 100 }, { "500", 500 }, { "1000", 1000 } }; } }
        /// <summary>
        /// Adds XP through AddPlayerXP on each profile, unlike AddPlayerLevel below, which goes
        /// through the asynchronous DebugAddPlayerLevel.
        /// </summary>
        [Debug("Meta Prototype")] public static void AddPlayerExp([DebugMethodParam("ExpAmountChoices")]int exp)
        {
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                profileComponent.AddPlayerXP(exp);
            }
        }

        /// <summary>
        /// Offers both raises and drops of up to ten levels; DebugAddPlayerLevel receives the
        /// signed count unchanged.
        /// </summary>
        public static Dictionary<string, object> AddPlayerLevelsChoices { get { return new Dictionary<string, object>() { { "1", 1 }, { "2", 2 }, { "5", 5 },{ "10", 10 },{ "-1", -1 },{ "-2", -2 },{ "-5", -5 },{ "-10", -10 } }; } }
        /// <summary>
        /// Each profile starts its own fire-and-forget level task with no callback, so the menu
        /// does not wait for any of them.
        /// </summary>
        [Debug("Meta Prototype")]
        public static void AddPlayerLevel([DebugMethodParam("AddPlayerLevelsChoices")] int nbLevels)
        {
            foreach (var profileComponent in GameApplication.Instance.World.Root.AllComponents.OfType<PlayerProfileComponent>())
            {
                profileComponent.DebugAddPlayerLevel(nbLevels);
            }
        }
        #endregion
    }
}
