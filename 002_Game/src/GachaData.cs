/*
 * Holds the settings of one gacha (loot tables, prices, display and star range) and can run many
 * simulated rolls to report how rewards are spread. Debug takes one of two paths. With no
 * GameObject set, it rolls with a null profile and keeps only HeroReward results. It counts them
 * by id and star, star alone, element (read from the id), class and featured entry id, and
 * collects error lines from the first failed roll. With a GameObject set and a profile given, it
 * only counts reward ids. Each roll gets its table from GachaComponent.GetLootTable(this, 0).
 */
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [System.Serializable]
    public class GachaData
    {
        public string Id { get; set; }
        public string DebugName { get; set; }
        public string PaymentName { get; set; }
        public int DisplayOrder { get; set; }
        public bool DisplayIfNoCurrency { get; set; }
        public string LootTableName { get; set; }
        public LootTable LootTable;
        public List<LootTable> SubLootTables;
        public List<PaymentData> Payments;

        public string Icon { get; set; }
        public string Description { get; set; }
        public string DropRateDescription { get; set; }

        public string TitleId { get; set; }
        public string TipId { get; set; }

        /// <summary>
        /// Left unset, a gacha falls in GachaGroup.NoTutos.
        /// </summary>
        public GachaGroup Group { get; set; } = GachaGroup.NoTutos;
        public GachaTab TabId { get; set; }

        public string Image { get; set; }
        public string FrameColor { get; set; }
        public string TextColor { get; set; }

        public int MinStar { get; set; }
        public int MaxStar { get; set; }

        public bool DownloadedImage { get; set; }
        public string GameObject { get; set; }

        /// <summary>
        /// Returns report lines, each shaped " key: count percent%". Every percentage divides by
        /// debugRolls, not by the rolls that succeeded. With debugRolls at 0 no roll runs, and 0 /
        /// 0f gives NaN for the element and featured rows.
        /// </summary>
        public List<string> Debug(PlayerProfileComponent profile, GachaComponent gachaCmp, int debugRolls)
        {
            var resultDebug = new List<string>();

            if (string.IsNullOrEmpty(GameObject))
            {
                var d_returns = new Dictionary<string, int>();
                var d_starReturns = new Dictionary<int, int>();
                // The six element keys are set up front, so each element gets a row even when it
                // was never rolled.
                var d_themeReturns = new Dictionary<string, int>
                {
                    { "fire", 0 },
                    { "water", 0 },
                    { "nature", 0 },
                    { "dark", 0 },
                    { "light", 0 },
                    { "neutral", 0 },
                };
                var returnErrors = new List<string>();
                var d_classTypes = new Dictionary<string, int>();
                var d_featuredRewardType = new Dictionary<string, int>();
                // Featured keys come only from the main loot table's entries, skipping null and
                // repeated ids. The tally below counts only rewards whose id matches one of these
                // keys, so sub-table entries are never counted here.
                foreach (var ltd in LootTable.LootTableDataList)
                    if (ltd.Id != null && !d_featuredRewardType.ContainsKey(ltd.Id))
                        d_featuredRewardType.Add(ltd.Id, 0);

                for (var i = 0; i < debugRolls; i++)
                {
                    var lootTable = gachaCmp.GetLootTable(this, 0);
                    // The `as` cast turns any reward that is not a HeroReward into null, and that
                    // roll then counts as a failure.
                    var reward = lootTable.GetReward(null, gachaCmp.GameDataBase, null) as HeroReward;

                    if (reward == null)
                    {
                        // Only the first failing loot table's Debug output is kept, so later
                        // failures add nothing to the error section.
                        if (returnErrors.Count == 0)
                        {
                            returnErrors.AddRange(lootTable.Debug(gachaCmp.GameDataBase));
                        }

                        continue;
                    }


                    // The key joins id and star, so one id at two star levels gets two rows; for
                    // example, id "a" at DisplayStar 3 gives "a 3*".
                    var debugReward = string.Format("{0} {1}*", reward.Id, reward.DisplayStar);
                    if (! d_returns.ContainsKey(debugReward))
                        d_returns.Add(debugReward, 0);

                    d_returns[debugReward]++;


                    if (! d_starReturns.ContainsKey(reward.DisplayStar))
                        d_starReturns.Add(reward.DisplayStar, 0);

                    d_starReturns[reward.DisplayStar]++;


                    // The first match wins in this order, so an id holding both "_fire" and
                    // "_dark" counts as fire. An id with none of the tags counts as neutral.
                    if (reward.Id.Contains("_fire"))
                        d_themeReturns["fire"]++;
                    else if (reward.Id.Contains("_water"))
                        d_themeReturns["water"]++;
                    else if (reward.Id.Contains("_nature"))
                        d_themeReturns["nature"]++;
                    else if (reward.Id.Contains("_dark"))
                        d_themeReturns["dark"]++;
                    else if (reward.Id.Contains("_light"))
                        d_themeReturns["light"]++;
                    else
                        d_themeReturns["neutral"]++;

                    if (d_classTypes.ContainsKey(reward.Class.ToString()))
                        d_classTypes[reward.Class.ToString()]++;
                    else
                        d_classTypes.Add(reward.Class.ToString(), 1);

                    if (d_featuredRewardType.ContainsKey(reward.Id))
                        d_featuredRewardType[reward.Id]++;
                }


                var lootTableDescr = "";
                var count = 1;
                foreach (var ltd in LootTable.LootTableDataList)
                    lootTableDescr += string.Format("\t{0}:\n{1}\n", count++, ltd.ToDebugString());
                var sublootTablesDescr = "";
                if (SubLootTables != null)
                    foreach (var slt in SubLootTables)
                    {
                        count = 1;
                        foreach (var ltd in slt.LootTableDataList)
                            sublootTablesDescr += string.Format("\t{0}:\n{1}\n", count++, ltd.ToDebugString());
                    }

                resultDebug.Add(string.Format("Rolls ({0}):", debugRolls));
                // Rows are sorted by key. For example, 25 hits out of 200 rolls prints 12.5%.
                foreach (var ret in d_returns.OrderBy(x => x.Key))
                    resultDebug.Add(string.Format(" {0}: {1} {2}%", ret.Key, ret.Value,
                        ret.Value / (float) debugRolls * 100f));

                resultDebug.Add("By tiers:");
                foreach (var ret in d_starReturns.OrderBy(x => x.Key))
                    resultDebug.Add(string.Format(" {0}: {1} {2}%", ret.Key, ret.Value,
                        ret.Value / (float) debugRolls * 100f));

                resultDebug.Add("By elements:");
                // The element and class rows are not sorted, unlike the id, tier and featured
                // sections.
                foreach (var ret in d_themeReturns)
                    resultDebug.Add(string.Format(" {0}: {1} {2}%", ret.Key, ret.Value,
                        ret.Value / (float) debugRolls * 100f));

                resultDebug.Add("By classes:");
                foreach (var ret in d_classTypes)
                    resultDebug.Add(string.Format(" {0}: {1} {2}%", ret.Key, ret.Value,
                        ret.Value / (float) debugRolls * 100f));

                resultDebug.Add("By featured ids:");
                foreach (var ret in d_featuredRewardType.OrderBy(x => x.Key))
                    resultDebug.Add(string.Format(" {0}: {1} {2}%", ret.Key, ret.Value,
                        ret.Value / (float) debugRolls * 100f));


                // The error section appears only if at least one roll failed.
                if (returnErrors.Count > 0)
                {
                    resultDebug.Add("Errors:");
                    foreach (var err in returnErrors)
                        resultDebug.Add(err);
                }
            }
            else
            {
                // When a GameObject is set but no profile is given, no roll runs and the list
                // comes back empty.
                if (profile != null)
                {
                    var d_returns = new Dictionary<string, int>();
                    for (var i = 0; i < debugRolls; i++)
                    {
                        var lootTable = gachaCmp.GetLootTable(this, 0);
                        // Here the real profile is passed and the reward is not cast, so any
                        // reward type is counted.
                        var reward = lootTable.GetReward(profile, gachaCmp.GameDataBase, null);

                        // A roll with no reward is counted under its loot table's name, so table
                        // names and reward ids share one set of rows.
                        var debugReward = (reward != null) ? $"{reward.Id}" : lootTable.LootTableName;


                        if (!d_returns.ContainsKey(debugReward))
                            d_returns.Add(debugReward, 0);

                        d_returns[debugReward]++;
                    }

                    resultDebug.Add(string.Format("Rolls ({0}):", debugRolls));
                    foreach (var ret in d_returns.OrderBy(x => x.Key))
                        resultDebug.Add(string.Format(" {0}: {1} {2}%", ret.Key, ret.Value,
                            ret.Value / (float) debugRolls * 100f));
                }
            }

            return resultDebug;
        }
    }

    /// <summary>
    /// One price option for a gacha: an amount in a primary currency and one in a secondary
    /// currency. Quantity starts at 1.
    /// </summary>
    public class PaymentData
    {
        public int Quantity { get; set; } = 1;
        public string PrimaryCurrencyId { get; set; }
        public int PrimaryCurrencyQty { get; set; }
        public string SecondaryCurrencyId { get; set; }
        public int SecondaryCurrencyQty { get; set; }
    }
}
