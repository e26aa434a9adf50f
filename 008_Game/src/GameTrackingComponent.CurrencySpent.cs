/*
 * Turns lists of spend records (CurrencySpentArgs) into analytics events. TrackGachaSpent may pull
 * a joker shard entry out of the list. For each remaining entry it works out the item, level, paid
 * currency and secondary currency, and folds entries that share a SummonLink into one event. It
 * then hands each entry not yet tracked to TrackSpentCurrency as a TrackEventSpentArgs.
 * TrackSpentCurrency drops or adjusts some actions, snapshots the profile balances, reports
 * through TrackCurrencySpent and TrackTlePointEvent, records a DeltaDNA Transaction, and may
 * report a guild contribution. The IsTracked flag on each CurrencySpentArgs is state shared
 * between the loops and is what stops an entry being reported twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Ixtarex.DeltaDNA;

namespace Game
{
    public partial class GameTrackingComponent : TrackingComponent
    {
        /// <summary>
        /// Every element of data must be a CurrencySpentArgs, or the casts throw. The method
        /// changes its input: a joker shard entry can be removed from the list, and IsTracked is
        /// set on the entries it handles.
        /// </summary>
        private void TrackGachaSpent(List<object> data)
        {
            // The joker quantity found here is copied into the joker field of every event built
            // from this list, not only one.
            int jokerSpentAmount = 0;
            // This is declared outside the per-entry loop, so an event Id stored here stays set
            // for every later entry in the same call.
            string tempDDnaName = "";
            // A joker shard entry is split off only when the list holds more than one entry. A
            // single joker entry is tracked as an ordinary spend.
            if (data.Count > 1)
            {
                foreach (object x in data)
                {
                    // The Id is upper-cased, so "JokerShard" and "jokershard" both match.
                    if (((CurrencySpentArgs)x).Id.ToUpper() == "JOKERSHARD")
                    {
                        jokerSpentAmount = ((CurrencySpentArgs)x).Quantity;
                        // The loop breaks right after Remove, so the enumerator is never advanced
                        // over the changed list. Only the first joker entry is taken out.
                        data.Remove(x);
                        break;
                    }
                }
            }

            foreach (object x in data)
            {
                Tracking.ItemName itemName = 0;
                int itemAmount = ((CurrencySpentArgs)x).Quantity;
                int itemLevel = ((CurrencySpentArgs)x).Level;
                Tracking.Currency currencyID = 0;
                int currencyAmount = 0;

                // When the entry carries bought rewards, the first reward supplies the item name,
                // amount and display level in place of the entry's own Quantity and Level.
                if (((CurrencySpentArgs)x).Bought != null && ((CurrencySpentArgs)x).Bought.Count > 0)
                {
                    LevelRewardData reward = ((CurrencySpentArgs)x).Bought.FirstOrDefault();
                    itemName = GetItemName(reward);
                    itemAmount = reward.Amount;
                    itemLevel = reward.DisplayLevel;

                    // An experience reward with display level 0 is given the player's current
                    // level instead.
                    if (reward.Id == Currency.Type.Exp.ToString())
                    {
                        if (itemLevel == 0)
                        {
                            itemLevel = profile.GetPlayerLevel();
                        }
                    }
                }

                // These are fallbacks in order: first the Item field, then BundleName parsed as a
                // Tracking.ItemName member name. When TryParse fails it sets itemName to the
                // enum's zero value.
                if (itemName == Tracking.ItemName.undefined)
                {
                    itemName = GetItemName(((CurrencySpentArgs)x).Item);
                }

                if (itemName == Tracking.ItemName.undefined)
                {
                    Enum.TryParse(((CurrencySpentArgs)x).BundleName, out itemName);
                }

                // currencyAmount is always Quantity. currencyID stays at the enum's zero value for
                // ids that GetCurrencyPaid does not recognise.
                GetCurrencyPaid(((CurrencySpentArgs)x).Id, ((CurrencySpentArgs)x).Quantity, out currencyID, out currencyAmount);

                bool hasSecondaryCur = ((CurrencySpentArgs)x).SecondCurrency != Tracking.ItemName.undefined;
                Tracking.ItemName secondaryCur = hasSecondaryCur ? ((CurrencySpentArgs)x).SecondCurrency : Tracking.ItemName.undefined;
                int secondaryCurQ = hasSecondaryCur ? ((CurrencySpentArgs)x).QuantitySecondCurrency : 0;

                // An event currency that GetCurrencyPaid does not recognise, and that has no
                // secondary currency, is reported as EventDiscShop1. Its raw Id is kept so the
                // DeltaDNA product can use that name instead.
                if (currencyID == Tracking.Currency.undefined && secondaryCur == Tracking.ItemName.undefined &&
                    ((CurrencySpentArgs)x).Id.ToUpper().Contains("EVENT"))
                {
                    secondaryCur = Tracking.ItemName.EventDiscShop1;
                    secondaryCurQ = ((CurrencySpentArgs)x).QuantitySecondCurrency;
                    tempDDnaName = ((CurrencySpentArgs)x).Id;
                }

                // Other untracked entries from the same summon (equal SummonLink) are marked
                // tracked here and merged into this one event. Each match overwrites currencyID
                // and currencyAmount, so with several matches the last one wins. Because they are
                // now flagged, the outer loop will not report them separately.
                foreach (object y in data)
                {
                    if (x != y && !((CurrencySpentArgs)y).IsTracked && ((CurrencySpentArgs)x).SummonLink == ((CurrencySpentArgs)y).SummonLink)
                    {
                        ((CurrencySpentArgs)y).IsTracked = true;
                        bool yHasSecondaryCurrency = ((CurrencySpentArgs)y).SecondCurrency != Tracking.ItemName.undefined;
                        GetCurrencyPaid(((CurrencySpentArgs)y).Id, ((CurrencySpentArgs)y).Quantity, out currencyID, out currencyAmount);
                        secondaryCur = yHasSecondaryCurrency ? ((CurrencySpentArgs)x).SecondCurrency : secondaryCur;
                        secondaryCurQ = yHasSecondaryCurrency ? ((CurrencySpentArgs)x).QuantitySecondCurrency : secondaryCurQ;
                    }
                }

                // An entry already absorbed by an earlier entry's SummonLink match skips this
                // block entirely.
                if (!((CurrencySpentArgs)x).IsTracked)
                {
                    ((CurrencySpentArgs)x).IsTracked = true;

                    // This replaces whatever name was found above with the lookup of BundleName.
                    itemName = FindItemName(((CurrencySpentArgs)x).BundleName);

                    int priceDiscount = 0;
                    int itemDiscount = 0;

                    // A positive discounted item amount replaces itemAmount before the
                    // normalisation that follows.
                    int itemAmountDiscount = GetDiscountPercentage(((CurrencySpentArgs)x).BundleName, out priceDiscount, out itemDiscount);

                    if (itemAmountDiscount > 0)
                    {
                        itemAmount = itemAmountDiscount;
                    }

                    // Only 10 survives as an item amount; any other value becomes 1. For example,
                    // a reward amount of 5 is reported as 1, and a discounted amount of 10 stays
                    // 10.
                    if (itemAmount != 10)
                    {
                        itemAmount = 1;
                    }

                    // For this secondary currency the primary amount becomes 0. TrackSpentCurrency
                    // will then drop the event unless QuantitySecondCurrency is non-zero.
                    if (secondaryCur == Tracking.ItemName.event_shard_1)
                    {
                        currencyAmount = 0;
                        itemAmount = 1;
                    }

                    if (itemName == Tracking.ItemName.undefined)
                    {
                        string bundleName = ((CurrencySpentArgs)x).BundleName;
                        // The bundle is tried as "CHAMPIONS_" plus its upper-cased name. Any match
                        // collapses to one fixed item name rather than the matched member. A null
                        // BundleName would throw here.
                        Enum.TryParse("CHAMPIONS_" + bundleName.ToUpper(), out itemName);
                        if (itemName != Tracking.ItemName.undefined)
                        {
                            itemName = Tracking.ItemName.ChampionSelectChampionUnlockedCurrency1;
                        }
                        else if (secondaryCur == Tracking.ItemName.ShopShardBundleSoldBundleButton)
                        {
                            itemName = Tracking.ItemName.chip_port_crystal_Icon;
                        }
                        else
                        {
                            itemName = Tracking.ItemName.CachedGachaPreviewGachaCachePopupButtonCTGA;
                        }
                    }

                    string TLENumber = "";

                    // A TLE id is looked up only for this fallback item. Every other item sends an
                    // empty TleID.
                    if (itemName == Tracking.ItemName.CachedGachaPreviewGachaCachePopupButtonCTGA)
                    {
                        TLENumber = profile.GetCurrentTLEBoostActif(PlayerStats.Type.PVE, true);
                    }

                    TrackEventSpentArgs trackingVariables = new TrackEventSpentArgs();

                    trackingVariables.Location = ((CurrencySpentArgs)x).Location;
                    trackingVariables.Action = ((CurrencySpentArgs)x).Action;
                    trackingVariables.CurrencyAmount = currencyAmount;
                    trackingVariables.CurrencyID = currencyID;
                    trackingVariables.Item = itemName;
                    trackingVariables.ItemAmount = itemAmount;
                    trackingVariables.ItemLevel = itemLevel;
                    trackingVariables.ItemAmountDiscount = itemAmountDiscount;
                    trackingVariables.PriceDiscount = priceDiscount;
                    trackingVariables.QuantitySecondCurrency = secondaryCurQ;
                    trackingVariables.SecondCurrency = secondaryCur;
                    // Mission, gear and content fields are left empty because a gacha spend has
                    // none of them.
                    trackingVariables.MissionType = 0;
                    trackingVariables.MissionName = 0;
                    trackingVariables.GearID = "";
                    trackingVariables.IsPiedestal = isPiedestalClicked ? 1 : 0;
                    trackingVariables.TleID = TLENumber;
                    trackingVariables.KeepStats = Tracking.YesNo.NO;
                    // The same joker amount goes on every event from this call, or 0 if no joker
                    // entry was split off.
                    trackingVariables.joker = jokerSpentAmount;
                    trackingVariables.ContentID = "";
                    trackingVariables.DDNAName = tempDDnaName;

                    TrackSpentCurrency(trackingVariables);
                }
            }
        }

        /// <summary>
        /// Filters and adjusts one spend, then reports it through several channels in order:
        /// TrackCurrencySpent, then TrackTlePointEvent, then the DeltaDNA transaction, then the
        /// guild contribution. The early returns skip all four.
        /// </summary>
        private void TrackSpentCurrency(TrackEventSpentArgs args)
        {
            // Actions still marked TRACKING_TODO are never reported.
            if (args.Action == Tracking.SpendAction.TRACKING_TODO)
            {
                return;
            }

            // An event is reported only when at least one of the primary or secondary amounts is
            // non-zero.
            if (args.CurrencyAmount == 0 && args.QuantitySecondCurrency == 0)
                return;

            // These balances are read from the profile at the moment of tracking. The same values
            // feed both TrackCurrencySpent and the transaction parameters.
            int currentPVPGemAmount = profile.GetCurrencyAmount("PVPGem");

            int currentEnergyAmount = profile.GetEnergyAmount(Energy.Type.Energy.ToString());
            int currentPVEEnergyAmount = profile.GetEnergyAmount("RaidEnergy");

            int currentGoldAmount = profile.GetCurrencyAmount(Currency.Type.Soft.ToString());
            int currentGemAmount = profile.GetCurrencyAmount(Currency.Type.Hard.ToString());
            int currentGuildCoinAmount = profile.GetCurrencyAmount("GuildCurrency");

            int currentCommoDiscAmount = profile.GetCurrencyAmount("CommonDisc");
            int currentRareDiscAmount = profile.GetCurrencyAmount("RareDisc");
            int currentLeggendaryDiscAmount = profile.GetCurrencyAmount("LegendaryDisc");
            int currentRareShardAmount = profile.GetCurrencyAmount("RareShard");
            int currentLeggendaryShardAmount = profile.GetCurrencyAmount("LegendaryShard");
            int currentMythicalShardAmount = profile.GetCurrencyAmount("MythicalShard");
            int currentJokerShardAmount = profile.GetCurrencyAmount("JokerShard");

            // The screen shown now takes priority. The event's own Location is used only when
            // CurrentScreen is zero.
            Tracking.Screen current = CurrentScreen != 0 ? CurrentScreen : args.Location;

            int priceDiscount = args.PriceDiscount;

            // These two skull purchases are reported with a 100 price discount. The override is in
            // the local priceDiscount passed to TrackCurrencySpent; the transaction parameter
            // below reads args.PriceDiscount.
            if (args.Action == Tracking.SpendAction.CTGA_PurchaseRoyalSkull_end ||
                args.Action == Tracking.SpendAction.CTGA_PurhcaseDiamondSkull_end)
            {
                priceDiscount = 100;
            }

            string TLENumber = "";

            if (args.TleID != null)
            {
                TLENumber = args.TleID;
            }

            // Emblem stage upgrades paid in an essence secondary currency are not reported
            // anywhere, including DeltaDNA and the guild step.
            if (args.Action == Tracking.SpendAction.CTGA_UpgadeEmblemStage_end && args.SecondCurrency.ToString().ToUpper().Contains("ESSENCE"))
            {
                return;
            }

            // When the secondary currency name contains SNK and there is no primary currency, the
            // primary amount is zeroed, so only the secondary quantity is reported.
            if (args.SecondCurrency.ToString().ToUpper().Contains("SNK") && args.CurrencyID == Tracking.Currency.undefined)
            {
                args.CurrencyAmount = 0;
            }

            if (args.Action == Tracking.SpendAction.UlisErrandsRewards_end)
            {
                args.ItemAmount = 1;
            }

            if (args.SecondCurrency == Tracking.ItemName.Gold && args.Item == Tracking.ItemName.gear_embl_accv1)
            {
                args.Item = Tracking.ItemName.gear_embl_accv3;
            }

            // Purchases in the old gem shop report no item amount and no item level.
            if (args.Action == Tracking.SpendAction.CTFG_purchaseContentInOldGemShop_end)
            {
                args.ItemAmount = 0;
                args.ItemLevel = 0;
            }

            // A campaign stage spend with no item reports no item amount either.
            if (args.Action == Tracking.SpendAction.Campaign_stage_end && args.Item == Tracking.ItemName.undefined)
            {
                args.ItemAmount = 0;
            }

            // The argument order must match TrackCurrencySpent's signature exactly. Many of these
            // are ints, so swapping two of them would still compile.
            TrackCurrencySpent(currentCommoDiscAmount, args.CurrencyID, args.CurrencyAmount, args.GearID, currentGemAmount, args.IsPiedestal,
                args.ItemLevel, args.Item, args.ItemAmount, args.ItemAmountDiscount, args.SecondCurrency, args.QuantitySecondCurrency,
                args.SnkElixir, args.QuantitySnkElixir, args.joker, args.KeepStats, args.MissionName, args.MissionType, args.OutfitID,
                args.PackName, priceDiscount, profile.GetPlayerLevel(), current, currentRareDiscAmount, currentRareShardAmount, currentGoldAmount,
                currentEnergyAmount, currentPVPGemAmount, currentPVEEnergyAmount, currentGuildCoinAmount, currentLeggendaryDiscAmount,
                currentLeggendaryShardAmount, currentMythicalShardAmount, currentJokerShardAmount, args.Action, TLENumber);

            // Only the first two entries of the spending-event score dictionary are used, in its
            // enumeration order. The first is taken as PVE and the second as PVP, and any further
            // entries are ignored. For example, with three entries the third is never read.
            Dictionary<string, KeyValuePair<string, int>> allSpendingEventsScores = PlayerProfileSceneExtension.GetProfile(GameApplication.Instance.World).GetAllSpendingEventScores();
            int pveToValue = 0;
            int pvpToValue = 0;
            string pveTEID = "";
            string pvpTEID = "";
            int counter = 0;

            foreach (KeyValuePair<string, KeyValuePair<string, int>> keyValuePair in allSpendingEventsScores)
            {
                if (counter == 0)
                {
                    pveToValue = keyValuePair.Value.Value;
                    pveTEID = keyValuePair.Key;
                }

                if (counter == 1)
                {
                    pvpToValue = keyValuePair.Value.Value;
                    pvpTEID = keyValuePair.Key;
                }

                counter++;
            }

            // The TLE point event is sent only if at least one of the two scores is non-zero.
            if (pveToValue != 0 || pvpToValue != 0)
            {
                TrackTlePointEvent(pveToValue, pvpToValue, pveTEID, pvpTEID);
            }

            // Any exception while building or recording the transaction is caught and discarded,
            // so the guild contribution step below still runs.
            try
            {
                Product productReceived = new Product();
                Product productSpent = new Product();

                // Only these six currencies add a virtual-currency line to the spent product.
                // LegendaryDisc and the skull currencies from GetCurrencyPaid add none.
                if (args.CurrencyID == Tracking.Currency.Gem)
                {
                    productSpent.AddVirtualCurrency("HARD", "PREMIUM", args.CurrencyAmount);
                }

                if (args.CurrencyID == Tracking.Currency.Gold)
                {
                    productSpent.AddVirtualCurrency("GOLD", "PREMIUM", args.CurrencyAmount);
                }

                if (args.CurrencyID == Tracking.Currency.Energy)
                {
                    productSpent.AddVirtualCurrency("ENERGY", "PREMIUM", args.CurrencyAmount);
                }

                if (args.CurrencyID == Tracking.Currency.PVPGem)
                {
                    productSpent.AddVirtualCurrency("PVP", "PREMIUM", args.CurrencyAmount);
                }
                if (args.CurrencyID == Tracking.Currency.RaidEnergy)
                {
                    productSpent.AddVirtualCurrency("ENERGY_PVP", "PREMIUM", args.CurrencyAmount);
                }

                if (args.CurrencyID == Tracking.Currency.GuildCurrency)
                {
                    productSpent.AddVirtualCurrency("GUILD_CURRENCY", "PREMIUM", args.CurrencyAmount);
                }


                // The received product gets one line for each of item, pack, gear and outfit that
                // is set. Pack, gear and outfit each count as 1.
                if (args.Item != Tracking.ItemName.undefined)
                {
                    productReceived.AddItem(args.Item.ToString(), GetCategoryItem(args.Item.ToString()), args.ItemAmount);
                }

                if (args.PackName != Tracking.ItemName.undefined)
                {
                    productReceived.AddItem(args.PackName.ToString(), "PACK", 1);
                }

                if (!string.IsNullOrEmpty(args.GearID))
                {
                    productReceived.AddItem(args.GearID, "GEAR", 1);
                }

                if (!string.IsNullOrEmpty(args.OutfitID))
                {
                    productReceived.AddItem(args.OutfitID, "OUTFIT", 1);
                }

                if (args.SecondCurrency != Tracking.ItemName.undefined)
                {
                    // A DDNAName set by the event-currency branch in TrackGachaSpent replaces the
                    // secondary currency's enum name as the spent item name.
                    if (args.DDNAName == null || args.DDNAName == "")
                    {
                        productSpent.AddItem(args.SecondCurrency.ToString(), GetCategoryItem(args.SecondCurrency.ToString()), args.QuantitySecondCurrency);
                    }
                    else
                    {
                        productSpent.AddItem(args.DDNAName.ToString(), GetCategoryItem(args.DDNAName.ToString()), args.QuantitySecondCurrency);
                    }
                }

                // Joker shards spent are listed under the licenta_ieftin item name in the CURRENCY
                // category.
                if (args.joker > 0)
                {
                    productSpent.AddItem(Tracking.ItemName.licenta_ieftin.ToString(), "CURRENCY", args.joker);
                }

                // The action's enum name is used as the transaction name, falling back to the pack
                // name and then the item name if it is empty.
                string actionName = args.Action.ToString();
                if (actionName == "")
                {
                    actionName = args.PackName.ToString();
                }
                if (actionName == "")
                {
                    actionName = args.Item.ToString();
                }
                Transaction transaction = new Transaction(actionName, "TRADE", productReceived, productSpent);
                transaction.AddParam("missionName", args.MissionName.ToString());
                transaction.AddParam("mission_Type", args.MissionType.ToString());
                transaction.AddParam("purchase_location", current.ToString());
                transaction.AddParam("tle_Event_ID", TLENumber);
                transaction.AddParam("item_discount", args.ItemAmountDiscount);
                transaction.AddParam("price_discount", args.PriceDiscount);
                transaction.AddParam("userLevel", profile.GetPlayerLevel());
                transaction.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
                transaction.AddParam("commonDiscBalance", currentCommoDiscAmount);
                transaction.AddParam("energyBalance", currentEnergyAmount);
                transaction.AddParam("gemBalance", currentGemAmount);
                transaction.AddParam("goldBalance", currentGoldAmount);
                transaction.AddParam("guildCoinBalance", currentGuildCoinAmount);
                transaction.AddParam("pvpCoinBalance", currentPVPGemAmount);
                transaction.AddParam("pvpEnergyBalance", currentPVEEnergyAmount);
                transaction.AddParam("rareDiscBalance", currentRareDiscAmount);
                transaction.AddParam("rareShardBalance", currentRareShardAmount);
                transaction.AddParam("gachaName", args.ContentID);
                // Nothing is recorded when DDNA.Instance is null.
                DDNA.Instance?.RecordEvent(transaction);
            }
            catch (Exception)
            {
            }

            // Only emblem upgrades paid in Energy or RaidEnergy, by a player who is in a clan,
            // produce a guild contribution event.
            if (args.Action == Tracking.SpendAction.CTGA_EmblemUpgraded_end)
            {
                if (args.CurrencyID == Tracking.Currency.Energy || args.CurrencyID == Tracking.Currency.RaidEnergy)
                {
                    if (clanCmp != null && clanCmp.HasClan)
                    {
                        string energyChecked = "";
                        if (args.CurrencyID == Tracking.Currency.RaidEnergy)
                        {
                            energyChecked = "RaidEnergy";
                        }
                        else if (args.CurrencyID == Tracking.Currency.Energy)
                        {
                            energyChecked = Energy.Type.Energy.ToString();
                        }
                        // The energy amount spent is converted into guild score, which is reported
                        // as GuildXpEarned.
                        int convertEnergyIntoGuildScore = clanCmp.ConvertEnergy(energyChecked, args.CurrencyAmount);

                        GameClanComponent.GuildInteractionArgs p_args = new GameClanComponent.GuildInteractionArgs();

                        p_args.GuildAction = Tracking.GuildAction.CONTRIBUTE;
                        p_args.GuildMembers = clanCmp.Clan.Members.Count;
                        p_args.GuildXpEarned = convertEnergyIntoGuildScore;
                        p_args.GuildXpSpent = 0;
                        p_args.GuildLevel = clanCmp.Clan.GetClanLevel();
                        p_args.BattleRating = clanCmp.Clan.GetClanBattleRating();
                        p_args.CurrentXP = clanCmp.Clan.GetClanGuildBankMoney();
                        p_args.GuildName = clanCmp.Clan.Name;
                        p_args.GuildTag = clanCmp.Clan.GetClanAlias();
                        p_args.IsPrivate = clanCmp.Clan.Membership == ClanMembership.OwnerApproved;

                        // Ranks other than Leader and Officer, including Member, are reported as
                        // Recruit.
                        Tracking.GuildRank p_rank = Tracking.GuildRank.Recruit;

                        if (clanCmp.Clan.Me.GetRank() == ClanHierarchy.Member)
                        {
                            p_rank = Tracking.GuildRank.Recruit;
                        }
                        else if (clanCmp.Clan.Me.GetRank() == ClanHierarchy.Leader)
                        {
                            p_rank = Tracking.GuildRank.LEADER;
                        }
                        else if (clanCmp.Clan.Me.GetRank() == ClanHierarchy.Officer)
                        {
                            p_rank = Tracking.GuildRank.OFFICER;
                        }

                        p_args.rank = p_rank;

                        OnGuildInteraction(this, p_args);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a profile currency id to the Tracking.Currency used in reports. The first match in
        /// the chain wins. An id matching none of them leaves currencyName at the enum's zero
        /// value. amount is always amountUsed unchanged.
        /// </summary>
        private void GetCurrencyPaid(string currencyUsed, int amountUsed, out Tracking.Currency currencyName, out int amount)
        {
            currencyName = 0;
            amount = 0;
            bool isGem = currencyUsed == Currency.Type.Hard.ToString();
            bool isGold = currencyUsed == Currency.Type.Soft.ToString();
            bool isPVPGem = currencyUsed == "PVPGem";
            // The Pvp currency type is reported as RaidEnergy, while the "PVPGem" id maps to
            // PVPGem.
            bool isPVPCoin = currencyUsed == Currency.Type.Pvp.ToString();
            bool isEnergy = currencyUsed == Energy.Type.Energy.ToString();
            bool isGuild = currencyUsed == "GuildCurrency";
            bool isLeggCoin = currencyUsed == "LegendaryDisc";


            if (isGem)
            {
                currencyName = Tracking.Currency.Gem;
            }
            else if (isGold)
            {
                currencyName = Tracking.Currency.Gold;
            }
            else if (isEnergy)
            {
                currencyName = Tracking.Currency.Energy;
            }
            else if (isPVPGem)
            {
                currencyName = Tracking.Currency.PVPGem;
            }
            else if (isPVPCoin)
            {
                currencyName = Tracking.Currency.RaidEnergy;
            }
            else if (isGuild)
            {
                currencyName = Tracking.Currency.GuildCurrency;
            }
            else if (isLeggCoin)
            {
                currencyName = Tracking.Currency.LegendaryDisc;
            }
            else if (currencyUsed == "GoldSkull")
            {
                currencyName = Tracking.Currency.GOLDSKULL;
            }
            else if (currencyUsed == "SilverSkull")
            {
                currencyName = Tracking.Currency.SILVERSKULL;
            }
            else if (currencyUsed == "BronzeSkull")
            {
                currencyName = Tracking.Currency.BRONZESKULL;
            }

            amount = amountUsed;
        }

        /// <summary>
        /// Returns true for exactly twenty item names: the ten coloured or rarity essences and
        /// their ultimate_max forms. Every other value returns false.
        /// </summary>
        private bool IsEssence(Tracking.ItemName secondaryCur)
        {
            if (secondaryCur == Tracking.ItemName.acc_essence_red_ultimate_max)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_legendary_ultimate_max)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_white_ultimate_max)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_mythic_ultimate_max)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_orange_ultimate_max)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_purple_ultimate_max)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_pink_ultimate_max)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_green_ultimate_max)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_dark_ultimate_max)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_blue_ultimate_max)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_red)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_legendary)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_mythic)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_white)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_orange)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_purple)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_pink)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_green)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_dark)
            {
                return true;
            }
            else if (secondaryCur == Tracking.ItemName.acc_essence_blue)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
