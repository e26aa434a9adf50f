/*
 * Loads the gacha design workbook in the background and, whenever its tables change, reads the
 * "Gacha" rows and attaches each row's loot tables and payment list. Once a player profile has
 * loaded and its time-limited events component has arrived, in-progress exclusive summons and
 * time-limited gacha events are turned into extra GachaData entries in CustomGachas. GetGachaInfo
 * resolves a gacha id against several sources in a fixed order and turns the match into localized
 * drop-rate labels, percentage texts and grouped rewards for display. Shared state is the loaded
 * gachas table, CustomGachas and the isEventLoaded flag. Starting a summon or buying a shard
 * champion is passed straight to the player profile.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Numerics;
using Game.Util;
using Ixtarex.Util;
using static Ixtarex.Engine.Database;
using Ixtarex.Templates;
using Game.Tracking;
using Game.Hud;
using Ixtarex.Engine.DownloadableAssetsServiceHelpers;

namespace Game
{
    /// <summary>
    /// Registered as a component; this file reaches its own instance through
    /// World.GetGlobalComponent, and its gacha lists live for as long as the component does.
    /// </summary>
    [Component("Meta/Gacha")]
	[FastAccess]
    public class GachaComponent : Component
    {
		/// <summary>
		/// Display model built by GetGachaInfo. DropRateLabel and DropRateText are filled together,
		/// so index i of each describes the same loot entry when both are populated. Rewards is
		/// nested as outer group, then inner group, then individual reward.
		/// </summary>
		public class GachaInfo
        {
            public string TitleId;
            public string PrimaryCurrencyId;
            public string DropRateDescription;
            /// <summary>
            /// Number of loot entries counted by GetGachaInfo; it can differ from
            /// DropRateLabel.Count, for example when no localization component exists and the label
            /// lists stay empty.
            /// </summary>
            public int LootCount = 0;

            public List<string> DropRateLabel = new List<string>();
            public List<string> DropRateText = new List<string>();

            //[level1][level2][Asset]
            public List<List<List<LevelRewardData>>> Rewards = new List<List<List<LevelRewardData>>>();

            /// <summary>
            /// Only the upper bound is checked: an index at or past Count yields null instead of an
            /// exception, so callers can ask for more rows than were built.
            /// </summary>
            public string GetDropRateLabel(int index)
            {
                if (index < DropRateLabel.Count)
                {
                    return DropRateLabel[index];
                }
                return null;
            }

            /// <summary>
            /// Same bounds rule as GetDropRateLabel, applied to the percentage texts.
            /// </summary>
            public string GetDropRateText(int index)
            {
                if (index < DropRateText.Count)
                {
                    return DropRateText[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Rows of the design "Gacha" sheet, assigned in GachaDatabaseChanged; stays null until
        /// that handler has run with such a table, and is read through the Gachas property.
        /// </summary>
        private GenericListCollection<GachaData> gachas;
        /// <summary>
        /// Set once InitEvent has received the time-limited events component; from then on every
        /// database reload also calls AddExclusiveSummonEvent.
        /// </summary>
        private bool isEventLoaded;

        /// <summary>
        /// Builds a LootTable from the sheet of the given name in the gacha database. If no such
        /// sheet exists, the result is an empty table that still carries the name, never null.
        /// </summary>
        public LootTable GetLootTable(string lootTableName)
        {
            LootTable outLootTable = new LootTable();
            outLootTable.LootTableName = lootTableName;
            outLootTable.LootTableDataList = new List<LootTableData>();

            LootTableDataListCollection<LootTableData> lootTable= null;
            // The loader's tables are keyed by sheet name; lootTable1 is the raw sheet, and
            // lootTable is its typed row collection.
            if (gachaDatabaseLoader.Database.Tables.TryGetValue(lootTableName, out Table lootTable1))
            {
                lootTable = TableLoader.LoadTable<LootTableDataListCollection<LootTableData>>(lootTable1);
                // The header must be read before the loop, because resolving dictionary and list
                // columns for each row needs the field map.
                Dictionary<string, MyFieldInfo> lootTableHeader = SmartTableLoader.LoadHeader(lootTable1);

                for (int i = 0; i < lootTable.Count; i++)
                {
                    // Fills each row's dictionary and list fields from the sheet, matching the row
                    // by its Id and its position i.
                    lootTable1.ResolveDictAndList(lootTableHeader, lootTable[i].Id, lootTable[i], i);
                }
                // Copies the resolved rows into the output list; the rows are added as the same
                // objects, not cloned here.
                lootTable.ForEach((LootTableData ltd) => { outLootTable.LootTableDataList.Add(ltd); });
            }
            return outLootTable;
        }

        /// <summary>
        /// Sources are tried in order: the ads-replacement crates (when CRM enables them), a raw
        /// loot table (isFromLootTable), "ads_gacha", an in-progress TimeLimitedGachaEvent with
        /// this id, then Gachas and finally CustomGachas. The title, description and currency
        /// arguments are defaults that the matched source overwrites. Returns null when no entry
        /// was counted, except on the ads-replacement path, which returns its own result.
        /// </summary>
        public GachaInfo GetGachaInfo(string gachaId, bool isFromLootTable = false, string title = null, string description = null, string currency = null)
        {
            // May be null; most branches then skip labels and texts but still count loot and
            // collect rewards.
            var lang = World.EnumerateActiveComponents<GameLocalizationComponent>().FirstOrDefault();

            int lootCount = 0;
            float totalRate = 1;
            // Decimal places kept by Math.Round for every percentage shown.
            int round = 5;
            List<string> outText1 = new List<string>();
            List<string> outText2 = new List<string>();
            // Starts with one outer group, because the branches below append inner lists to
            // rewards.Last().
            List<List<List<LevelRewardData>>> rewards = new List<List<List<LevelRewardData>>>();
            rewards.Add(new List<List<LevelRewardData>>());

            PlayerProfileComponent profile = World.Profile?.GetUserComponent<PlayerProfileComponent>();

            // Any null along the CRM chain, or a CRM component of another type, gives false
            // through the null-conditional operators and the ?? fallback.
            var adsReplacementEnabled = ((GameCrmComponent)GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>())?
                .IsAdsReplacementEnabled() ?? false;
            // AdsReplacement gacha
            if(adsReplacementEnabled)
            {
                List<LootTableData> lootTableList = null;
                // Title and description are replaced as soon as the feature is enabled, even when
                // the id matches neither crate; in that case the method continues into the other
                // branches with these keys.
                description = "gacha.mystery_crate_desc";
                title = "china.shop_tab_iv_ads_replacement";
                if (gachaId == "adsreplacement_gacha_common")
                {
                    // The crate name replaces gachaId and becomes the returned PrimaryCurrencyId.
                    gachaId = "CommonCrate";
                    lootTableList = World.GetGlobalComponent<Game.AdsReplacementLootTableComponent>().LootTableDataList_Common;
                }
                else if (gachaId == "adsreplacement_gacha_mystical")
                {
                    gachaId = "MysteryCrate";
                    lootTableList = World.GetGlobalComponent<Game.AdsReplacementLootTableComponent>().LootTableDataList_Mystical;
                }
                if(lootTableList != null)
                {
                    // Percentages are relative to this sum. For rates 30, 60 and 10 the total is
                    // 100, so the first entry shows Math.Round(30 × 100 / 100, 5) = 30.
                    totalRate = lootTableList.Sum(x => x.Rate);
                    foreach (var loot in lootTableList)
                    {
                        if (lang != null)
                        {
                            description = lang.FormatString(description);
                            outText1.Add(lang.FormatString(loot.DescriptionLoc));
                            outText2.Add(lang.FormatString("gacha.chance_to_drop_x", Math.Round(loot.Rate * 100f / totalRate, round)));
                        }
                    }
                    // Returns here without Rewards, so the default empty list stays; unlike the
                    // final return, it also returns a GachaInfo when the list is empty and
                    // LootCount is 0.
                    return new GachaInfo
                    {
                        TitleId = title,
                        PrimaryCurrencyId = gachaId,
                        DropRateDescription = description,
                        LootCount = lootTableList.Count,
                        DropRateLabel = outText1,
                        DropRateText = outText2,
                    };
                }
            }

            if (isFromLootTable)
            {
                // Both counters are reset because this branch accumulates them entry by entry
                // instead of summing a list.
                lootCount = 0;
                totalRate = 0;
                List<KeyValuePair<LevelRewardData, double>> rewardList = new List<KeyValuePair<LevelRewardData, double>>();
                foreach (var loot in GetLootTable(gachaId).LootTableDataList)
                {
                    // A rolled-gear entry expands into one GearReward for each rarity and tier
                    // pair with positive weights, instead of being counted as a single loot.
                    if (loot is RolledGearLootTableData rolledGearLootTableData)
                    {
                        foreach (var rarity in rolledGearLootTableData.Rarities)
                        {
                            if (rarity.Value <= 0)
                            {
                                continue;
                            }

                            foreach (var tier in rolledGearLootTableData.Tiers)
                            {
                                if (tier.Value <= 0)
                                {
                                    continue;
                                }

                                int displayStar = 0;
                                // Maps the tier's word key to a display star count; a key outside
                                // "One" to "Six" leaves displayStar at 0.
                                switch (tier.Key)
                                {
                                    case "One":
                                        displayStar = 1;
                                        break;
                                    case "Two":
                                        displayStar = 2;
                                        break;
                                    case "Three":
                                        displayStar = 3;
                                        break;
                                    case "Four":
                                        displayStar = 4;
                                        break;
                                    case "Five":
                                        displayStar = 5;
                                        break;
                                    case "Six":
                                        displayStar = 6;
                                        break;

                                }
                                GearReward gear = new GearReward
                                {
                                    Rarity = (Rarity.Type)Enum.Parse(typeof(Rarity.Type), rarity.Key),
                                    GearSet = rolledGearLootTableData.GearSet,
                                    DisplayStar = displayStar,
                                    SlotIndex = rolledGearLootTableData.HasSlotIndex ? rolledGearLootTableData.SlotIndex : -1,
                                };

                                //currently all loots have 1 quantity and we can put it directly from headers
                                gear.Amount = loot.MinAmount;
                                // Chance of this exact pair as a fraction. For example, Rate 50,
                                // rarity 20 and tier 10 give 0.5 × 0.2 × 0.1 = 0.01. Non-rolled
                                // entries below add their Rate unscaled to the same totalRate.
                                double temp = loot.Rate/ 100f * (rarity.Value / 100f) * (tier.Value / 100f);
                                rewardList.Add(new KeyValuePair<LevelRewardData, double>(gear, temp));
                                lootCount++;
                                totalRate += (float)temp;
                            }
                        }
                        // Skips the generic path, so a rolled-gear entry is not counted or
                        // rewarded a second time.
                        continue;
                    }
                    // Non-rolled entries are counted before the profile check, so they count
                    // toward lootCount and totalRate even when no reward can be built.
                    lootCount++;
                    totalRate += loot.Rate;

                    if (profile == null)
                    {
                        continue;
                    }

                    //Parse the reward
                    LevelRewardData levelReward = loot.GenerateRewards(profile, World.GetGlobalComponent<GameDatabase>(),
                                                                       World.GetGlobalComponent<GearDataComponent>(), 0);
                    if (levelReward != null)
                    {
                        // Shows the minimum quantity rather than a rolled amount.
                        levelReward.Amount = loot.MinAmount;
                        rewardList.Add(new KeyValuePair<LevelRewardData, double>(levelReward, loot.Rate));
                    }
                }

                if (lang != null)
                {
                    description = lang.FormatString(description);
                }
                //sorted by the rarity, Higher the rate, lowver the rarityIndex, draw highest rarity rightest.
                rewardList = rewardList.OrderBy(x => x.Value).ToList();
                // This branch puts every reward into one inner group.
                rewards.Last().Add(new List<LevelRewardData>());
                foreach (var reward in rewardList)
                {
                    rewards.Last().Last().Add(reward.Key);
                    if (lang != null)
                    {
                        // Currency, energy and shard rewards get the quantity format (quantity 1);
                        // other reward types use their own localized name.
                        if (!(reward.Key is CurrencyReward || reward.Key is EnergyReward || reward.Key is ShardReward))
                        {
                            outText1.Add(reward.Key.GetLocalization(profile));
                        }
                        else
                        {
                            outText1.Add(lang.FormatString("gacha.specific_item_format", 1, reward.Key.GetLocalization(profile)));
                        }
                    }
                    if (lang != null)
                    {
                        // Converts the weight to a percentage of totalRate, which includes both
                        // the rolled-gear fractions and the unscaled rates.
                        outText2.Add(lang.FormatString("gacha.chance_to_drop_x", Math.Round(reward.Value * 100f / totalRate, round)));
                    }
                }
            }
            else
            {
                // Fixed keys and the "WatchAd" currency describe the ad-watch crate. When its loot
                // list is null, lootCount stays 0 and the method returns null.
                if (gachaId == "ads_gacha")
                {
                    title = "gacha.mystery_crate_title";
                    currency = "WatchAd";
                    description = "gacha.mystery_crate_desc";

                    var lootTableList = World.GetGlobalComponent<Game.AdsLootTableComponent>().LootTableDataList;
                    if (lootTableList != null)
                    {
                        lootCount = lootTableList.Count;
                        totalRate = lootTableList.Sum(x => x.Rate);
                        foreach (var loot in lootTableList)
                        {
                            if (lang != null)
                            {
                                description = lang.FormatString(description);
                                outText1.Add(lang.FormatString(loot.DescriptionLoc));
                                outText2.Add(lang.FormatString("gacha.chance_to_drop_x", Math.Round(loot.Rate * 100f / totalRate, round)));
                            }
                        }
                    }
                }
                else
                {
                    // A null profile, or a null event list, gives a null event, which sends the
                    // lookup on to the design and custom gachas.
                    TimeLimitedGachaEvent gacaheEvent = profile?.GetInProgressEvents<TimeLimitedGachaEvent>()?
                        .Where(x => x.Id == gachaId).FirstOrDefault();

                    //if is from TimeLimitedGachaEvent
                    if (gacaheEvent != null)
                    {
                        title = gacaheEvent.GachaTitle;
                        currency = gacaheEvent.Payments?.FirstOrDefault()?.PrimaryCurrency;
                        description = gacaheEvent.DropRateDesc;

                        if (gacaheEvent.TabId == nameof(GachaTab.Shards))
                        {
                            // Only rows whose label is new add their rate, so the percentages are
                            // computed per distinct label.
                            totalRate = 0;

                            foreach (var info in gacaheEvent.TableInfo)
                            {
                                string desc1 = null;
                                float desc2 = 0f;
                                // desc2 is set only inside this block, so without localization
                                // desc1 stays null and no row gets a label.
                                if (lang != null)
                                {
                                    if (!string.IsNullOrEmpty(info.Description))
                                    {
                                        desc1 = info.Description;
                                    }
                                    else if (!string.IsNullOrEmpty(info.LocId))
                                    {
                                        desc1 = lang.FormatString(info.LocId);
                                    }
                                    else
                                    {
                                        // Probes the reward with quantity 1 only to learn its type
                                        // and name; the real quantity comes from info.Quantity.
                                        var temp = profile.GetReward(new KeyValuePair<string, int>(info.Id, 1));
                                        if (temp != null)
                                        {
                                            if (info.Quantity == 1 && !(temp is CurrencyReward || temp is EnergyReward || temp is ShardReward))
                                            {
                                                desc1 = temp.GetLocalization(profile);
                                            }
                                            else
                                            {
                                                desc1 = lang.FormatString("gacha.specific_item_format", info.Quantity, temp.GetLocalization(profile));
                                            }
                                        }
                                    }
                                    desc2 = info.Rate;
                                }
                                // Deduplicates by label. For rows A (rate 10, "X"), B (rate 10,
                                // "X") and C (rate 20, "Y"), the result is labels X and Y,
                                // totalRate 30, raw texts "10" and "20", and reward groups [A, B]
                                // and [C]. A repeated label joins whichever group was opened last,
                                // so rows sharing a label are grouped together only when they are
                                // adjacent.
                                if (desc1 != null && !outText1.Contains(desc1))
                                {
                                    outText1.Add(desc1);
                                    // Stores the raw rate as a string for now; the loop below
                                    // converts it once totalRate is final. Both the formatting and
                                    // the float.Parse use the current culture, so the value reads
                                    // back the same.
                                    outText2.Add(string.Format("{0}", desc2));
                                    totalRate += desc2;
                                    rewards.Last().Add(new List<LevelRewardData>());
                                }
                                var tempReward = profile.GetReward(new KeyValuePair<string, int>(info.Id, info.Quantity));
                                if (tempReward != null)
                                {
                                    // Opens a group when the first rows had no label, so Last()
                                    // below has a list to add to.
                                    if (rewards.Last().Count == 0)
                                    {
                                        rewards.Last().Add(new List<LevelRewardData>());
                                    }
                                    tempReward.Amount = info.Quantity;
                                    rewards.Last().Last().Add(tempReward);
                                }
                            }

                            for (int index = 0; index < outText2.Count(); index++)
                            {
                                // Using the example above, "10" becomes Math.Round(10 × 100 / 30,
                                // 5) = 33.33333.
                                outText2[index] = lang.FormatString("gacha.chance_to_drop_x", Math.Round(float.Parse(outText2[index]) * 100f / totalRate, round));
                            }
                            // Counts distinct labels, not table rows.
                            lootCount = outText1.Count;

                            // in this case we are only interested in excclusive champions reward for champion shards, that are defined at champion level not within GachaInfo
                            // rewards from a current event are sorted in a way that we get empty array first (from This for champion shards) and after we get rewards from TimeLimitedGachaEvent (which is currently active)
                            // in case if we have 2 excclusive events at same time, we need to add new gacha info for each event, _rewards list will have all champion shard rewards at 0 index
                            var excclusiveChampionEvents = profile.GetActiveTLE<TimeLimitedChampionGachaEvent>()?.Where(x => x.Id != gacaheEvent.Id && !x.IsInProgress(World)).OrderBy(x => x.StartDate).ToList();

                            foreach (var excChamp in excclusiveChampionEvents)
                            {
                                // A new outer group per event keeps each event's rewards apart
                                // from the current event's group at index 0.
                                rewards.Add(new List<List<LevelRewardData>>());

                                string expectedResult = null;
                                // iterate through all reward samples, each new reference should head to a new LevelRewardData array (item 0 - 5 copies of (champno1, champno2, etc) | item 1 - 5 copies of (champ 3, etc)
                                foreach (var info in excChamp.TableInfo)
                                {
                                    // desc1 is never null here, since it falls back to an empty
                                    // string. A new inner group opens whenever the label differs
                                    // from the previous row's label.
                                    string desc1 = string.IsNullOrEmpty(info.Description) ? (string.IsNullOrEmpty(info.LocId) ? "" : info.LocId) : info.Description;
                                    if (desc1 != null)
                                    {
                                        if (expectedResult != desc1)
                                        {
                                            expectedResult = desc1;
                                            rewards.Last().Add(new List<LevelRewardData>());
                                        }
                                    }

                                    // The first row always opens a group, because expectedResult
                                    // starts as null, so Last() has a list to add to.
                                    var tempReward = profile.GetReward(new KeyValuePair<string, int>(info.Id, info.Quantity));
                                    if (tempReward != null)
                                    {
                                        tempReward.Amount = info.Quantity;
                                        rewards.Last().Last().Add(tempReward);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Outside the shards tab, every row counts, and the percentages use
                            // the sum over all rows.
                            lootCount = gacaheEvent.TableInfo.Count;
                            totalRate = gacaheEvent.TableInfo.Sum(x => x.Rate);

                            // All rewards of this event go into one inner group.
                            rewards.Last().Add(new List<LevelRewardData>());
                            foreach (var info in gacaheEvent.TableInfo)
                            {
                                if(lang != null)
                                {
                                    if (!string.IsNullOrEmpty(info.Description))
                                    {
                                        outText1.Add(info.Description);
                                    }
                                    else if (!string.IsNullOrEmpty(info.LocId))
                                    {
                                        // The LocId key itself is stored, not its formatted text
                                        // as in the shards branch.
                                        outText1.Add(info.LocId);
                                    }
                                    else
                                    {
                                        var reward = profile.GetReward(new KeyValuePair<string, int>(info.Id, 1));
                                        if (reward != null)
                                        {
                                            if (info.Quantity == 1 && !(reward is CurrencyReward || reward is EnergyReward || reward is ShardReward))
                                            {
                                                outText1.Add(reward.GetLocalization(profile));
                                            }
                                            else
                                            {
                                                outText1.Add(lang.FormatString("gacha.specific_item_format", info.Quantity, reward.GetLocalization(profile)));
                                            }
                                        }
                                    }
                                    outText2.Add(lang.FormatString("gacha.chance_to_drop_x", Math.Round(info.Rate * 100f / totalRate, round)));
                                }
                                // Builds the reward again with the real quantity; this one is the
                                // reward that is displayed.
                                var tempReward = profile.GetReward(new KeyValuePair<string, int>(info.Id, info.Quantity));
                                if (tempReward != null)
                                {
                                    tempReward.Amount = info.Quantity;
                                    rewards.Last().Last().Add(tempReward);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Design rows take precedence over event-built custom rows that have the
                        // same id.
                        GachaData gachaEventData = Gachas.FirstOrDefault(x => x.Id == gachaId);
                        if (gachaEventData == null)
                        {
                            gachaEventData = CustomGachas.FirstOrDefault(x => x.Id == gachaId);
                        }

                        if (gachaEventData != null)
                        {
                            title = gachaEventData.TitleId;
                            // Only the first payment's currency is reported.
                            currency = gachaEventData.Payments.FirstOrDefault()?.PrimaryCurrencyId;
                            lootCount = gachaEventData.LootTable.LootTableDataList.Count;
                            totalRate = gachaEventData.LootTable.LootTableDataList.Sum(x => x.Rate);

                            // Description priority: the explicit drop-rate text, then the
                            // formatted Description when localization exists, then the raw
                            // Description key.
                            if (!string.IsNullOrEmpty(gachaEventData.DropRateDescription))
                            {
                                description = gachaEventData.DropRateDescription;
                            }
                            else if (lang != null)
                            {
                                description = lang.FormatString(gachaEventData.Description);
                            }
                            else
                            {
                                description = gachaEventData.Description;
                            }

                            foreach (var loot in gachaEventData.LootTable.LootTableDataList)
                            {
                                // Only champion loot gets a label and a percentage; other loot
                                // types count toward LootCount but add no text.
                                if (loot is ChampionLootTableData championLootTableData && lang != null)
                                {
                                    var herodata = GameDataBase.GetHeroData(championLootTableData.Id);
                                    // An awakened hero is named after its unawakened form.
                                    if (herodata?.Awakened == true)
                                    {
                                        herodata = GameDataBase.GetHeroData(GameDataBase.GetUnawakenedHeroId(herodata.HeroID));
                                    }

                                    if (herodata != null)
                                    {
                                        // Arguments are the tier, an element key built from the
                                        // lowercased element, and a name key built from the hero
                                        // id.
                                        outText1.Add(lang.FormatString("gacha.specific_champion_format",
                                                                      championLootTableData.Tier, 
                                                                      "menu.common_element_" + herodata.Element.ToString().ToLower(),
                                                                      "champions.name_" + herodata.HeroID));
                                    }
                                    else
                                    {
                                        // Falls back to a star-count key built from the tier when
                                        // the hero is unknown.
                                        outText1.Add(lang.FormatString($"gacha.{championLootTableData.Tier.ToWord()}_star"));
                                    }
                                    outText2.Add(lang.FormatString("gacha.chance_to_drop_x", Math.Round(loot.Rate * 100f / totalRate, round)));
                                }
                            }
                        }
                    }
                }
            }

            // A zero count means no source matched or nothing was counted.
            if (lootCount > 0)
            {
                return new GachaInfo
                {
                    TitleId = title,
                    PrimaryCurrencyId = currency,
                    DropRateDescription = description,
                    LootCount = lootCount,
                    DropRateLabel = outText1,
                    DropRateText = outText2,
                    Rewards = rewards
                };
            }

            return null;
        }

        /// <summary>
        /// Asks the loader to ensure its database is loaded before returning the field that
        /// GachaDatabaseChanged assigns.
        /// </summary>
        [TemplateIgnore(true)]
        public GenericListCollection<GachaData> Gachas
        {
            get
            {
                gachaDatabaseLoader.EnsureLoaded();
                return gachas;
            }
        }
        /// <summary>
        /// Event-built gachas, filled by AddExclusiveSummonEvent and pruned by GetCustomGachas and
        /// RemoveExclusiveSummonEvent; id lookups search it after Gachas.
        /// </summary>
        [TemplateIgnore(true)]
        public List<GachaData> CustomGachas = new List<GachaData>();

        [TemplateIgnore(true)]
        public GachaGroup GachaGroupMask { get; set; } = GachaGroup.NoTutos;
        /// <summary>
        /// Assigned in OnStart, so it is null before the component has started.
        /// </summary>
        [TemplateIgnore(true)]
        public GameDatabase GameDataBase { get; private set; }

        /// <summary>
        /// Simulates the "Common" gacha with no profile, at the default of 1,000,000 rolls, and
        /// writes each result line to the console.
        /// </summary>
        [Debug("Gacha")]
        public static void DebugGacha()
        {
            var lines = GameApplication.Instance.World.GetGlobalComponent<GachaComponent>().DebugGacha(null, "Common");
            foreach (var line in lines)
            {
                Console.WriteLine(line);
            }
        }

        /// <summary>
        /// Looks the id up in the design rows, then the custom rows; returns null when neither has
        /// it, without running a simulation.
        /// </summary>
        public List<string> DebugGacha(PlayerProfileComponent profile, string id, int rolls = 1000000)
        {
            GachaData gacha = Gachas.FirstOrDefault(x => x.Id == id);
			if(gacha == null)
				gacha = CustomGachas.FirstOrDefault(x => x.Id == id);
			return gacha?.Debug(profile, this, rolls);
        }

		/// <summary>
		/// One loader per component; OnCreate subscribes to it and starts loading, and OnDestroy
		/// disposes it.
		/// </summary>
		private DatabaseLoader gachaDatabaseLoader = new DatabaseLoader();
        
        protected override void OnCreate()
        {
			base.OnCreate();
			// Subscribing before LoadAsync ensures that the first completed load also reaches
			// GachaDatabaseChanged.
			gachaDatabaseLoader.TablesChanged += GachaDatabaseChanged;
            // The load is tied to the client's DLC task.
            gachaDatabaseLoader.LoadAsync("Design/Gacha.xlsx", World, true,
                                          World.GetGlobalComponent<GameClientComponent>().DLCTask);
        }
        
        public override void OnStart()
        {
            base.OnStart();
            GameDataBase = World.GetGlobalComponent<GameDatabase>();

            // Paired with the RemoveHandler in OnStop, so a stopped component stops reacting to
            // profile loads.
            World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }

        public override void OnStop()
        {
            base.OnStop();
            World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }

        protected override void OnDestroy()
        {
			base.OnDestroy();
			gachaDatabaseLoader.Dispose();
		}

        /// <summary>
        /// Forwards to the profile, which runs the summon for the given payment option.
        /// </summary>
        public void StartGacha(PlayerProfileComponent playerProfile, string gachaId, int paymentIdx=0, Action<GachaUserInterfaceRequestResponse> callback = null) {
            playerProfile.StartGacha(gachaId, paymentIdx, callback);
        }

        /// <summary>
        /// Forwards to the profile, which performs the shard purchase and reports through the
        /// callback.
        /// </summary>
        public void BuyShardChampion(PlayerProfileComponent playerProfile, string championId, Action<GachaUserInterfaceRequestResponse> callback = null) {
            playerProfile.BuyShardChampion(championId, callback);
        }

        /// <summary>
        /// Runs on each table change reported by the loader. Loot tables and payments are built
        /// only where they are still null, so freshly loaded rows get them and existing values are
        /// kept.
        /// </summary>
        private void GachaDatabaseChanged(Database database)
        {
            gachas = database.GetTable<GenericListCollection<GachaData>>("Gacha");
            // The design's summons take their loot tables and prices from the sheets they name.
            if (gachas != null)
                foreach (GachaData gd in gachas) { BuildGachaLootTable(gd); BuildGachaPayments(gd); }
            // Once events have loaded, a reload calls AddExclusiveSummonEvent; with a null profile
            // that call adds nothing.
            if (isEventLoaded)
            {
                AddExclusiveSummonEvent(null);
            }
        }

        private void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
        {
            // load event here
            MoreAsync.FireAndForgetTask(InitEvent(e.Profile as PlayerProfileComponent));
        }

        /// <summary>
        /// Event gachas are added only after the CRM returns the time-limited events component for
        /// this profile; a null result leaves isEventLoaded false.
        /// </summary>
        private async Task InitEvent(PlayerProfileComponent profile)
        {
            var tleComponent = await World.CRM.GetUserComponentAsync<GameTimeLimitedEventsComponent>(profile.FedId, World.CancellationToken);
            if(tleComponent != null)
            {
                isEventLoaded = true;
                AddExclusiveSummonEvent(profile);
            }
        }

        /// <summary>
        /// Sets the gacha's image from a downloadable asset: immediately if a local path already
        /// exists, and again when a download of that asset succeeds later.
        /// </summary>
        public async Task LoadExclusiveSummonIrisAsset(PlayerProfileComponent profile, GachaData gachaData, 
                                                      string asset)
        {
            var tleComponent = await World.CRM.GetUserComponentAsync<GameCrmComponent>(profile.FedId, World.CancellationToken);
            if (tleComponent is GameCrmComponent gameCrm)
            {
                // check if image is downloaded already
                string spreadPath = gameCrm.GetIconPath(asset, null);
                DownloadableAsset spreadAsset = gameCrm.GetDownloadableAssetInfo(asset);
                if (spreadAsset != null)
                {
                    // The success handler is attached before the current path is checked, so a
                    // download that finishes later still updates the image.
                    spreadAsset.OnSuccess += (object s, EventArgs a) =>
                    {
                        DownloadableAsset loaded = s as DownloadableAsset;
                        string retVal = loaded.GetAssetPath(null);
                        if (!string.IsNullOrEmpty(retVal))
                        {
                            gachaData.Image = retVal;
                        }
                    };
                }
                if (!string.IsNullOrEmpty(spreadPath))
                {
                    gachaData.Image = spreadPath;
                }
            }
        }

        /// <summary>
        /// Any exception is swallowed, and the method then returns null.
        /// </summary>
        public GachaData CreateExclusiveGacha(PlayerProfileComponent profile, TimeLimitedExclusiveSummon tleData)
        {
            // Builds the GachaData either from the event's own table rows or from an override
            // sheet, then applies the event's overrides.
            GachaData outData = null;
            try
            {
                if (tleData.TableInfo != null)
                {
                    Table contractTable;
                    if (gachaDatabaseLoader.Database.Tables.TryGetValue("ExclusiveGacha", out contractTable))
                    {
                        // The first row of the "ExclusiveGacha" sheet acts as a template; without
                        // that sheet the gacha starts blank.
                        outData = TableLoader.LoadTable<GenericListCollection<GachaData>>(contractTable).First();
                    }
                    else
                    {
                        outData = new GachaData();
                    }

                    outData.LootTable = new LootTable();
                    outData.LootTable.LootTableDataList = new List<LootTableData>();

                    // 99 and 0 are starting bounds. Tiers 3, 5 and 4 give MinStar 3 and MaxStar 5;
                    // an empty TableInfo leaves 99 and 0.
                    int minStar = 99;
                    int maxStar = 0;
                    foreach (var item in tleData.TableInfo)
                    {
                        outData.LootTable.LootTableDataList.Add(new ChampionLootTableData() { 
                            Id = item.Id,
                            Tier = item.Tier,
                            AwakenedRate = item.AwakenedRate,
                            Rate = item.Rate,
                            Locked = item.Locked,
                            MinAmount = item.MinAmount,
                            MaxAmount = item.MaxAmount,
                            Fire = item.Fire,
                            Water = item.Water,
                            Nature = item.Nature,
                            Light = item.Light,
                            Dark = item.Dark,
                            Exclude = item.AvoidChampion,
                            MobaCompatible = item.MobaCompatible,
                            OtherCompatible = item.OtherCompatible,
                            Tank = item.Tank,
                            Support = item.Support,
                            Marksman = item.Marksman,
                            Assassin = item.Assassin,
                            Mage = item.Mage,
                            Fighter = item.Fighter
                        });
                        minStar = minStar > item.Tier ? item.Tier : minStar;
                        maxStar = maxStar < item.Tier ? item.Tier : maxStar;
                    }

                    outData.MinStar = minStar;
                    outData.MaxStar = maxStar;
                    outData.DebugName = $"SEM_{tleData.Id}";

                    // The "SEM_" plus event id name keeps this loot table apart from the design
                    // tables.
                    outData.LootTableName = $"SEM_{tleData.Id}";
                }
                else    // TableIDOverride is set
                {
                    // Reached when the event has no rows of its own; the sheet named by
                    // TableIDOverride supplies the loot.
                    outData = GetExclusiveSummonData(tleData.TableIDOverride);

                    // replace for the overriden champion
                    if (!string.IsNullOrEmpty(tleData.ChampionIDOverride))
                    {
                        GameDatabase gameDatabase = World.GetGameDatabase();
                        if (gameDatabase != null)
                        {
                            HeroData overridenHero = gameDatabase.GetHeroData(tleData.ChampionIDOverride);
                            if (overridenHero != null)
                            {
                                if (outData.LootTable == null)
                                {
                                    BuildGachaLootTable(outData);
                                }

                                foreach (var item in outData.LootTable.LootTableDataList)
                                {
                                    if (!string.IsNullOrEmpty(item.Id))
                                    {
                                        // Replaces the first underscore-separated segment of each
                                        // loot id. For example, "heroA_5" with override "heroB"
                                        // becomes "heroB_5". Split always yields at least one
                                        // element.
                                        var split = item.Id.Split('_');
                                        if (split.Count() > 0)
                                        {
                                            split[0] = tleData.ChampionIDOverride;
                                        }
                                        item.Id = string.Join("_", split);
                                    }
                                }
                            }
                        }
                    }
                }

                if (outData != null)
                {
                    // The event id becomes the gacha id, which is how AddExclusiveSummonEvent and
                    // GetCustomGachas match the gacha to its event.
                    outData.Id = tleData.Id;
                    outData.DebugName = $"SEM_{tleData.Id}";

                    if (!string.IsNullOrEmpty(tleData.TitleOverride))
                    {
                        outData.TitleId = tleData.TitleOverride;
                    }

                    if (!string.IsNullOrEmpty(tleData.ShortDescOverride))
                    {
                        outData.TipId = tleData.ShortDescOverride;
                    }

                    if (!string.IsNullOrEmpty(tleData.LongDescOverride))
                    {
                        outData.Description = tleData.LongDescOverride;
                    }

                    if (!string.IsNullOrEmpty(tleData.DropRateDescOverride))
                    {
                        outData.DropRateDescription = tleData.DropRateDescOverride;
                    }

                    // Event payments replace the list entirely; otherwise a non-zero CostOverride
                    // changes only the primary cost of the first payment.
                    if (tleData.Payments != null)
                    {
                        outData.Payments = new List<PaymentData>();
                        foreach (var item in tleData.Payments)
                        {
                            outData.Payments.Add(new PaymentData 
                            {
                                PrimaryCurrencyId = item.PrimaryCurrency,
                                PrimaryCurrencyQty = item.PrimaryCurrencyQuantity,
                                SecondaryCurrencyId = item.SecondaryCurrency,
                                SecondaryCurrencyQty = item.SecondaryCurrencyQuantity,
                                Quantity = item.SummonQuantity
                            });
                        }
                    }
                    else if (tleData.CostOverride != 0)
                    {
                        if (outData.Payments == null)
                        {
                            BuildGachaPayments(outData);
                        }

                        if (outData.Payments.Count > 0)
                        {
                            outData.Payments[0].PrimaryCurrencyQty = tleData.CostOverride;
                        }
                    }

                    // A direct art asset wins; the downloadable asset is used only when the game
                    // is not headless, and DownloadedImage marks that the image arrives later.
                    if (!string.IsNullOrEmpty(tleData.ArtAssetOverride))
                    {
                        outData.Image = tleData.ArtAssetOverride;
                    }
                    else if (!string.IsNullOrEmpty(tleData.ArtIrisAssetOverride) && World.Headless != true)
                    {
                        outData.DownloadedImage = true;
                        MoreAsync.FireAndForgetTask(LoadExclusiveSummonIrisAsset(profile, outData, tleData.ArtIrisAssetOverride));
                    }

                    // Always overwritten, so an event without a display order gets the event's
                    // default value.
                    outData.DisplayOrder = tleData.DisplayOrderOverride;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                outData = null;
            }
            return outData;
        }

        /// <summary>
        /// Time-limited gacha variant: each row becomes generic loot with a fixed quantity (min =
        /// max = Quantity), and the event also sets the tab and game object.
        /// </summary>
        public GachaData CreateExclusiveGacha(PlayerProfileComponent profile, TimeLimitedGachaEvent tleData)
        {
            GachaData outData = null;

            try
            {
                if (tleData.TableInfo != null)
                {
                    Table contractTable;
                    if (gachaDatabaseLoader.Database.Tables.TryGetValue("ExclusiveGacha", out contractTable))
                    {
                        outData = TableLoader.LoadTable<GenericListCollection<GachaData>>(contractTable).First();
                    }
                    else
                    {
                        outData = new GachaData();
                    }

                    outData.LootTable = new LootTable();
                    outData.LootTable.LootTableDataList = new List<LootTableData>();

                    foreach (var item in tleData.TableInfo)
                    {
                        outData.LootTable.LootTableDataList.Add(new GenericLootTableData()
                        {
                            Id = item.Id,
                            Rate = item.Rate,
                            MinAmount = item.Quantity,
                            MaxAmount = item.Quantity
                        });
                    }
                    outData.DebugName = $"SEM_{tleData.Id}";

                    outData.LootTableName = $"SEM_{tleData.Id}";
                }

                // Enum.Parse throws for a tab name outside GachaTab; the catch below then returns
                // null.
                outData.TabId = (GachaTab)Enum.Parse(typeof(GachaTab), tleData.TabId);
                outData.Id = tleData.Id;
                outData.DebugName = $"SEM_{tleData.Id}";

                if (!string.IsNullOrEmpty(tleData.Title))
                {
                    outData.TitleId = tleData.Title;
                }

                if (!string.IsNullOrEmpty(tleData.ShortDesc))
                {
                    outData.TipId = tleData.ShortDesc;
                }

                if (!string.IsNullOrEmpty(tleData.LongDesc))
                {
                    outData.Description = tleData.LongDesc;
                }

                if (!string.IsNullOrEmpty(tleData.DropRateDesc))
                {
                    outData.DropRateDescription = tleData.DropRateDesc;
                }

                if (!string.IsNullOrEmpty(tleData.GameObject))
                {
                    outData.GameObject = tleData.GameObject;
                }

                if (tleData.Payments != null)
                {
                    outData.Payments = new List<PaymentData>();
                    foreach (var item in tleData.Payments)
                    {
                        outData.Payments.Add(new PaymentData
                        {
                            PrimaryCurrencyId = item.PrimaryCurrency,
                            PrimaryCurrencyQty = item.PrimaryCurrencyQuantity,
                            SecondaryCurrencyId = item.SecondaryCurrency,
                            SecondaryCurrencyQty = item.SecondaryCurrencyQuantity,
                            Quantity = item.SummonQuantity
                        });
                    }
                }

                if (!string.IsNullOrEmpty(tleData.ArtAsset))
                {
                    outData.Image = tleData.ArtAsset;
                }
                else if (!string.IsNullOrEmpty(tleData.ArtIrisAsset) && World.Headless != true)
                {
                    outData.DownloadedImage = true;
                    MoreAsync.FireAndForgetTask(LoadExclusiveSummonIrisAsset(profile, outData, tleData.ArtIrisAsset));
                }

                outData.DisplayOrder = tleData.DisplayOrder;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                outData = null;
            }

            return outData;
        }

        /// <summary>
        /// For each in-progress event that is neither processed nor already in CustomGachas, builds
        /// and adds a gacha. The event is marked processed only when building succeeds, so a failed
        /// event is tried again on the next call. A null profile adds nothing.
        /// </summary>
        public void AddExclusiveSummonEvent(PlayerProfileComponent profile)
        {
            if (profile != null)
            {
                var timeLimitedExclusiveSummons = profile.GetInProgressEvents<TimeLimitedExclusiveSummon>();
                if (timeLimitedExclusiveSummons != null)
                {
                    foreach (var summonEvent in timeLimitedExclusiveSummons)
                    {
                        // The `is GachaData` test is false for null, so it checks that no custom
                        // gacha has this id yet.
                        if (!summonEvent.IsProcessed && !(CustomGachas.FirstOrDefault(item => item.Id == summonEvent.Id) is GachaData))
                        {
                            GachaData gachaData = CreateExclusiveGacha(profile, summonEvent);
                            if (gachaData != null)
                            {
                                CustomGachas.Add(gachaData);
                                summonEvent.SetIsProcessed(true);
                            }
                        }
                    }
                }

                var timeLimitedGachaEvents = profile.GetInProgressEvents<TimeLimitedGachaEvent>();
                if (timeLimitedGachaEvents != null)
                {
                    foreach (var summonEvent in timeLimitedGachaEvents)
                    {
                        if (!summonEvent.IsProcessed && !(CustomGachas.FirstOrDefault(item => item.Id == summonEvent.Id) is GachaData))
                        {
                            GachaData gachaData = CreateExclusiveGacha(profile, summonEvent);
                            if (gachaData != null)
                            {
                                CustomGachas.Add(gachaData);
                                summonEvent.SetIsProcessed(true);
                            }
                        }
                    }
                }
            }
        }

        public void RemoveExclusiveSummonEvent(string eventId)
        {
            // Removes every custom gacha with this id; an unknown id changes nothing.
            CustomGachas.RemoveAll(x => x.Id == eventId);
        }

        /// <summary>
        /// Prunes custom gachas whose events are no longer in progress, then returns the live list
        /// itself, so callers see later changes to it. A null profile skips the pruning.
        /// </summary>
        public List<GachaData> GetCustomGachas(PlayerProfileComponent profile)
        {
            if (profile != null)
            {
                List<TimeLimitedExclusiveSummon> timeLimitedExclusiveSummons = profile.GetInProgressEvents<TimeLimitedExclusiveSummon>().ToList();
                List<TimeLimitedGachaEvent> timeLimitedGachaEvents = profile.GetInProgressEvents<TimeLimitedGachaEvent>().ToList();

                List<string> toRemove = new List<string>();
                foreach (var gacha in CustomGachas)
                {
                    // An entry is removed only when both event lists exist and neither of them
                    // contains its id.
                    if ((timeLimitedExclusiveSummons != null && timeLimitedExclusiveSummons.Find(x => x.Id == gacha.Id) == null) &&
                        (timeLimitedGachaEvents != null && timeLimitedGachaEvents.Find(x => x.Id == gacha.Id) == null))
                    {
                        toRemove.Add(gacha.Id);
                    }
                }
                CustomGachas.RemoveAll(x => toRemove.Contains(x.Id));
            }

            return CustomGachas;
        }

        /// <summary>
        /// Loads the template row from "ExclusiveGacha", points its loot table at tableID when one
        /// is given, and builds its loot and payments. Returns null when the template sheet is
        /// missing.
        /// </summary>
        public GachaData GetExclusiveSummonData(string tableID)
        {
            GachaData outGachaData = null;

            Table contractTable;
            if (gachaDatabaseLoader.Database.Tables.TryGetValue("ExclusiveGacha", out contractTable))
            {
                outGachaData = TableLoader.LoadTable<GenericListCollection<GachaData>>(contractTable).First();
                if (!string.IsNullOrEmpty(tableID))
                {
                    outGachaData.LootTableName = tableID;
                }

                BuildGachaLootTable(outGachaData);

                Table payments;
                // Payments come from the sheet named by the template's PaymentName; when that
                // sheet is missing, Payments keeps the template's value.
                if (gachaDatabaseLoader.Database.Tables.TryGetValue(outGachaData.PaymentName, out payments))
                {
                    GenericListCollection<PaymentData> datasCollection = TableLoader.LoadTable<GenericListCollection<PaymentData>>(payments);
                    outGachaData.Payments = datasCollection?.ToList();
                }
            }

            return outGachaData;
        }

        /// <summary>
        /// subTableIndex is 1-based. With two sub-tables, index 2 returns SubLootTables[1], while 0
        /// or 3 fall back to the main loot table.
        /// </summary>
        public LootTable GetLootTable(GachaData gd, int subTableIndex)
        {
            if (gd.SubLootTables != null && subTableIndex >= 1 && subTableIndex <= gd.SubLootTables.Count)
            {
                return gd.SubLootTables[subTableIndex - 1];
            }
            return gd.LootTable;
        }

        /// <summary>
        /// Builds the main table from LootTableName, then probes numbered sub-tables. For the name
        /// "Common", it tries "Common1", "Common2" and so on, stopping at the first one that fails
        /// to build. Each part is built only when null, so repeated calls keep what already exists.
        /// </summary>
        internal void BuildGachaLootTable(GachaData gd)
        {
            if (gd.LootTable == null)
            {
                LootTable lootTable = new LootTable(gd.LootTableName);
                lootTable.BuildFromDatabaseTable(gachaDatabaseLoader.Database);
                gd.LootTable = lootTable;
            }

            if (gd.SubLootTables == null)
            {
                gd.SubLootTables = new List<LootTable>();
                int index = 1;
                LootTable subtable = new LootTable(gd.LootTableName + index.ToString());
                while(subtable.BuildFromDatabaseTable(gachaDatabaseLoader.Database))
                {
                    gd.SubLootTables.Add(subtable);
                    ++index;
                    subtable = new LootTable(gd.LootTableName + index.ToString());
                }
            }
        }

        internal void BuildGachaPayments(GachaData gd)
        {
            // if payments are not in place, try to fetch from a table orherwise we use data that we already set
            if (gd.Payments == null)
            {
                // Reads the sheet named by PaymentName; a missing sheet leaves Payments null
                // through the null-conditional call.
                var payment = gachaDatabaseLoader.Database.GetTable<GenericListCollection<PaymentData>>(gd.PaymentName);
                gd.Payments = payment?.ToList();
            }
        }
	}
}
