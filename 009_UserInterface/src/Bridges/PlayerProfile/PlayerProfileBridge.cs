/*
 * Connects the UI to the player profile and the game's global components. The constructor
 * subscribes to profile events and fills the static CurrencyData tables of icon paths,
 * localization ids, pack ids and redirections; Destroy removes the same subscriptions. Profile
 * events are raised again as this bridge's own events, or passed to Root.GlobalEventDispatcher, so
 * menus never subscribe to the profile directly. Other members answer UI queries (currencies,
 * loadouts, calendars, ratings, boosts) and open preview or profile menus. Calendar lookups depend
 * on RegisterCalendars having filled Calendars, unless status filtering is turned off.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Game; using Ixtarex.Engine; using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;
using s = UserInterface.Static;
using UserInterface.Config;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social.VO;
using UserInterface.Controls.Social;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus;
using UserInterface.Menus.Chat;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.Shop.Controls;
using UserInterface.Utilities;
using static Game.MatcherComponent;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Social;
using Newtonsoft.Json.Linq;
using Ixtarex.DeltaDNA;

namespace UserInterface.Bridges.PlayerProfile
{

    public class PlayerProfileBridge : Bridge
    {
        /// <summary>
        /// Index into the priority-sorted calendar definitions; DailyLoginCalendarId uses it to
        /// pick the top-priority calendar.
        /// </summary>
        public const int DAILY_LOGIN_INDEX = 0;

        /// <summary>
        /// Backing field for DailyLoginCalendarId; it is filled lazily the first time the property
        /// is read.
        /// </summary>
        private string _dailyCalendarId;

        public delegate void CurrencyChangedHandler(object sender, CurrencyChangedEventArgs args);
        

        /// <summary>
        /// Cache of fetched player profiles keyed by fed id. GetPlayerProfileRequest answers from
        /// it without a request once an entry exists; this class only adds entries.
        /// </summary>
        public Dictionary<string, MatcherPlayerProfileItem> PlayerProfileDict = new Dictionary<string, MatcherPlayerProfileItem>();

        /// <summary>
        /// When true, GetCalendarCount and GetCalendar(int) count every calendar definition,
        /// whether or not it was registered by RegisterCalendars.
        /// </summary>
        [Debug("Menu")]
        public static bool ForceDailyLogin { get; set; }
        
        /// <summary>
        /// These three accessors resolve a global component through Stage on every read, and they
        /// yield null while Stage is null.
        /// </summary>
        protected Game.MetaComponent MetaComponentRef => Stage?.World.GetGlobalComponent<Game.MetaComponent>();

        protected DailyLoginRewardComponent DailyRewardComponentRef => Stage?.World.GetGlobalComponent<DailyLoginRewardComponent>();

        protected ProfileManagerComponent ProfileManagerComponentRef => Stage?.World.GetGlobalComponent<ProfileManagerComponent>();

        /// <summary>
        /// Calendar events found in progress by the last RegisterCalendars call. The calendar
        /// filters match definition keys against the CalendarID and SemID of these entries.
        /// </summary>
        public List<CalendarVO> Calendars { get; private set; }

        /// <summary>
        /// Built by LevelUpHandler on each level up, before ProfileUpdate is raised, so handlers of
        /// that event can read the newest data.
        /// </summary>
        public LevelUpVO PlayerLevelUpData { get; set; }

        /// <summary>
        /// Reads through MetaComponentRef without a null check, so this needs a Stage whose world
        /// has a MetaComponent.
        /// </summary>
        public List<string> CurrencyIDs
        {
            get { return MetaComponentRef.CurrencyTypes; }
        }

        public List<string> EventCurrencyIDs
        {
            get { return Profile.GetAllActiveEventCurrencies(); }
        }

        public List<string> EnergyIDs
        {
            get { return MetaComponentRef.EnergyTypes; }
        }


        /// <summary>
        /// Builds a new list of every hero id in the game database on each read. GetCurrencyAmount
        /// and DebugAddCurrency use it to recognize shard ids.
        /// </summary>
        public List<string> ChampionIDs
        {
            get
            {
                return  Stage?.World.GetGameDatabase().Heroes.Select(x => x.HeroID).ToList();
            }
        }

        public event CurrencyChangedHandler CurrencyChanged;

        public delegate void EnergyChangedHandler(object sender, EnergyChangedEventArgs args);

        public event EnergyChangedHandler EnergyChanged;

        public event EventHandler ProfileUpdate;
        public event EventHandler ItemPurchasedInInbox;

        public List<int> TutorialLoadout { get; set; }

        /// <summary>
        /// Once set, the cached id is kept. It is recomputed only while empty: GetCalendarId(0)
        /// ignores registration status and returns the highest-priority calendar definition, or
        /// null when there is none.
        /// </summary>
        public string DailyLoginCalendarId
        {
            get
            {
                if (string.IsNullOrEmpty(_dailyCalendarId))
                {
                    _dailyCalendarId = GetCalendarId(DAILY_LOGIN_INDEX);
                }
                return _dailyCalendarId;
            }
            set
            {
                _dailyCalendarId = value;
            }
        }

        /// <summary>
        /// Subscribes eight profile events, then builds the CurrencyData tables.
        /// FetchShopCurrenciesPaths must run after FetchCurrenciesPaths, because it derives the
        /// gacha shop icons from CurrencyPaths.
        /// </summary>
        public PlayerProfileBridge(RootManager root) : base(root)
        {
            if (Profile != null)
            {

                Profile.OnCurrencyChanged += ProfileCurrencyChangedHandler;
                Profile.OnEnergyChanged += ProfileEnergyChangedHandler;
                Profile.OnPlayerLevelUp += LevelUpHandler;
                Profile.PlayerProfileUpdate += ProfileUpdateHandler;
                Profile.ItemPurchasedInInbox += ProfileItemPurchasedInInboxHandler;
                Profile.CrmRefreshed += CrmRefreshedHandler;
                Profile.InboxRefreshed += InboxRefreshedHandler;
                Profile.SocialRefreshed += SocialRefreshedHandler;

                // Sets a player name through the profile when none is set yet, so name getters
                // have a value to show.
                if (string.IsNullOrEmpty(Profile.PlayerName))
                {
                    Profile.ApplyPlayername();
                }
            }
            FetchCurrenciesPaths();
            FetchCurrenciesLocIds();
            FetchCurrenciesLocIcons();
            FetchCurrenciesNECPackId();
            FetchShopCurrenciesPaths();
            FetchEventCurrencyRedirections();
            Calendars = new List<CalendarVO>();

            // Hero votes are refreshed only in the metagame environment, and only if they were
            // never initialized or hold no entries. RefreshChampionRatingsCallback stores the
            // result.
            if (Root.Environment == RootManager.EnvironmentTypes.Metagame && Profile != null)
            {
                if (!Profile.IsVoteInfoInitialized || Profile.HeroVotes.Count == 0)
                {
                    Profile.RefreshHeroesVote(RefreshChampionRatingsCallback);
                }
            }
        }

        /// <summary>
        /// Removes exactly the handlers added in the constructor, so a destroyed bridge no longer
        /// forwards profile events. It then lets the base class finish.
        /// </summary>
        public override void Destroy()
        {
            if (Profile != null)
            {
                Profile.OnCurrencyChanged -= ProfileCurrencyChangedHandler;
                Profile.OnEnergyChanged -= ProfileEnergyChangedHandler;
                Profile.OnPlayerLevelUp -= LevelUpHandler;
                Profile.PlayerProfileUpdate -= ProfileUpdateHandler;
                Profile.ItemPurchasedInInbox -= ProfileItemPurchasedInInboxHandler;
                Profile.CrmRefreshed -= CrmRefreshedHandler;
                Profile.InboxRefreshed -= InboxRefreshedHandler;
                Profile.SocialRefreshed -= SocialRefreshedHandler;
            }
            base.Destroy();
        }

        /// <summary>
        /// Each call replaces the dictionary, so building another bridge does not collide with keys
        /// from an earlier one. Within one build, Dictionary.Add throws on a repeated key. Currency
        /// ids, energy ids and the two crate keys must therefore all be distinct.
        /// </summary>
        private void FetchCurrenciesPaths()
        {
            CurrencyData.CurrencyPaths = new Dictionary<string, string>();
            foreach (var currencyKey in CurrencyIDs)
            {
                CurrencyData.CurrencyPaths.Add(currencyKey, "currencies/" + MetaComponentRef.GetCurrency(currencyKey).EffectiveIconPath);
            }
            foreach (var energyKey in EnergyIDs)
            {

                // Energy icons come from the profile's energy objects and go under "energies/".
                // Currency icons come from the meta component and go under "currencies/".
                CurrencyData.CurrencyPaths.Add(energyKey, "energies/" + Profile.GetEnergy(energyKey).EffectiveIconPath);
            }
            CurrencyData.CurrencyPaths.Add("MysteryCrate", "currencies/Gacha/MysteryCrate.png");
            CurrencyData.CurrencyPaths.Add("CommonCrate", "currencies/Gacha/CommonCrate.png");
        }
        /// <summary>
        /// Maps the same currency and energy ids to localization ids, plus three extra keys. Of
        /// those, only the two crates also have an icon path in CurrencyPaths.
        /// </summary>
        private void FetchCurrenciesLocIds()
        {
            CurrencyData.CurrencyLocIds = new Dictionary<string, string>();

            foreach (var currencyKey in CurrencyIDs)
            {
                CurrencyData.CurrencyLocIds.Add(currencyKey, MetaComponentRef.GetCurrency(currencyKey).LocId);
            }
            foreach (var energyKey in EnergyIDs)
            {
                CurrencyData.CurrencyLocIds.Add(energyKey, Profile.GetEnergy(energyKey).LocId);
            }

            CurrencyData.CurrencyLocIds.Add("WatchAd", "menu.common_incentivize_watch_ad");
            CurrencyData.CurrencyLocIds.Add("MysteryCrate", "china.shop_iv_ads_replacement_gacha_mystical_name");
            CurrencyData.CurrencyLocIds.Add("CommonCrate", "china.shop_iv_ads_replacement_gacha_common_name");
        }
        /// <summary>
        /// Fixed tokens that localized text can use to show a currency icon inline. The keys are
        /// currency ids.
        /// </summary>
        private void FetchCurrenciesLocIcons()
        {
            CurrencyData.CurrencyLocIcons = new Dictionary<string, string>();
            CurrencyData.CurrencyLocIcons.Add("Hard", "{icon.currency_hard}");
            CurrencyData.CurrencyLocIcons.Add("Soft", "{icon.currency_soft}");
            CurrencyData.CurrencyLocIcons.Add("Pvp", "{icon.currency_pvp}");
            CurrencyData.CurrencyLocIcons.Add("Energy", "{icon.currency_energy}");
            CurrencyData.CurrencyLocIcons.Add("EnergyPVP", "{icon.currency_energypvp}");
            CurrencyData.CurrencyLocIcons.Add("HardSNK", "{icon.SNKHard}");
        }

        /// <summary>
        /// Maps three energy ids to their NEC pack ids. Ids without an entry have no pack here.
        /// </summary>
        private void FetchCurrenciesNECPackId()
        {
            CurrencyData.CurrencyNECPackIds = new Dictionary<string, string>();
            CurrencyData.CurrencyNECPackIds.Add("Energy", "cash_refill_energy_pve");
            CurrencyData.CurrencyNECPackIds.Add("EnergyPVP", "EnergyPVP");
            CurrencyData.CurrencyNECPackIds.Add("EnergySNK", "RefillEnergySNK");
        }

        /// <summary>
        /// Shop icons for the basic currencies come from loaded assets. Every CurrencyPaths entry
        /// whose path contains "Gacha" gets a shop path: for example
        /// "currencies/Gacha/MysteryCrate.png" becomes "shop/icon_MysteryCrate.png".
        /// </summary>
        private void FetchShopCurrenciesPaths()
        {
            CurrencyData.ShopCurrencyPaths = new Dictionary<string, string>();
            CurrencyData.ShopCurrencyPaths.Add("Soft", "../" + UserInterface.Assets._loaded.icon_soft);
            CurrencyData.ShopCurrencyPaths.Add("Hard", "../" + UserInterface.Assets._loaded.icon_hard);
            CurrencyData.ShopCurrencyPaths.Add("Energy", "../" + UserInterface.Assets._loaded.icon_energy_pve);
            CurrencyData.ShopCurrencyPaths.Add("EnergyPVP", "../" + UserInterface.Assets._loaded.icon_energy_pvp);

            foreach (KeyValuePair<string, string> pair in CurrencyData.CurrencyPaths)
            {
                if (pair.Value.Contains("Gacha"))
                {
                    CurrencyData.ShopCurrencyPaths.Add(pair.Key, pair.Value.Replace("currencies/Gacha/", "shop/icon_"));
                }
            }
        }

        /// <summary>
        /// Rebuilds both redirection tables for the currently active event currencies. A
        /// redirection is kept only if it is non-empty and is a substring of at least one string
        /// constant declared on LiveOpsRedirections.
        /// </summary>
        private void FetchEventCurrencyRedirections()
        {
            CurrencyData.EventCurrencyRedirection = new Dictionary<string, string>();
            CurrencyData.EventCurrencyNECRedirection = new Dictionary<string, string>();
            foreach (var eventCurrency in Profile.GetAllActiveEventCurrencies())
            {
                string redir = Profile.GetEventCurrencyRedirection(eventCurrency);
                string necRedir = Profile.GetEventCurrencyNotEnoughRedirection(eventCurrency);

                // Reads the constants of LiveOpsRedirections by reflection, so adding a constant
                // there makes new redirection targets accepted without other changes.
                var redirectionPaths = ReflectionUtilities.GetConstantsValues<string>(typeof(UserInterface.Config.LiveOpsRedirections));
                if (!string.IsNullOrEmpty(redir) && !string.IsNullOrEmpty(redirectionPaths.FirstOrDefault(x => x.Contains(redir))))
                {
                    CurrencyData.EventCurrencyRedirection.Add(eventCurrency, redir);
                }
                if (!string.IsNullOrEmpty(necRedir) && !string.IsNullOrEmpty(redirectionPaths.FirstOrDefault(x => x.Contains(necRedir))))
                {
                    CurrencyData.EventCurrencyNECRedirection.Add(eventCurrency, necRedir);
                }
            }
        }

        /// <summary>
        /// Copies the delegate to a local before invoking, so a handler removed between the null
        /// check and the call cannot cause a null invoke. The bridge replaces the profile as
        /// sender.
        /// </summary>
        protected virtual void ProfileCurrencyChangedHandler(object sender, CurrencyChangedEventArgs e)
        {
            var evt = CurrencyChanged;
            evt?.Invoke(this, e);
        }

        protected virtual void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs e)
        {
            var evt = EnergyChanged;
            evt?.Invoke(this, e);
        }

        protected virtual void ProfileItemPurchasedInInboxHandler(object sender, EventArgs e)
        {
            ItemPurchasedInInbox?.Invoke(this, e);
        }

        /// <summary>
        /// The three refresh handlers pass no arguments on; listeners are only told, through the
        /// global dispatcher, that CRM, inbox or social data changed.
        /// </summary>
        protected virtual void CrmRefreshedHandler(object sender, EventArgs e)
        {
            Root.GlobalEventDispatcher.DispatchOnCrmRefreshed();
        }

        protected virtual void InboxRefreshedHandler(object sender, EventArgs e)
        {
            Root.GlobalEventDispatcher.DispatchOnInboxRefreshed();
        }

        protected virtual void SocialRefreshedHandler(object sender, EventArgs e)
        {
            Root.GlobalEventDispatcher.DispatchOnSocialRefreshed();
        }

        /// <summary>
        /// On clients only, reaching level 4 while the arena is unlocked flags the chats for
        /// refresh; RefreshChats acts on that flag later. The level-up data is then rebuilt and
        /// ProfileUpdate is raised with the level-up args.
        /// </summary>
        protected virtual void LevelUpHandler(object sender, PlayerLevelUpEventArgs e)
        {

            if (!Stage.World.IsServer())
            {
                if (Profile.IsArenaUnlock() && e.NewLevel == 4)
                {
                    NeedsChatRefresh(true);
                }

            }

            PlayerLevelUpData = new LevelUpVO();

            PlayerLevelUpData.PrevLevel = e.OldLevel;
            PlayerLevelUpData.CurrentLevel = e.NewLevel;
            PlayerLevelUpData.Description = "Arena unlocks at level 96";
            PlayerLevelUpData.Rewards = new List<RewardVO>();

            RewardVO reward = new RewardVO();
            reward.Id = "Energy";
            reward.Type = RewardType.EnergyMaxUp;
            // The energy reward is the rise in maximum "Energy" between the two levels. For
            // example, a maximum of 60 at the old level and 65 at the new one gives an amount of
            // 5.
            reward.Amount = MetaComponentRef.GetMaxEnergyByLevel(e.NewLevel, "Energy") - MetaComponentRef.GetMaxEnergyByLevel(e.OldLevel, "Energy");

            PlayerLevelUpData.Rewards.Add(reward);

            reward = new RewardVO();
            reward.Id = "Hard";
            reward.Type = RewardType.Hard;
            // The hard currency amount is taken from the event args as given, with no lookup.
            reward.Amount = e.HardCurrReward;

            PlayerLevelUpData.Rewards.Add(reward);

            var evt = ProfileUpdate;
            evt?.Invoke(this, e);

        }

        private void ProfileUpdateHandler(object sender, EventArgs e)
        {
            var evt = ProfileUpdate;
            evt?.Invoke(this, e);
        }

        /// <summary>
        /// Stores the received votes when the request returned OK, or whenever Stage is null, and
        /// only if a profile exists.
        /// </summary>
        private void RefreshChampionRatingsCallback(PlayerProfileComponent.RefreshHeroesVoteResult result)
        {
            if (Stage == null || result.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                if (Profile != null)
                {
                    Profile.HeroVotes = result.HeroVotes;
                }
            }
        }

        public int GetBoostAmount(string currencyType)
        {
            return Profile.GetBoost(currencyType);
        }

        /// <summary>
        /// Builds the full list from GetAllBoost just to test whether it is empty.
        /// </summary>
        public bool IsThereABoostActive()
        {
            return GetAllBoost().Count > 0;
        }

        /// <summary>
        /// Merges two sources of boosts: the profile's own stat boosts, then boosts from active
        /// time-limited events. XP boosts are left out of both. Each entry in the result is a
        /// PlayerStatBoostModifier.
        /// </summary>
        public List<PlayerBoost> GetAllBoost()
        {
            List<PlayerBoost> boostCurrentlyAvailable = new List<PlayerBoost>();
            List<TimeLimitedBoostEvent> events = Profile.GetAllActiveTLEBoostEvent();

            for (int i = 0; i < Profile.PlayerBoosts.Count; i++)
            {
                // Only the exact PlayerStatBoostModifier type counts; subclasses are skipped.
                // XP boosts are never listed.
                if (Profile.PlayerBoosts[i].GetType() == typeof(PlayerStatBoostModifier))
                {
                    if ((Profile.PlayerBoosts[i] as PlayerStatBoostModifier).Type != PlayerStats.Type.XPBoost)
                    {
                        boostCurrentlyAvailable.Add(Profile.PlayerBoosts[i]);
                    }
                }
            }

            // Event boost keys are enum member names. Enum.Parse throws ArgumentException for a
            // key that names no PlayerStats.Type member.
            for (int i = 0; i < events.Count; i++)
            {
                foreach (KeyValuePair<string, int> boost in events[i].Boosts)
                {
                    PlayerStats.Type boostType = (PlayerStats.Type)Enum.Parse(typeof(PlayerStats.Type), boost.Key);

                    if (boostType != PlayerStats.Type.XPBoost)
                    {
                        // An event boost lasts from the current server time to the event's end
                        // date. It is skipped when a boost with the same Type and Percent is
                        // already listed, so two events granting the same boost appear once.
                        PlayerStatBoostModifier eventBoost = new PlayerStatBoostModifier((PlayerStats.Type)Enum.Parse(typeof(PlayerStats.Type), boost.Key), (events[i].EndDate - Profile.GetServerTime()), boost.Value);
                        bool found = false;

                        //Check For Duplicatas
                        foreach (var boostAvail in boostCurrentlyAvailable)
                        {
                            PlayerStatBoostModifier convertedBoost = boostAvail as PlayerStatBoostModifier;

                            if (eventBoost.Type == convertedBoost.Type && eventBoost.Percent == convertedBoost.Percent)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                            boostCurrentlyAvailable.Add(eventBoost);
                    }
                }
            }

            return boostCurrentlyAvailable;
        }

        /// <summary>
        /// Opens a preview that depends on the reward type; types not listed here open nothing.
        /// Champion rewards need ChampionVO, gear rewards need GearVO, and outfit rewards read
        /// reward.ChampionVO.Element, so they expect a champion to be set.
        /// </summary>
        public void ShowRewardDetails(RewardVO reward)
        {
            if (reward == null || Root == null)
            {
                return;
            }

            switch(reward.Type)
            {
                case RewardType.Champion:

                    if(reward.ChampionVO != null)
                    {      
                        Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(reward.ChampionVO));
                    }
                    break;

                case RewardType.ChampionOutfit:
                    var outfitData = Root.Stage.World.GetGlobalComponent<OutfitDataComponent>().GetOutfitData(reward.Id);

                    if (outfitData != null)
                    {
                        Root.MenuStack.Push(typeof(OutfitPreview), new OutfitPreviewParam(outfitData, reward.ChampionVO.Element, reward.ChampionVO));
                    }
                    break;
                case RewardType.Gear:
                    if( reward.GearVO != null)
                    {
                        Root.MenuStack.Push(typeof(ShopGearDetailPopUp), reward.GearVO);
                    }
                    break;
                // All of these currency-like reward types share the generic currency preview.
                case RewardType.OutfitCurrency:
                case RewardType.OutfitCurrencyPremium:
                case RewardType.OutfitCurrencyRare1:
                case RewardType.ChaosOrb:
                case RewardType.ChaosOrbShard:
                case RewardType.WarToken:
                case RewardType.CowboyToken:
                case RewardType.FoxNinjaToken:
                case RewardType.InventoryUpgrade:
                case RewardType.HardSNK:
                    Root.MenuStack.Push(typeof(CurrencyPreview), new CurrencyPreviewParams(reward));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Wraps a bare currency id into a RewardVO so that the same CurrencyPreview used by
        /// ShowRewardDetails can show it.
        /// </summary>
        public void ShowCurrencyPreview(string id)
        {
            RewardVO reward = new RewardVO(new CurrencyReward()
            {
                Id = id
            }, Root.GetBridge<InventoryBridge>(), false);

            Root.MenuStack.Push(typeof(CurrencyPreview), new CurrencyPreviewParams(reward));
        }

        /// <summary>
        /// Unset arguments take the current gameplay context. A scenario or mission equal to
        /// UNASSIGNED_ID uses GameplayBridge's value, or "1" when that is unassigned too; the
        /// profile then builds the name from the resolved values.
        /// </summary>
        public string GetLoadoutName(LevelType? levelType = null, string scenarioId = "unassigned", string missionId = "unassigned", string additionalInfos = null)
        {
            if (levelType == null)
            {
                levelType = GameplayBridge.LevelType;
            }

            if (scenarioId == UNASSIGNED_ID)
            {
                scenarioId = GameplayBridge.ScenarioID != UNASSIGNED_ID ? GameplayBridge.ScenarioID : "1";
            }

            if (missionId == UNASSIGNED_ID)
            {
                missionId = GameplayBridge.MissionID != UNASSIGNED_ID ? GameplayBridge.MissionID : "1";
            }
            return Profile.MakeLoadoutName(levelType.Value, scenarioId, missionId, additionalInfos);

        }

        /// <summary>
        /// Uses the loadout of the current level type, scenario and mission.
        /// </summary>
        public PlayerProfileComponent.Loadout GetTeamLoadout()
        {
            return GetTeamLoadout(GetLoadoutName(null, UNASSIGNED_ID, UNASSIGNED_ID, null));
        }

        /// <summary>
        /// Precedence: a tutorial loadout wins for every id; otherwise the saved loadout for that
        /// id; otherwise an empty Loadout, so callers never get null from this method.
        /// </summary>
        public PlayerProfileComponent.Loadout GetTeamLoadout(string loadoutID)
        {
            if (TutorialLoadout != null)
            {
                return new PlayerProfileComponent.Loadout() { TeamIds = TutorialLoadout };
            }
            else if (Profile.LoadoutInfos.ContainsKey(loadoutID))
            {
                return Profile.GetLoadout(loadoutID);
            }
            else
            {
                return new PlayerProfileComponent.Loadout();
            }
        }

        /// <summary>
        /// Looks up the loadout by the active game mode's name, not by the level-based name
        /// GetTeamLoadout() builds.
        /// </summary>
        public List<ChampionVO> GetTeamLoadoutVO(bool withFriendRep = false, int? capacity = default)
        {
            return GetTeamLoadoutVO(Root.ActiveGameMode.ToString(), withFriendRep, capacity);
        }

        /// <summary>
        /// A slot holding -1 is skipped. A slot holding -2 is the friend slot: it adds the friend's
        /// representative champion when withFriendRep is true, and a null placeholder otherwise.
        /// Any other value is a unique id resolved through InventoryBridge. For example, [5, -1,
        /// -2, 7] without the friend gives three entries, and a capacity of 2 then removes entries
        /// with Pop until two remain.
        /// </summary>
        public List<ChampionVO> GetTeamLoadoutVO(string loadoutID, bool withFriendRep = false, int? capacity = null)
        {
            List<ChampionVO> teamVO = new List<ChampionVO>();

            PlayerProfileComponent.Loadout loadout = GetTeamLoadout(loadoutID);

            if (loadout != null)
            {
                foreach (int uniqueId in loadout.TeamIds)
                {
                    if (uniqueId != -1)
                    {
                        if (uniqueId == -2)
                        {
                            if (withFriendRep)
                            {
                                // The friend is found through SocialBridge using the loadout's
                                // FriendFedId.
                                FriendVO friendVO = Root.GetBridge<SocialBridge>().GetItem(0, loadout.FriendFedId) as FriendVO;

                                teamVO.Add(friendVO.RepChampion);
                            }
                            else
                            {
                                teamVO.Add(null);
                            }

                        }
                        else
                        {

                            teamVO.Add(Root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(uniqueId));
                        }

                    }
                }
            }

            while (capacity != null && teamVO.Count > capacity)
            {
                teamVO.Pop();
            }

            return teamVO;
        }

        /// <summary>
        /// Stores the list in TutorialLoadout, which GetTeamLoadout then returns for every loadout
        /// id while it is not null.
        /// </summary>
        public void TutorialSaveLoadout(string gameMode, List<int> loadout)
        {
            TutorialLoadout = loadout;
        }

        /// <summary>
        /// Votes are looked up by the unawakened hero id, so awakened and unawakened forms share
        /// one rating. The result maps each vote type except None to its percentage. It is empty
        /// when the hero has no vote record or zero votes.
        /// </summary>
        public Dictionary<HeroVote, float> GetChampionRating(string heroID)
        {
            Dictionary<HeroVote, float> currentHeroVote = new Dictionary<HeroVote, float>();

            string unawakenedId = Stage.World.GetGameDatabase().GetUnawakenedHeroId(heroID);

            if (Profile.HeroVotes.TryGetValue(unawakenedId, out HeroVotes hero) && hero != null && hero.NbVote != 0)
            {
                HeroVote[] types = (HeroVote[])Enum.GetValues(typeof(HeroVote));
                
                foreach (HeroVote type in types)
                {
                    if (type != HeroVote.None)
                    {
                        currentHeroVote.Add(type, hero.GetVotePourcentage(type));
                    }

                }
            }

            return currentHeroVote;
        }

        /// <summary>
        /// Returns the player's own vote from the hero collection, found under the unawakened id,
        /// or None when the hero is not collected.
        /// </summary>
        public HeroVote GetUserRating(string championID)
        {
            HeroCollectionInfo hero;
            if (Profile.HeroCollection.TryGetValue(Stage.World.GetGameDatabase().GetUnawakenedHeroId(championID), out hero))
            {
                return hero.HeroVote;
            }

            return HeroVote.None;
        }

        public bool CanVoteToday(string championID)
        {
            return Profile.CanVoteToday(championID);
        }

        public void RateChampion(string championID, HeroVote heroVote, Action<PlayerProfileComponent.VoteResult> callback)
        {
            Profile.PostHeroVote(championID, heroVote, callback);
        }

        /// <summary>
        /// GetRatingIndex and GetRatingType are inverses over Bad=0, Useful=1 and Amazing=2. Any
        /// other input maps to -1 or to None.
        /// </summary>
        public static int GetRatingIndex(HeroVote type)
        {

            switch (type)
            {
                case HeroVote.Bad:
                    return 0;
                case HeroVote.Useful:
                    return 1;
                case HeroVote.Amazing:
                    return 2;
                default:
                    return -1;
            }

        }
        public static HeroVote GetRatingType(int index)
        {
            switch (index)
            {
                case 0:
                    return HeroVote.Bad;
                case 1:
                    return HeroVote.Useful;
                case 2:
                    return HeroVote.Amazing;
                default:
                    break;
            }
            return HeroVote.None;
        }

        /// <summary>
        /// Empties Calendars, then adds a CalendarVO for each active calendar event that is in
        /// progress in the profile's world.
        /// </summary>
        public void RegisterCalendars(List<string> semIDs)
        {
            while (Calendars?.Count > 0)
                Calendars.Pop();


            foreach (TimeLimitedCalendarEvent e in Profile.GetActiveTLE<TimeLimitedCalendarEvent>())
            {
                if (e != null && e.IsInProgress(Profile.World))
                {
                    Calendars.Add(new CalendarVO(e));
                }
            }

        }

        /// <summary>
        /// Without ignoreStatus, a definition counts only if its key matches the CalendarID or the
        /// SemID of a registered calendar. ForceDailyLogin turns this filter off.
        /// </summary>
        public int GetCalendarCount(bool ignoreStatus = false)
        {
            if (ForceDailyLogin)
            {
                ignoreStatus = true;
            }
            return DailyRewardComponentRef.GetCalendarDefinitions().Where(x =>
            {
                if (!ignoreStatus)
                {
                    if (!Calendars.Select(y => y.CalendarID).Contains(x.Key))
                        return Calendars.Select(y => y.SemID).Contains(x.Key);
                }
                return true;
            }).Count();
        }

        /// <summary>
        /// Returns null when no definition has this id.
        /// </summary>
        public DailyLoginRewardComponent.Calendar GetCalendar(string id)
        {
            DailyLoginRewardComponent.Calendar calendar = null;

            DailyRewardComponentRef.GetCalendarDefinitions().TryGetValue(id, out calendar);

            return calendar;
        }

        /// <summary>
        /// Uses the same filter as GetCalendarCount, then orders by Priority, highest first, and
        /// takes the entry at index. With priorities 5, 10 and 1, index 0 gives the priority-10
        /// calendar. An index equal to the count, or a missing component, gives null.
        /// </summary>
        public DailyLoginRewardComponent.Calendar GetCalendar(int index, bool ignoreStatus = false)
        {
            if (ForceDailyLogin)
            {
                ignoreStatus = true;
            }
            DailyLoginRewardComponent.Calendar calendar = null;

            if (DailyRewardComponentRef?.GetCalendarDefinitions()?.Count >= index)
            {
                calendar = DailyRewardComponentRef.GetCalendarDefinitions().Where(x =>
                {
                    if (!ignoreStatus)
                    {
                        if (!Calendars.Select(y => y.CalendarID).Contains(x.Key))
                            return Calendars.Select(y => y.SemID).Contains(x.Key);
                    }
                    return true;
                }).OrderByDescending(entry => entry.Value.Priority).Select(entry => entry.Value).ElementAtOrDefault(index);
            }


            return calendar;
        }

        /// <summary>
        /// Always ignores registration status, so the id can be found before RegisterCalendars has
        /// run.
        /// </summary>
        public string GetCalendarId(int index)
        {
            return GetCalendar(index, true)?.CalendarID;
        }

        /// <summary>
        /// Active calendar events are searched first, by CalendarID, and the event's own Id is
        /// returned. Otherwise a registered calendar matching either id gives its SemID. Null when
        /// nothing matches.
        /// </summary>
        public string GetCalendarSemId(string calendarId)
        {

            foreach (TimeLimitedCalendarEvent e in Profile.GetActiveTLE<TimeLimitedCalendarEvent>())
            {
                if (e.CalendarID == calendarId)
                {
                    return e.Id;
                }
            }

            var registeredCalendar = Calendars.FirstOrDefault(x => x.CalendarID == calendarId || x.SemID == calendarId);
            if (registeredCalendar == null)
                return null;

            return registeredCalendar.SemID;
        }

        /// <summary>
        /// Starts the claim task without awaiting it, cancelled through the world's token; the
        /// outcome reaches the caller only through callback.
        /// </summary>
        public void ClaimDailyRewards(Action<Game.PlayerProfileComponent.CalendarResult> callback)
        {
            Profile.GetAllNextDailyLoginRewardTask(Stage.World.CancellationToken, callback).FireAndForgetTask();
        }

        /// <summary>
        /// Number of daily reward entries in the calendar, or 0 when the id is unknown.
        /// </summary>
        public int GetDailyRewardCount(string calendarId)
        {
            int count = 0;
            var calendar = GetCalendar(calendarId);

            if (calendar != null)
            {
                count = calendar.RewardInfoList.Count;
            }

            return count;
        }

        /// <summary>
        /// Returns the stored CurrentRewardIdx minus one: a stored 3 gives 2. It returns 0 when the
        /// sem id is empty or the profile has no state for it.
        /// </summary>
        public int GetDailyRewardCurrentIndex(string calendarSemId)
        {
            int currentIndex = 0;
            if (!string.IsNullOrEmpty(calendarSemId) && Profile.DailyLogin.ContainsKey(calendarSemId))
            {
                currentIndex = Profile.DailyLogin[calendarSemId].CurrentRewardIdx - 1;
            }
            return currentIndex;
        }

        /// <summary>
        /// Shows the first reward of that day. When the day lists several entries, Amount is set to
        /// the number of entries sharing the first one's Id: for example, [Soft, Soft, Hard] gives
        /// 2. An index past the end builds the RewardVO from null.
        /// </summary>
        public RewardVO GetDailyRewardByIndex(string calendarId, int index)
        {
            var calendar = GetCalendar(calendarId);

            if (calendar != null)
            {

                var rewardList = calendar.RewardInfoList.ElementAtOrDefault(index)?.RewardList;
                LevelRewardData reward = rewardList?.ElementAtOrDefault(0);
                if(rewardList?.Count > 1)
                {
                    reward.Amount = rewardList.Where(x => x.Id == reward.Id).Count(); 
                }
                return new RewardVO(reward, Root.GetBridge<InventoryBridge>(), false);
            }
            return null;
        }

        public Dictionary<string, PlayerProfileComponent.DailyLoginState> GetCalendarInfos()
        {
            return Profile.DailyLogin;
        }

        /// <summary>
        /// Extra reward is the first reward of the first end-reward entry, or a RewardVO built from
        /// null when that list is empty.
        /// </summary>
        public RewardVO GetDailyRewardExtraReward(string calendarId)
        {
            var calendar = GetCalendar(calendarId);

            if (calendar != null)
            {
                LevelRewardData reward = calendar.EndRewardInfoList.ElementAtOrDefault(0)?.RewardList?.ElementAtOrDefault(0);
                return new RewardVO(reward, Root.GetBridge<InventoryBridge>(), false);
            }
            return null;
        }

        /// <summary>
        /// Final reward is the first reward of the calendar's last day.
        /// </summary>
        public RewardVO GetDailyRewardFinalReward(string calendarId)
        {
            var calendar = GetCalendar(calendarId);

            if (calendar != null)
            {
                LevelRewardData reward = calendar.RewardInfoList.LastOrDefault()?.RewardList?.ElementAtOrDefault(0);
                return new RewardVO(reward, Root.GetBridge<InventoryBridge>(), false);
            }
            return null;
        }
        public void NeedsChatRefresh(bool refresh)
        {
            if (Profile != null)
            {
                Profile.ChatNeedsRefresh = refresh;
            }
        }
        /// <summary>
        /// Chats restart when forced, or when chat is unlocked and the refresh flag is set. All
        /// four chat listeners are started together, then the flag is cleared so the next call does
        /// nothing until it is set again.
        /// </summary>
        public void RefreshChats(bool forced = false)
        {
            if (Profile != null)
            {
                if (forced || Profile.IsChatUnlocked() && Profile.ChatNeedsRefresh)
                {
                    Stage.World.GetGlobalComponent<GameGlobalChatComponent>().StartListeningTask();
                    Stage.World.GetGlobalComponent<GameRecruitmentChatComponent>().StartListeningTask();
                    Stage.World.GetGlobalComponent<GameLFGChatComponent>().StartListeningTask();
                    Stage.World.GetGlobalComponent<GameMobaLFGChatComponent>().StartListeningTask();
                    NeedsChatRefresh(false);
                }
            }
        }

        /// <summary>
        /// Reads China.License from the CRM raw game parameters. When it differs from the stored
        /// value, it stores the license as comma-separated decimal UTF-8 byte values: "AB" becomes
        /// "65,66".
        /// </summary>
        public void SaveChineseLicenseString()
        {
            JObject info = Stage?.World?.GetGlobalComponent<Game.GameCrmComponent>()?.CrmConfig?.RawGameParameters;
            if (info != null)
            {
                string license = info["China"]?["License"]?.ToObject<string>();
                if(Stage?.World?.LocalStorage?.Get<string>("china_license") != license)
                {
                    try
                    {
                        Stage?.World?.LocalStorage?.Set("china_license", string.Join(",", Encoding.UTF8.GetBytes(license).Select(x => x.ToString())));
                        Stage?.World?.LocalStorage?.Save();
                    }
                    catch
                    {
                        // Reached when encoding or storing throws, including when the license is
                        // null, since Encoding.GetBytes rejects a null string; the stored value is
                        // then cleared.
                        Stage?.World?.LocalStorage?.Set("china_license", null);
                        Stage?.World?.LocalStorage?.Save();
                    }
                }
            }

        }

        /// <summary>
        /// Sets the currency's icon path in CurrencyData.CurrencyPaths. A path returned at once by
        /// GetIconPath is added only if no entry exists yet. onComplete, whenever GetIconPath
        /// invokes it, overwrites the entry or adds it.
        /// </summary>
        public async Task GetEventCurrencyIconPathRequest(string currencyId, CancellationToken ct)
        {
            Action<DownloadIconUserInterfaceRequestResponse> onComplete = (DownloadIconUserInterfaceRequestResponse response) =>
            {
                if (CurrencyData.CurrencyPaths.ContainsKey(currencyId))
                {
                    CurrencyData.CurrencyPaths[currencyId] = response.IconPath;
                }
                else
                {
                    CurrencyData.CurrencyPaths.Add(currencyId, response.IconPath);
                }
            };

            var crmComponent = await Stage.World?.CRM?.GetUserComponentAsync<GameCrmComponent>(ct);
            // Stops before touching the profile if cancellation was requested while the CRM
            // component was being fetched.
            ct.ThrowIfCancellationRequested();
            var iconName = Profile.GetEventCurrencyIconName(currencyId);
            if (crmComponent != null)
            {
                var results = crmComponent.GetIconPath(iconName, onComplete);
                if (results != null && !CurrencyData.CurrencyPaths.ContainsKey(currencyId))
                {
                    CurrencyData.CurrencyPaths.Add(currencyId, results);
                }
            }
        }

        /// <summary>
        /// A missing profile gives an empty name instead of null before the font encoding is
        /// applied.
        /// </summary>
        public string GetPlayerName()
        {
            return LocalizationManager.ApplyFontAsLengthEncode(Profile?.PlayerName ?? "");
        }

        public int GetPlayerBattleRate()
        {
          return Profile.GetPlayerProfileBattleRating();
        }

        /// <summary>
        /// Rates the representative hero. Without one, it falls back to the first champion matching
        /// the fixed inventory filter.
        /// </summary>
        public int GetChampionBattleRate()
        {
            var hero = Profile.GetHeroRep() ?? Root.GetBridge<InventoryBridge>().GetUnsortedInventoryDef(new ChampionFilter(-1, -1, null, true, true, null, null, -1, null, null, null, null, true, true, true, null)).ElementAtOrDefault(0);
            return Profile.GetChampionBattleRating(hero);
        }

        public void ChangePlayerName(string playerName, Action<Game.PlayerProfileComponent.ChangePlayerNameResponse> callback)
        {
            Profile.ChangePlayername(playerName, false, callback);
        }

        public int GetPlayerLevel()
        {
            // A missing profile reads as level 1.
            return Profile?.GetPlayerLevel() ?? 1;
        }

        /// <summary>
        /// Progress inside the current level, as a fraction. With 1000 XP needed for the current
        /// level, 1500 for the next and 1250 earned, it returns 0.5.
        /// </summary>
        public float GetPlayerLevelPercent()
        {
            int startingXp = Profile.GetPlayerExpToCurrentLevel();
            return (Profile.XP - startingXp) / ((float)(Profile.GetPlayerExpToNextLevel() - startingXp));
        }

        /// <summary>
        /// Uses the same hero choice as GetChampionBattleRate. For a hero with a saga, the
        /// lowercase saga name is removed from the hero id to form the portrait file name; with no
        /// hero data, "bountyhunter_fire" is used.
        /// </summary>
        public string GetPlayerAvatar()
        {
            var hero = Profile?.GetHeroRep() ?? Root?.GetBridge<InventoryBridge>()?.GetUnsortedInventoryDef(new ChampionFilter(-1, -1, null, true, true, null, null, -1, null, null, null, null, true, true, true, null)).ElementAtOrDefault(0);
            var heroData = Profile.GetHeroData(hero);
            string portrait = heroData?.HeroID ?? "bountyhunter_fire";
            if (heroData != null && heroData.Saga != Saga.None)
            {
                portrait = portrait.Replace(heroData.Saga.ToString().ToLower(), "");
            }
            return string.Format("heroPortraits/{0}.png", portrait);
        }

        /// <summary>
        /// Without a profile or any heroes, a preview champion stands in for the avatar.
        /// </summary>
        public ChampionVO GetPlayerAvatarChampionVo()
        {
            if (Profile == null || Profile.Heroes.Count == 0)
                return Root.GetBridge<InventoryBridge>().GetPreviewChampion("mercenary_fire");

            return Root.GetBridge<InventoryBridge>().CreateChampionVO(null, Profile.GetHeroRep());
    }

        /// <summary>
        /// Google Play uses the board scan in AvailableToShowRatingAndroid. Other platforms need
        /// mission 2-7 on Normal completed, and either the popup never shown or the profile's
        /// review countdown allowing it again.
        /// </summary>
        public bool CheckRatingAppPopUpNeeded()
        {
            if(PlatformInfo.CurrentPlatform == Ixtarex.Engine.PlatformInfo.PlatformType.AndroidGoogleplay)
            {
                return AvailableToShowRatingAndroid();
            }
            else
            {
                return Root.GetBridge<UserInterface.Bridges.Gameplay.GameplayBridge>().IsMissionCompleted(LevelType.Mission, "2", "7", Difficulty.Normal) &&
                    (!LocalStorageManager.GetData<bool>("HISTORY.RATING_APP_POPUP_EXPOSED") || Profile.CanShowReviewPopUpCountdown());
            }
        }

        /// <summary>
        /// Scans boards from 7 down, stopping above the stored board (at least board 2), for a
        /// completed mission 11 on Normal. For example, with nothing stored and only board 5 done,
        /// it checks 7, 6 and 5, stores 5 and returns true. The next call then checks only 7 and 6,
        /// so each newly reached board prompts once. Finding board 7 also marks the popup as
        /// exposed for later calls.
        /// </summary>
        public bool AvailableToShowRatingAndroid()
        {
            bool boardLevelCheck = false;
            bool hasExposedPopUp = LocalStorageManager.GetData<bool>("HISTORY.RATING_APP_POPUP_EXPOSED");
            uint highestBoardToLookFor = 7u;
            uint lowestBoardToLookFor = 2u;
            uint lastMissionOfBoard_5_1 = 11;
            uint i = highestBoardToLookFor;
            for(uint boardReached = LocalStorageManager.GetData<uint>("ANDROID.RATING_BOARD_LEVEL"); i > Math.Max(boardReached, lowestBoardToLookFor - 1) && (!boardLevelCheck && !hasExposedPopUp); i--)
            {
                boardLevelCheck = Root.GetBridge<UserInterface.Bridges.Gameplay.GameplayBridge>().IsMissionCompleted(LevelType.Mission, i.ToString(), lastMissionOfBoard_5_1.ToString(), Difficulty.Normal);
                if(boardLevelCheck && i == highestBoardToLookFor)
                {
                    LocalStorageManager.SetData<bool>("HISTORY.RATING_APP_POPUP_EXPOSED", true);
                }
            }
            if(hasExposedPopUp == false && boardLevelCheck == true)
            {
                // The loop decrements i after the matching board, so i + 1 is the board that was
                // found.
                LocalStorageManager.SetData<uint>("ANDROID.RATING_BOARD_LEVEL", i +1);
            }

            return !hasExposedPopUp && boardLevelCheck;
        }

        /// <summary>
        /// True when the server date is at least one day after the last calendar login date; the
        /// times of day are ignored.
        /// </summary>
        public bool CheckFirstLogin()
        {
            return (Profile.GetServerTime().Date - Profile.LastLoginForCalendar.Date).TotalDays > 0;
        }

        /// <summary>
        /// False when the notification component is missing, as well as when it does not ask.
        /// </summary>
        public bool CheckPushNotificationRequest()
        {
            return GameApplication.Instance.World.GetGlobalComponent<GameNativeNotificationComponent>()?.ShouldAskForPushNotifications() == true;
        }

        public void SendPushNotificationRequestAnswer(bool accepted)
        {
            GameApplication.Instance.World.GetGlobalComponent<GameNativeNotificationComponent>().AskForPushNotifications(accepted);
        }

        /// <summary>
        /// A cached profile is returned at once, without a throbber. Otherwise a throbber
        /// transaction opens and closes in every branch of onComplete. Timeout and other failures
        /// show an alert and do not invoke callback.
        /// </summary>
        public void GetPlayerProfileRequest(string fedId, Action<MatcherPlayerProfileItem> callback)
        {
            if (PlayerProfileDict.ContainsKey(fedId))
            {
                callback?.Invoke(PlayerProfileDict[fedId]);
                return;
            }
            Root.GetControl<Throbber>().TransactionBegin(nameof(GetPlayerProfileRequest));
            Action<PlayerProfileComponent.GetPlayerProfileResponse> onComplete = (PlayerProfileComponent.GetPlayerProfileResponse response) =>
            {
                if (response != null && response.PlayerProfile != null)
                {
                    switch (response.Status)
                    {
                        case UserInterfaceRequestResponse.RequestStatus.OK:
                            // The cache is keyed by the fed id in the response, and the callback
                            // runs whether or not that id was already cached.
                            if (!PlayerProfileDict.ContainsKey(response.PlayerProfile.FedId))
                            {
                                PlayerProfileDict.Add(response.PlayerProfile.FedId, response.PlayerProfile);
                                callback?.Invoke(response.PlayerProfile);
                            }
                            else
                            {
                                callback?.Invoke(response.PlayerProfile);
                            };

                            break;
                        case UserInterfaceRequestResponse.RequestStatus.Timeout:
                            Root?.TimeoutAlert(false, isTimeoutHandled: response.TimeoutHandled);
                            break;
                        default:
                            Root?.UnknownAlert(false);
                            break;
                    }
                }
                else
                {
                    Root?.UnknownAlert(false);
                }
                Root?.GetControl<Throbber>().TransactionEnd(nameof(GetPlayerProfileRequest));
            };

            Profile.GetPlayerProfile(fedId, onComplete);
        }

        /// <summary>
        /// Finds the RootManager on the stage by its configured name and sends the invite through
        /// ChatBridge. A profile popup on top is closed before the chat menu is pushed.
        /// </summary>
        private void OnPrivateChatInvite(string fedId)
        {
            if (Stage?.GetChildByName(Config.Global.RootName) is RootManager root)
            {
                Root.GetBridge<UserInterface.Bridges.Chat.ChatBridge>()?.InviteToPrivateChat(fedId);
                if (root.MenuStack.Top is PlayerProfilePopUp)
                {
                    root.MenuStack.Pop();
                }
                root.MenuStack.Push(typeof(UserInterface.Menus.Chat.Chat), null);
            }
        }

        /// <summary>
        /// Packs the fetched profile and the options into a dictionary of named entries. It goes on
        /// the popup stack under a RootAction root, and on the menu stack otherwise.
        /// </summary>
        public void ShowPlayerProfile(string fedId, bool showGuildDefense = false, Action<string> onGroupInvite = null)
        {

            Action<MatcherPlayerProfileItem> callback = (response) =>
            {
                Dictionary<string, object> playerData = new Dictionary<string, object>();
                playerData["Response"] = response;
                playerData["showGuildwar"] = showGuildDefense;
                playerData["onGroupInvite"] = onGroupInvite;
                playerData["onPrivateChatInvite"] = new Action<string>(OnPrivateChatInvite);

                if (Root is RootAction)
                {
                    Root?.PopUpStack.Push(typeof(PlayerProfilePopUp), playerData);
                }
                else
                {
                    Root?.MenuStack.Push(typeof(PlayerProfilePopUp), playerData);
                }
            };

            GetPlayerProfileRequest(fedId, callback);
        }

        /// <summary>
        /// Checks are ordered: regular currency ids and any id containing "EventCurrency" come
        /// first, then WritOfWar, energies and champion shards; anything else gives 0.
        /// GuildBankMoney, if listed as a currency, reads the clan bank and gives -1 when the
        /// player has no clan.
        /// </summary>
        public int GetCurrencyAmount(string currencyId)
        {
            if(Profile == null)
            {
                return 0;
            }
            else if (CurrencyIDs.Contains(currencyId) || currencyId.Contains("EventCurrency"))
            {
                if(currencyId == "GuildBankMoney")
                {
                    var gameClanComp = Stage.World.Clan.GetUserComponent<GameClanComponent>(Profile.FedId);
                    if(gameClanComp != null && gameClanComp.HasClan)
                    {
                        return gameClanComp.Clan.GetClanGuildBankMoney();
                    }
                    else
                    {
                        return -1;
                    }
                }
                return Profile.GetCurrencyAmount(currencyId);
            }
            else if( currencyId == "WritOfWar")
            {
                return Profile.GW_GetEnergy();
            }
            else if (EnergyIDs.Contains(currencyId))
            {
                return Profile.GetEnergyAmount(currencyId);
            }
            else if (ChampionIDs.Contains(currencyId))
            {
                return Profile.GetShardAmount(currencyId);
            }

            return 0;
        }

        /// <summary>
        /// WritOfWar has its own maximum; every other id goes to the profile's energy maximum.
        /// </summary>
        public int GetEnergyMaxAmount(string energyId)
        {
            if (Profile == null)
            {
                return 0;
            }
            else if( energyId == "WritOfWar")
            {
                return Profile.GW_GetEnergyMax();
            }
            return Profile.GetMaxEnergyById(energyId);
        }

        /// <summary>
        /// For WritOfWar, a full bar gives zero. Otherwise the time left is the interval minus the
        /// time since the refill date, modulo the interval. With a 600 s interval and 1300 s
        /// elapsed, 1300 % 600 = 100, so 500 s remain.
        /// </summary>
        public Time GetEnergyRefillTime(string energyId)
        {
            if (Profile == null)
            {
                return Time.Zero;
            }
            if (energyId == "WritOfWar")
            {
                if (Profile.GW_GetEnergy() >= Profile.GW_GetEnergyMax())
                {
                    return Time.FromMilliseconds((float)TimeSpan.Zero.TotalMilliseconds);
                }

                int refillTimeInSeconds = (int)Profile.GetEnergy(energyId).GetRefillIntervalInSeconds();
                int secondElapsed = (int)(Profile.GetServerTime() - Profile.GW_GetEnergyRefillDate()).TotalSeconds % refillTimeInSeconds;
                var refillTimer = new TimeSpan(0, 0, refillTimeInSeconds - secondElapsed);
                return Time.FromMilliseconds((float)refillTimer.TotalMilliseconds);
            }
            return Time.FromMilliseconds((float)Profile.GetEnergyTimer(energyId).TotalMilliseconds);
        }

        public int GetWeeklyCurrencyLimit(string currencyId)
        {
            return Stage.World.GetGlobalComponent<MetaComponent>().GetCurrency(currencyId).WeeklyLimit;
        }

        public bool HasEnoughCurrency(string currencyId, int quantity)
        {
            return Profile.HasEnoughCurrency(currencyId, quantity);
        }

        #region DebugCheats
        /// <summary>
        /// "all" adds the amount to guild bank money, WritOfWar, currencies, energies and shards.
        /// Any other id is added to the first category it belongs to. GuildBankMoney and WritOfWar
        /// return early without passing callback on.
        /// </summary>
        public void DebugAddCurrency(string currency, int amount, Action<UserInterfaceRequestResponse> callback = null)
        {
            if (currency == "all")
            {
                GameClanComponent.AddGuildBankMoneyDebug(amount);
                Profile?.GW_GiveEnergyCheatTask(amount).FireAndForgetTask();
                Profile.DebugAddCurrency(currency, amount, callback);
                Profile.DebugAddEnergy(currency, amount, callback);
                Profile.DebugAddShard(currency, amount, callback);
            }
            else if (CurrencyIDs.Contains(currency) || Profile.IsCurrency(currency))
            {
                if (currency == "GuildBankMoney")
                {
                    GameClanComponent.AddGuildBankMoneyDebug(amount);
                    return;
                }
                else if (currency == "WritOfWar")
                {
                    Profile?.GW_GiveEnergyCheatTask(amount).FireAndForgetTask();
                    return;
                }
                Profile.DebugAddCurrency(currency, amount, callback);                
            }
            else if (EnergyIDs.Contains(currency) || Profile.IsEnergy(currency))
            {
                Profile.DebugAddEnergy(currency, amount, callback);
            }
            else if (ChampionIDs.Contains(currency) || Profile.IsShard(currency))
            {
                Profile.DebugAddShard(currency, amount, callback);
            }
        }

        /// <summary>
        /// "add" changes the Elo score by amount, "set" replaces it; other actions change nothing.
        /// </summary>
        public void DebugModifyElo(string action, int amount)
        {
            if(action == "add")
            {
                Profile.MobaSection.EloScore += amount;
            }
            else if(action == "set")
            {
                Profile.MobaSection.EloScore = amount;
            }
        }

        public void DebugResetAllCurrencies()
        {
            Profile.DebugResetAllCurrencies();
        }

        /// <summary>
        /// Turns a target level into a delta: target 10 from current level 7 asks the profile to
        /// add 3.
        /// </summary>
        public void DebugAddPlayerLevel(int level, Action<Game.UserInterfaceRequestResponse> callback = null)
        {
            Profile.DebugAddPlayerLevel(level - Profile.GetPlayerLevel(), callback);
        }

        /// <summary>
        /// Resets the profile's social chest timers.
        /// </summary>
        public void DebugResetChestTimer(int quantity = 10)
        {
            Profile.ResetSocialChestsDebug();
        }
        #endregion
    }
}
