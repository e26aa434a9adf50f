/*
 * Turns currency, item and energy changes into analytics events. TrackCurrencies totals what a
 * shop purchase or a reward list grants and reads the profile's current balances. It sends one
 * currency-income event and item-income events in batches of six, and can also record a DDNA
 * transaction. FindItemCriteria, FindItemName and FindGachaTrackingName map a bundle name onto
 * tracking enum values. The energy handler forwards a change to the connection whose FedId matches
 * and builds a spent event there. The other handlers queue spendings, earnings and tutorial steps.
 */
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Game
{ 
	public partial class GameTrackingComponent : TrackingComponent
	{
        #region Entities

        /// <summary>
        /// Only one source is read: when currenciesShop is non-null the reward list is ignored,
        /// even if it is also set. When both are null, only a non-zero xp_earned can lead to an
        /// income event. content_id can be overwritten with "0" for message rewards before it
        /// reaches the tracking calls.
        /// </summary>
        private void TrackCurrencies(IEnumerable<ShopItem> currenciesShop, IEnumerable<LevelRewardData> currenciesReward, Game.Tracking.IncomeSource source, string content_id, string transaction_id, int xp_earned = 0)
        {
            // Per-item totals that feed the item-income events and productsReceived. A name seen
            // more than once has its amounts summed into one entry.
            Dictionary<Game.Tracking.ItemName, int> itemsSpent = new Dictionary<Game.Tracking.ItemName, int>();

            // Despite the "ToSpend" names, these counters hold amounts granted to the player. They
            // are passed as income amounts and added to productsReceived.
            int hardtoSpend = 0;
            int goldToSpend = 0;
            int pvpCointToSpend = 0;
            int coinGTToSpend = 0;
            int zbToSpend = 0;
            int energyPvpToSpend = 0;
            int jokerToSpend = 0;
            int potionOfEscapeRToSpend = 0;
            int potionOfEscapeSRToSpend = 0;
            // Standard energy gained. For a shop refill it is the profile's maximum energy. For
            // rewards it is the sum of SOFT_CURRENCY_2 entries.
            int maxEnergy = 0;

            // These defaults stay in place unless the reward branch finds a matching entry:
            // undefined mission, step 0, empty event id, no boost.
            Game.Tracking.MissionName missionName = Game.Tracking.MissionName.undefined;
            Game.Tracking.MissionType missionType = Game.Tracking.MissionType.undefined;
            int stepId = 0;
            string tleId = "";
            bool boostApplicable = false;

            if (currenciesShop != null)
            {
                foreach (ShopItem item in currenciesShop)
                {
                    // A currency item's Bonus entries are routed one of two ways. If CurrencyId is
                    // set, each value is added to the counter named by its key. For example,
                    // {"GAP_CURRENCY":100, "GT_CURRENCY":5} gives goldToSpend 100 and
                    // coinGTToSpend 5, and any other key is dropped. If CurrencyId is undefined
                    // but ItemName is set, every bonus value is summed under that one item name,
                    // whatever its key.
                    if (item is CurrencyShopItem)
                    {
                        CurrencyShopItem currency = (CurrencyShopItem)item;
                        foreach (var itemWithBonus in currency.Bonus)
                        {
                            if (currency.CurrencyId != Game.Tracking.Currency.undefined)
                            {
                                if (itemWithBonus.Key == "GAP_CURRENCY")
                                {
                                    goldToSpend += itemWithBonus.Value;
                                }
                                else if (itemWithBonus.Key == Currency.Type.Pvp.ToString())
                                {
                                    pvpCointToSpend += itemWithBonus.Value;
                                }
                                else if (itemWithBonus.Key == Currency.Type.Hard.ToString())
                                {
                                    hardtoSpend += itemWithBonus.Value;
                                }
                                else if (itemWithBonus.Key == "GT_CURRENCY")
                                {
                                    coinGTToSpend += itemWithBonus.Value;
                                }
                            }
                            else if (currency.ItemName != Game.Tracking.ItemName.undefined)
                            {
                                if (itemsSpent.ContainsKey(currency.ItemName) == false)
                                {
                                    itemsSpent.Add(currency.ItemName, itemWithBonus.Value);
                                }
                                else
                                {
                                    itemsSpent[currency.ItemName] += itemWithBonus.Value;
                                }
                            }
                        }
                    }

                    // A refill records the profile's maximum energy, not the amount actually
                    // restored. The value is assigned, not added, so several refills in one call
                    // count once.
                    if (item is RefillEnergyItem)
                    {
                        if (((RefillEnergyItem)item).CurrencyId == Game.Tracking.Currency.PvPEnergyPoints)
                        {
                            energyPvpToSpend = profile.GetMaxEnergyById("ANTEICHAN");
                        }
                        else
                        {
                            maxEnergy = profile.GetMaxEnergyById(Energy.Type.Energy.ToString());
                        }
                    }
                }
            }
            else if (currenciesReward != null)
            {

                // Each total casts every entry to TrackableCurrency, so every reward entry must be
                // one or the cast throws. These sums use the raw Amount, with no boost applied.
                hardtoSpend = currenciesReward.Where(x => ((TrackableCurrency)x).CurrencyId == Game.Tracking.Currency.HARD_CURRENCY).Sum(x => x.Amount);
                goldToSpend = currenciesReward.Where(x => ((TrackableCurrency)x).CurrencyId == Game.Tracking.Currency.SOFT_CURRENCY_1).Sum(x => x.Amount);
                pvpCointToSpend = currenciesReward.Where(x => ((TrackableCurrency)x).CurrencyId == Game.Tracking.Currency.SOFT_CURRENCY_3).Sum(x => x.Amount);
                maxEnergy = currenciesReward.Where(x => ((TrackableCurrency)x).CurrencyId == Game.Tracking.Currency.SOFT_CURRENCY_2).Sum(x => x.Amount);
                coinGTToSpend = currenciesReward.Where(x => ((TrackableCurrency)x).CurrencyId == Game.Tracking.Currency.SOFT_CURRENCY_5).Sum(x => x.Amount);

                zbToSpend = currenciesReward.Where(x => ((TrackableCurrency)x).CurrencyId == Game.Tracking.Currency.SOFT_CURRENCY_6).Sum(x => x.Amount);

                jokerToSpend = currenciesReward.Where(x => ((TrackableCurrency)x).CurrencyId == Game.Tracking.Currency.BRONZESKULL).Sum(x => x.Amount);
                potionOfEscapeRToSpend = currenciesReward.Where(x => ((TrackableCurrency)x).CurrencyId == Game.Tracking.Currency.SILVERSKULL).Sum(x => x.Amount);
                potionOfEscapeSRToSpend = currenciesReward.Where(x => ((TrackableCurrency)x).CurrencyId == Game.Tracking.Currency.GOLDSKULL).Sum(x => x.Amount);

                // stepId and boostApplicable are overwritten for each entry, so the last entry's
                // step is kept. boostApplicable depends only on source, so its value is the same
                // for every entry. An empty list leaves it false.
                foreach (LevelRewardData item in currenciesReward)
                {
                    boostApplicable = IsBoostApplicable(source);
                    stepId = item.Step;

                    if (item is CurrencyReward)
                    {
                        CurrencyReward currency = (CurrencyReward)item;
                        if (currency.ItemName != Game.Tracking.ItemName.undefined)
                        {
                            if (itemsSpent.ContainsKey(currency.ItemName) == false)
                            {
                                // Item rewards use GetAmount with the profile and boost flag,
                                // unlike the currency sums above, which use Amount directly.
                                itemsSpent.Add(currency.ItemName, currency.GetAmount(profile, boostApplicable));
                            }
                            else
                            {
                                itemsSpent[currency.ItemName] += currency.GetAmount(profile, boostApplicable);
                            }

                        }
                    }

                    // When several entries come from a mission end, the last one decides
                    // missionName and missionType.
                    if (item.Source == (TrackingSource)Game.Tracking.IncomeSource.INCOME_SOURCE_MISSION_END)
                    {
                        GetMissionInfo(item.DifficultyGroup, item.LvlType, item.Mission, out missionName, out missionType);
                    }
                    // Social and SHFL message rewards carry their event id in MessageCtId. They
                    // also force content_id to "0" for every event sent below.
                    if (item.Source == (TrackingSource)Game.Tracking.IncomeSource.INCOME_SOURCE_SOCIAL_MESSAGE
                        || item.Source == (TrackingSource)Game.Tracking.IncomeSource.INCOME_SOURCE_SHFL_MESSAGE)
                    {
                        tleId = item.MessageCtId;
                        content_id = "0";
                    }
                }
            }

            // If building the products throws, both stay null. The later AddVirtualCurrency and
            // AddItem calls then do nothing, and the transaction block is skipped because it needs
            // both non-null.
            Product productsReceived = null;
            Product productsSpent = null;
            try
            {
                GameEvent gameEvent = new GameEvent("transaction");
                productsReceived = new Product();
                productsSpent = new Product();
            }
            catch (Exception)
            {
            }

            // Balances are read from the profile at this point, after any change that raised this
            // call. They are sent next to the gained amounts.
            int gemBalance = profile.GetCurrencyAmount(Currency.Type.Hard.ToString());
            int gapBalance = profile.GetCurrencyAmount("GAP_CURRENCY");
            int pvpBalance = profile.GetCurrencyAmount(Currency.Type.Pvp.ToString());
            int zeniBalance = profile.GetCurrencyAmount("ZENI");

            int energyBalance = profile.GetEnergyAmount(Energy.Type.Energy.ToString());
            int pvpEnergyBalance = profile.GetEnergyAmount("ANTEICHAN");
            int guildCoinBalance = profile.GetCurrencyAmount("GT_CURRENCY");
            int anteichanBalance = profile.GetCurrencyAmount("MERANAD");
            int bellaComunityCoin = profile.GetCurrencyAmount("BELLA_C_COIN");
            int bellaZeninCoin = profile.GetCurrencyAmount("BELLA_GOLD_COIN");
            int macloskyCoin = profile.GetCurrencyAmount("MACLOSKY");

            int jokerBalance = profile.GetCurrencyAmount("JOKER_LEADER");
            int potionOfEscapeRBalance = profile.GetCurrencyAmount("POTION_OF_ESCAPE_R");
            int potionOfEscapeSRBalance = profile.GetCurrencyAmount("POTION_OF_ESCAPE_SR");

            // The income event is sent only when at least one counter or xp_earned is non-zero.
            // energyPvpToSpend is not part of this test, so a PvP energy refill alone does not
            // send it.
            if (hardtoSpend != 0 || goldToSpend != 0 || pvpCointToSpend != 0 || maxEnergy != 0 || xp_earned != 0 ||
                coinGTToSpend != 0 || zbToSpend != 0 || jokerToSpend != 0 || 
                potionOfEscapeRToSpend != 0 || potionOfEscapeSRToSpend != 0)
            {
                // Clearing tleId drops any message event id set above. When gold was granted, it
                // is replaced by the active soft-currency boost's event id. The other two branches
                // test for "0", which does not match the empty string set here.
                if (boostApplicable)
                {
                    tleId = "";

                    if (goldToSpend > 0)
                        tleId = profile.GetCurrentTLEBoostActif(PlayerStats.Type.SoftCurrencyBoost, false);
                    else if (pvpCointToSpend > 0 && tleId == "0")
                        tleId = profile.GetCurrentTLEBoostActif(PlayerStats.Type.PvpBoost, false);
                    else if (xp_earned > 0 && tleId == "0")
                        tleId = profile.GetCurrentTLEBoostActif(PlayerStats.Type.XPBoost, false);                   
                }

                // Records whether the ad reward multiplier is active: A when it is, B when it is
                // not.
                Game.Tracking.YesNo adMoneyBoost;
                if (profile.IsAdRewardMultiplierActive())
                {
                    adMoneyBoost = Game.Tracking.YesNo.A;
                }
                else
                {
                    adMoneyBoost = Game.Tracking.YesNo.B;
                }

                // The tracking call gets an empty string rather than null.
                if (tleId == null) { tleId = ""; }
              
                // Each balance is passed next to the amount just gained for that currency.
                // missionName, missionType and stepId come from the reward branch, or keep their
                // defaults.
                TrackCurrencyIncomes(adMoneyBoost, content_id, bellaComunityCoin, "", gemBalance, hardtoSpend, source, stepId, missionName, missionType, bellaZeninCoin, macloskyCoin, gapBalance, goldToSpend, energyBalance, maxEnergy,
                    pvpBalance, pvpCointToSpend, pvpEnergyBalance, energyPvpToSpend, guildCoinBalance, coinGTToSpend, anteichanBalance,
                    zbToSpend, jokerBalance, jokerToSpend, potionOfEscapeRBalance, potionOfEscapeRToSpend, 
                    potionOfEscapeSRBalance, potionOfEscapeSRToSpend, tleId, transaction_id, xp_earned);

                // Only positive amounts are added, and only for hard, gold, energy, PvP, PvP
                // energy and guild currency. ZB, joker and potion amounts appear only in the
                // income event.
                if (hardtoSpend > 0)
                    productsReceived?.AddVirtualCurrency("HARD", "PREMIUM", hardtoSpend);
                if (goldToSpend > 0)
                    productsReceived?.AddVirtualCurrency("GOLD", "PREMIUM", goldToSpend);
                if (maxEnergy > 0)
                    productsReceived?.AddVirtualCurrency("ENERGY", "PREMIUM", maxEnergy);
                if (pvpCointToSpend > 0)
                    productsReceived?.AddVirtualCurrency("PVP", "PREMIUM", pvpCointToSpend);
                if (energyPvpToSpend > 0)
                    productsReceived?.AddVirtualCurrency("ENERGY_PVP", "PREMIUM", energyPvpToSpend);
                if (coinGTToSpend > 0)
                    productsReceived?.AddVirtualCurrency("GUILD_CURRENCY", "PREMIUM", coinGTToSpend);
            }

            // TrackItemIncomes takes exactly six item slots, so items are sent in groups of
            // MAXSplit. Unused slots keep amount 0.
            if (itemsSpent.Count > 0)
            {
                const int MAXSplit = 6;
                var itemNameCount = new Game.Tracking.ItemName[MAXSplit];
                var amountCount = new int[MAXSplit];
                var levelCount = new int[MAXSplit];
                for (int p = 0; p < MAXSplit; p++)
                {
                    amountCount[p] = 0;
                    itemNameCount[p] = 0;
                    levelCount[p] = 0;
                }

                // For draw and ticket sells, the event id comes from the active DrawCancel boost,
                // replacing any earlier value.
                if (source == Game.Tracking.IncomeSource.INCOME_SOURCE_DRAW_SELL || source == Game.Tracking.IncomeSource.INCOME_SOURCE_TICKET_SELL)
                {
                    tleId = "";
                    tleId = profile.GetCurrentTLEBoostActif(PlayerStats.Type.DrawCancel, true);
                }

                // j is the slot index inside the current batch. With 8 items, k=0..5 fill slots
                // 0–5. At k=6 that batch is sent and cleared, then k=6 and k=7 go into slots 0–1.
                // The remaining two are sent after the loop.
                int j = 0;
                for (int k = 0; k < itemsSpent.Count; k++)
                {
                    // A full batch is sent just before the seventh, thirteenth and later items are
                    // placed. The test skips k=0, when nothing has been collected yet.
                    if (k != 0 && k % MAXSplit == 0)
                    {
                        // FindItemCriteria is called without a bundle name here, so it resolves
                        // from an empty name.
                        Game.Tracking.IncomeCriteria criteria = FindItemCriteria(source);
                        if (source == Game.Tracking.IncomeSource.INCOME_SOURCE_DRAW_SELL || source == Game.Tracking.IncomeSource.INCOME_SOURCE_TICKET_SELL)
                        {
                            // For sell sources, a flushed batch keeps the boost event id only when
                            // the criteria is DIVINE_DRAW_SELL.
                            if (criteria != Game.Tracking.IncomeCriteria.DIVINE_DRAW_SELL) { tleId = ""; }
                        }

                        if (tleId == null) { tleId = ""; }
                        TrackItemIncomes(content_id, criteria, source, stepId, amountCount[0], amountCount[1], amountCount[2], amountCount[3], amountCount[4], amountCount[5],
                            itemNameCount[0], itemNameCount[1], itemNameCount[2], itemNameCount[3], itemNameCount[4], itemNameCount[5],
                            levelCount[0], levelCount[1], levelCount[2], levelCount[3], levelCount[4], levelCount[5],
                            missionName, missionType, "", tleId, transaction_id);
                        // Amounts and names are cleared so leftover slots from this batch are not
                        // sent again with the next one. levelCount is not cleared, but it is only
                        // ever set to 0.
                        j = 0;
                        for (int m = 0; m < MAXSplit; m++)
                        {
                            amountCount[m] = 0;
                            itemNameCount[m] = 0;
                        }
                    }

                    // The Dictionary is indexed through its enumeration order. ElementAt walks
                    // from the start on each call.
                    var spentItem = itemsSpent.ElementAt(k);
                    amountCount[j] = spentItem.Value;
                    itemNameCount[j] = spentItem.Key;
                    levelCount[j] = 0;

                    // Slot 0 is never left undefined. That also makes the check after the loop
                    // pass whenever at least one item was placed.
                    if(itemNameCount[0] == Game.Tracking.ItemName.undefined)
                    {
                        itemNameCount[0] = Game.Tracking.ItemName.CPP_NAME_BT01;
                    }

                    // Receiving a DIVINE_TICKET switches the event id to the active DrawTicket
                    // boost. This applies to the batch being filled and to any batch sent after
                    // it.
                    if (spentItem.Key == Game.Tracking.ItemName.DIVINE_TICKET)
                    {
                        tleId = profile.GetCurrentTLEBoostActif(PlayerStats.Type.DrawTicket, false);
                    }

                    // Every item, across all batches, is also added to productsReceived, with its
                    // category looked up from the item's name text.
                    productsReceived?.AddItem(itemNameCount[j].ToString(), GetCategoryItem(itemNameCount[j].ToString()), amountCount[j]);
                    j++;
                }

                // Sends the last batch, full or partial. With exactly 6 or 12 items, the loop has
                // not sent the final six, so they go out here.
                if (itemNameCount[0] != Game.Tracking.ItemName.undefined)
                {
                    Game.Tracking.IncomeCriteria criteria = FindItemCriteria(source);

                    if (tleId == null) { tleId = ""; }

                    TrackItemIncomes(content_id, criteria, source, stepId, amountCount[0], amountCount[1], amountCount[2], amountCount[3], amountCount[4], amountCount[5],
                        itemNameCount[0], itemNameCount[1], itemNameCount[2], itemNameCount[3], itemNameCount[4], itemNameCount[5],
                        levelCount[0], levelCount[1], levelCount[2], levelCount[3], levelCount[4], levelCount[5],
                        missionName, missionType, "", tleId, transaction_id);
                }
            }

            //Quand on est en Shop, on track les currencies spend et somme sur l'event IAP event. En scoot state on le track a part.
            if ((productsReceived != null && productsSpent != null) && source != Game.Tracking.IncomeSource.SHOP && 
                source != Game.Tracking.IncomeSource.INCOME_SOURCE_MISSION_END && source != Game.Tracking.IncomeSource.INCOME_SOURCE_SHFL_LEVEL_REWARD
                && source != Game.Tracking.IncomeSource.INCOME_SOURCE_SOCIAL_ACCOUNT_REWARD && source != Game.Tracking.IncomeSource.INCOME_SOURCE_SOCIAL_LEVEL_REWARD
                && source != Game.Tracking.IncomeSource.INCOME_SOURCE_SCOOT_EVENT)
            {

                // The transaction reports everything granted as a PURCHASE under the source's
                // name, with productsSpent left empty. It carries context and balances. If
                // DDNA.Instance is null, nothing is recorded.
                Transaction transaction = new Transaction(source.ToString(), "PURCHASE", productsReceived, productsSpent);
                transaction.AddParam("xp_earned", xp_earned);
                transaction.AddParam("missionName", missionName.ToString());
                transaction.AddParam("mission_Type", missionType.ToString());
                transaction.AddParam("tle_Event_ID", tleId);
                transaction.AddParam("stepId", stepId);
                transaction.AddParam("productID", content_id);
                transaction.AddParam("transactionID", transaction_id);
                transaction.AddParam("userLevel", profile.GetPlayerLevel());
                transaction.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
                transaction.AddParam("commonDiscBalance", bellaComunityCoin);
                transaction.AddParam("energyBalance", energyBalance); 
                transaction.AddParam("gemBalance", gemBalance);
                transaction.AddParam("goldBalance", gapBalance);

                transaction.AddParam("guildCoinBalance", guildCoinBalance);
                transaction.AddParam("pvpCoinBalance", pvpBalance);
                transaction.AddParam("pvpEnergyBalance", pvpEnergyBalance);
                transaction.AddParam("rareDiscBalance", bellaZeninCoin);
                transaction.AddParam("rareShardBalance", macloskyCoin);
                DDNA.Instance?.RecordEvent(transaction);
            }
        }

        /// <summary>
        /// Gives a criteria only for draw and ticket sells; every other source gets undefined. The
        /// tracking name is tried as "GACHA_" + name. If "CHAMPIONS_" + name parses to a defined
        /// ItemName, GACHA_CHAMPIONS is used instead. If the criteria is still undefined, it falls
        /// back to DIVINE_DRAW_SELL. For example, "lightdark" becomes "LIGHT_AND_DARK", and
        /// IncomeCriteria.GACHA_LIGHT_AND_DARK is tried first. bundleName must not be null, because
        /// FindGachaTrackingName calls ToUpper on it.
        /// </summary>
        private Game.Tracking.IncomeCriteria FindItemCriteria(Game.Tracking.IncomeSource source, string bundleName = "")
        {  
            Game.Tracking.IncomeCriteria criteria = Game.Tracking.IncomeCriteria.undefined;

            if (source == Game.Tracking.IncomeSource.INCOME_SOURCE_DRAW_SELL || source == Game.Tracking.IncomeSource.INCOME_SOURCE_TICKET_SELL)
            {
                string gachaTrackingName = FindGachaTrackingName(bundleName);

                Enum.TryParse<Game.Tracking.IncomeCriteria>("GACHA_" + gachaTrackingName.ToUpper(), out criteria);

                Game.Tracking.ItemName itemName = Game.Tracking.ItemName.undefined;
                Enum.TryParse<Game.Tracking.ItemName>("CHAMPIONS_" + gachaTrackingName.ToUpper(), out itemName);
                if (itemName != Game.Tracking.ItemName.undefined)
                {
                    criteria = Game.Tracking.IncomeCriteria.GACHA_CHAMPIONS;
                }

                if (criteria == Game.Tracking.IncomeCriteria.undefined)
                {
                    criteria = Game.Tracking.IncomeCriteria.DIVINE_DRAW_SELL;
                }
            }

            return criteria;
        }

        /// <summary>
        /// Tries "GACHA_" + tracking name first, then "CHAMPIONS_" + tracking name when the first
        /// attempt leaves undefined.
        /// </summary>
        private Game.Tracking.ItemName FindItemName(string bundleName)
        {
            Game.Tracking.ItemName criteria = Game.Tracking.ItemName.undefined;
            string gachaTrackingName = FindGachaTrackingName(bundleName);

            Enum.TryParse<Game.Tracking.ItemName>("GACHA_" + gachaTrackingName.ToUpper(), out criteria);

            if (criteria == Game.Tracking.ItemName.undefined)
            {
                Enum.TryParse<Game.Tracking.ItemName>("CHAMPIONS_" + gachaTrackingName.ToUpper(), out criteria);
            }

            return criteria;
        }

        /// <summary>
        /// Matches the bundle name without regard to case by comparing its upper-case form. For
        /// example, "rareTuto2" gives "TUTO_RARE_S2". An unlisted name is returned unchanged, in
        /// its original casing, and callers upper-case it before parsing. A null bundleName throws
        /// on ToUpper.
        /// </summary>
        private string FindGachaTrackingName(string bundleName)
        {
            string gachaTrackingName;
            switch (bundleName.ToUpper())
            {
                case "PREMIUMNINJAFROG":
                    gachaTrackingName = "NINJAFROG";
                    break;
                case "LIGHTDARK":
                    gachaTrackingName = "LIGHT_AND_DARK";
                    break;
                case "LIGHTDARKSHARD":
                    gachaTrackingName = "LIGHTANDDARKSHARD";
                    break;
                case "RARETUTO1":
                    gachaTrackingName = "TUTO_RARE";
                    break;
                case "RARETUTO2":
                    gachaTrackingName = "TUTO_RARE_S2";
                    break;
                case "RARETUTOC":
                    gachaTrackingName = "TUTO_C_RARE_S2";
                    break;
                case "COMMONTUTO1":
                    gachaTrackingName = "TUTO_COMMON";
                    break;
                case "COMMONTUTO2":
                    gachaTrackingName = "TUTO_COMMON_S2";
                    break;
                case "COMMONTUTOC":
                    gachaTrackingName = "TUTO_C_COMMON_S2";
                    break;
                case "LEGENDARYTUTO1":
                    gachaTrackingName = "TUTO_LEGENDARY";
                    break;
                case "LEGENDARYTUTO2":
                    gachaTrackingName = "TUTO_LEGENDARY_S2";
                    break;
                case "LEGENDARYTUTOC":
                    gachaTrackingName = "TUTO_C_LEGENDARY_S2";
                    break;
                default:
                    gachaTrackingName = bundleName;
                    break;
            }

            return gachaTrackingName;
        }
        #endregion

        /// <summary>
        /// Takes the FedId from the sending profile. fedId is null when the sender is not a
        /// PlayerProfileComponent or has no FedId. The change is then passed to OnEnergyChanged.
        /// </summary>
        private void OnEnergyChanged_Server(object sender, EnergyChangedEventArgs e)
        {
            PlayerProfileComponent component = sender as PlayerProfileComponent;
            EnergyChangedEventArgs args = e;
            string fedId;
            Credential? credential = component?.FedId;
            fedId = credential.HasValue ? (string)credential.GetValueOrDefault() : null;
            OnEnergyChanged(args, fedId);
        }

        /// <summary>
        /// When RemoteCall reports ShouldInvoke, the call is forwarded to the single connection
        /// whose FedId equals fedId. It is not sent when there is no server or no match. Otherwise,
        /// the spent event is built and tracked in this instance.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        private void OnEnergyChanged(EnergyChangedEventArgs e, string fedId="")
        {
            RpcCallContext remoteCallContext = this.RemoteCall(true, nameof(OnEnergyChanged));

            if (remoteCallContext.ShouldInvoke)
            {
                ServerComponent server = this.World.Server;
                IChannel channel;
                if (server == null)
                {
                    channel = null;
                }
                else
                {
                    Connection connection = server.Connections.FirstOrDefault(x => (string)x.FedId == fedId);
                    if (connection == null)
                        channel = null;
                    else
                        channel = connection.GetChannel(TransportProtocol.Any, true);
                }

                if (channel != null)
                    remoteCallContext.InvokeFor(channel, new object[]
                    {
                        e,
                        null
                    });
            }
            else
            {
                // Without a profile loaded, nothing is tracked.
                if (this.profile == null)
                    return;
                int gemBalance = this.profile.GetCurrencyAmount(Currency.Type.Hard.ToString());
                int gapBalance = this.profile.GetCurrencyAmount("GAP_CURRENCY");
                int pvpBalance = this.profile.GetCurrencyAmount(Currency.Type.Pvp.ToString());
                int zeniBalance = this.profile.GetCurrencyAmount("ZENI");
                int energyBalance = this.profile.GetEnergyAmount(Energy.Type.Energy.ToString());
                int pvpEnergyBalance = this.profile.GetEnergyAmount("ANTEICHAN");
                // Only changes tagged TRACKING_TODO are tracked. A screen still at TRACKING_TODO
                // or MissionVictoryRetry is reset to StartUp first.
                if (e.Source == Game.Tracking.IncomeSource.TRACKING_TODO)
                {
                    if (GameTrackingComponent.CurrentScreen == Game.Tracking.Screen.TRACKING_TODO || GameTrackingComponent.CurrentScreen == Game.Tracking.Screen.MissionVictoryRetry)
                        GameTrackingComponent.CurrentScreen = Game.Tracking.Screen.StartUp;
                    Game.Tracking.Currency currencyId;
                    // The match on "PVP" is case-sensitive. Any other or null ChangedEnergy is
                    // reported as ANTEICHAN.
                    if (e.ChangedEnergy?.Contains("PVP") ?? false)
                        currencyId = Game.Tracking.Currency.PvPEnergyPoints;
                    else
                        currencyId = Game.Tracking.Currency.ANTEICHAN;
                    Game.Tracking.MissionType missionType = Game.Tracking.MissionType.undefined;
                    Game.Tracking.MissionName missionName = Game.Tracking.MissionName.undefined;
                    MissionComponent component = this.World.GetGlobalComponent<MissionComponent>();
                    // Mission name and type stay undefined when no level data matches the event's
                    // level type, scenario and mission.
                    LevelData levelData = component.GetLevelData(e.LvlType, e.Scenario, e.Mission, false, null);

                    if (levelData != null)
                        this.GetMissionInfo(levelData, out missionName, out missionType);

                    string semId = "";
                    // The event id comes from the "semID" entry stored when the match started. It
                    // is empty if there is no stored entry or the entry has no "semID" key.
                    Dictionary<string, string> matchStarted = storage?.Get<Dictionary<string, string>>(GameTrackingComponent.MATCH_STARTED, null);
                    if (matchStarted != null)
                        semId = matchStarted.GetValueOrDefault("semID", "");

                    Game.Tracking.ItemName itemName = 0;
                    int secondCurrencyQuantity = 0;
                    // The spent amount is always reported as a positive number. For example, a
                    // Delta of -5 gives 5.
                    int currencyAmount = Math.Abs(e.Delta);
                    // For missions whose name contains MAIKYO, the amount is moved to the
                    // second-currency fields as the superforce coin. With a Delta of -5,
                    // CurrencyAmount becomes 0 and QuantitySecondCurrency becomes 5.
                    if (missionName.ToString().Contains("MAIKYO"))
                    {
                        currencyId = Game.Tracking.Currency.undefined;
                        itemName = Game.Tracking.ItemName.CURRENCY_SUPERFORCE_COIN;
                        secondCurrencyQuantity = currencyAmount;
                        currencyAmount = 0;
                    }
                    Game.Tracking.Screen screen = GameTrackingComponent.CurrentScreen;
                    // For chest levels, the location is MissionOpenChest. It is also stored in the
                    // shared CurrentScreen, so later events see it too.
                    if (e.LvlType == LevelType.Chest)
                    {
                        screen = Game.Tracking.Screen.MissionOpenChest;
                        GameTrackingComponent.CurrentScreen = Game.Tracking.Screen.MissionOpenChest;
                    }

                    // Item, gear, outfit, discount and joker fields are left empty or zero. Only
                    // the currency, mission and location data describe this spend.
                    var eventSpentArgs = new TrackEventSpentArgs();
                    eventSpentArgs.Location = screen;
                    eventSpentArgs.Action = e.Action;
                    eventSpentArgs.CurrencyAmount = currencyAmount;
                    eventSpentArgs.CurrencyID = currencyId;
                    eventSpentArgs.Item = 0;
                    eventSpentArgs.ItemAmount = 0;
                    eventSpentArgs.ItemLevel = 0;
                    eventSpentArgs.ItemAmountDiscount = 0;
                    eventSpentArgs.PriceDiscount = 0;
                    eventSpentArgs.QuantitySecondCurrency = secondCurrencyQuantity;
                    eventSpentArgs.SecondCurrency = itemName;
                    eventSpentArgs.MissionName = missionName;
                    eventSpentArgs.MissionType = missionType;
                    eventSpentArgs.GearID = "";
                    eventSpentArgs.OutfitID = "";
                    eventSpentArgs.TleID = semId;
                    eventSpentArgs.IsPiedestal = this.isPiedestalClicked ? 1 : 0;
                    eventSpentArgs.joker = 0;
                    eventSpentArgs.KeepStats = Game.Tracking.YesNo.NO;
                    eventSpentArgs.ContentID = "";
                    
                    TrackSpentCurrency(eventSpentArgs);
                }
            }
        }

        /// <summary>
        /// A pending conversion for this FedId replaces the spent quantity with the conversion's
        /// quantity and is then reset, so it applies to one spending only. The entry is queued on
        /// the profile, and IsTrackingReady is raised for the tracking pass.
        /// </summary>
        private void Profile_OnCurrencySpent(object sender, CurrencySpentArgs e)
        {
            PlayerProfileComponent component = sender as PlayerProfileComponent;
            if (component != null)
            {
                CurrencyConversion conversion = pendingConversion[(string)component.FedId];
                if (conversion.HasValues)
                {
                    e.Quantity = conversion.Spent.Quantity;
                    conversion.Reset();
                }
                component.SpendingsToTrack.Add(e);
                component.IsTrackingReady = true;
            }
        }

        /// <summary>
        /// Only currency conversions and refunds with a positive quantity are queued, each wrapped
        /// in a CurrencyReward. IsTrackingReady is raised for every received event, including ones
        /// that queue nothing.
        /// </summary>
        private void Profile_OnCurrencyReceived(object sender, CurrencyReceivedArgs e)
        {
            PlayerProfileComponent component = sender as PlayerProfileComponent;
            if (component != null)
            {
                if (e.Source == Game.Tracking.IncomeSource.INCOME_SOURCE_CURRENCY_CONVERSION)
                {
                    LevelRewardData reward = new CurrencyReward();
                    reward.Amount = e.Quantity;
                    reward.Id = e.Id;
                    reward.Source = (TrackingSource)e.Source;
                    component.EarningsToTrack.Add(reward);
                }
                else if (e.Source == Game.Tracking.IncomeSource.INCOME_SOURCE_REFUND && e.Quantity > 0)
                {
                    LevelRewardData reward = new CurrencyReward();
                    reward.Amount = e.Quantity;
                    reward.Id = e.Id;
                    reward.Source = (TrackingSource)e.Source;
                    component.EarningsToTrack.Add(reward);
                }
                component.IsTrackingReady = true;
            }
        }

        #region tuto tracking

        /// <summary>
        /// The tutorial step comes from parsing "PROGRESS_" + the upper-cased tracking name. A step
        /// is sent only when it differs from currentTutorialStep, or when no tutorial is in
        /// progress yet. Repeated start events for the same step therefore send once.
        /// </summary>
        public void OnTutoStarted(object sender, TutorialEventArgs e)
        {
            if (string.IsNullOrEmpty(e?.Tdata?.TrackingName)) return;
            string trackingName = e.Tdata.TrackingName;
            Game.Tracking.TutorialProgress tutorialProgress = 0;
            Enum.TryParse<Game.Tracking.TutorialProgress>("PROGRESS_" + trackingName.ToUpper(), out tutorialProgress);

            if (tutorialProgress != Game.Tracking.TutorialProgress.undefined)
            {
                if (currentTutorialStep != tutorialProgress || isInTutoTutorial == false)
                {
                    TrackTutorialInteraction(tutorialProgress, false);
                    isInTutoTutorial = true;
                }
            }
        }

        /// <summary>
        /// Used when a tutorial step is loaded directly. It sends the step twice, first with false
        /// and then with true. Unlike OnTutoStarted, it ignores currentTutorialStep and
        /// isInTutoTutorial, and sends whenever the name parses.
        /// </summary>
        public void OnTutoDirectlyLoad(object sender, TutorialEventArgs e)
        {
            if (string.IsNullOrEmpty(e?.Tdata?.TrackingName)) return;
            string trackingName = e.Tdata.TrackingName;
            Game.Tracking.TutorialProgress tutorialProgress;
            if (Enum.TryParse<Game.Tracking.TutorialProgress>("PROGRESS_" + trackingName.ToUpper(), out tutorialProgress))
            {
                TrackTutorialInteraction(tutorialProgress, false);
                TrackTutorialInteraction(tutorialProgress, true);
            }
        }
       

        #endregion
    }
}
