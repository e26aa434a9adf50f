/*
 * Handles two profile operations that change the player's holdings: buying an offline shop item
 * and redeeming a coupon. Each first asks MakeRemote whether to forward the call and runs its
 * local body only when it is not forwarded. A purchase looks the item up through the player's CRM
 * component and classifies it as an energy refill, outfit or upgrade. It then prices it and runs
 * ordered checks that settle a single BuyResult, optionally rolls a gacha, then spends, grants
 * rewards, updates buy limits and posts the transaction. Coupon redemption resolves the code
 * through the assets component, grants each reward with its own inbox message and posts the
 * transaction; both paths share UniqueIaps, IsSubscriptionBought, AddMessage and PostTransaction.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Ixtarex.OnlinePlatform;
using Ixtarex.Engine;

namespace Game
{
    public partial class PlayerProfileComponent : Ixtarex.Engine.MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Result is Unknown when the CRM has no offline item for shopId, and Rewards is filled
        /// only when a gacha roll succeeded.
        /// </summary>
        public async Task<ShopBuyResponse> BuyItemRequest(string shopId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            // When ShouldInvoke is set, the call is forwarded with shopId and the remote response
            // is returned as is; the local logic below runs only otherwise.
            var request = this.MakeRemote(ct, false);

            if (request.ShouldInvoke)
                return (ShopBuyResponse)await request.InvokeAsync(ct, shopId);

            ShopBuyResponse response = new ShopBuyResponse();

            // When there is no CRM, crm is null, item stays null and the result is Unknown.
            GameCrmComponent crm = (GameCrmComponent)World.CRM?.GetUserComponent<CRMComponent>(FedId);
            OfflineStoreItem item = crm?.GetOfflineStoreItem(shopId);
            if (item != null)
            {
                // Limitation values are read once here so the same numbers feed both
                // IsOverBuyLimit and the later UpdateItemsWithLimitations.
                BuyLimitation cachedLimitation = crm.GetLimitation(item);
                int cachedLimitationCount = crm.GetLimitationCount(item);
                int cachedLimitationDays = crm.GetLimitationDays(item);

                string energyName = null;
                bool outfitBundle = false;
                bool upgradeBundle = false;

                // Bundles are classified by their entries and single items by their own name; each
                // entry takes the first matching rule, flags are only ever switched on, and a
                // later refill entry overwrites energyName.
                if (item.BundleItems.Count > 0)
                {
                    foreach (var bundleItem in item.BundleItems)
                    {
                        // Example: an entry named "XRefill" yields energyName "X" only if X is a
                        // defined Energy.Type member; otherwise it falls through to the outfit and
                        // upgrade tests.
                        if (bundleItem.Item.Contains("Refill") && Enum.IsDefined(typeof(Energy.Type), bundleItem.Item.Replace("Refill", "")))
                        {
                            energyName = bundleItem.Item.Replace("Refill", "");
                        }
                        else if (bundleItem.Item.Contains("_outfit"))
                        {
                            outfitBundle = true;
                        }
                        else if (bundleItem.Item.Contains("ShopInventory"))
                        {
                            upgradeBundle = true;
                        }
                    }
                }
                else
                {
                    if (item.Name.Contains("Refill") && Enum.IsDefined(typeof(Energy.Type), item.Name.Replace("Refill", "")))
                    {
                        energyName = item.Name.Replace("Refill", "");
                    }
                    else if (item.Name.Contains("_outfit"))
                    {
                        outfitBundle = true;
                    }
                    else if (item.Name.Contains("ShopInventory"))
                    {
                        upgradeBundle = true;
                    }
                }

                ShopItem.BuyResult result = ShopItem.BuyResult.Success;
                Dictionary<string, int> neededCurrencies = new Dictionary<string, int>();
                // Upgrade bundles are priced by the player's next available upgrade; when none
                // remains the result becomes UpgradeLimit and neededCurrencies stays empty.
                if (upgradeBundle)
                {
                    var upgrade = GetAvailableUpgradeForPlayer(item.Name);
                    if (upgrade == null)
                    {
                        result = ShopItem.BuyResult.UpgradeLimit;
                    }
                    else
                    {
                        neededCurrencies.Add(upgrade.Currency, upgrade.Cost);
                    }
                }
                else
                {
                    // Other items cost the first price of the first billing method, cast to int
                    // with truncation, so a price of 49.9 becomes 49 and a missing price becomes
                    // 0.
                    neededCurrencies.Add(item.BillingMethods.FirstOrDefault()?.ItemPrices.FirstOrDefault()?.Currency, (int)(item.BillingMethods.FirstOrDefault()?.ItemPrices.FirstOrDefault()?.Price ?? 0d));
                }

                // Checks run in order and the first failing one decides the result; a failing
                // check here also replaces an UpgradeLimit set above.
                if (crm.IsCascadeItem(item) && !IsCurrentCascadeItem(crm.FindItemKey(item, "cascade_id"), crm.GetCascadeIndex(item)))
                {
                    result = ShopItem.BuyResult.CascadeItemLocked;
                }
                else if (!HasEnoughCurrencies(neededCurrencies))
                {
                    result = ShopItem.BuyResult.NotEnoughCurrency;
                }
                else if (IsOverBuyLimit(shopId, cachedLimitation, cachedLimitationCount, cachedLimitationDays))
                {
                    result = ShopItem.BuyResult.OverLimit;
                }
                else if (UniqueIaps.Find(iap => iap == item.Name) != null)
                {
                    result = ShopItem.BuyResult.OverLimit; //for unique iaps like subscription
                }
                else if (energyName != null && IsEnergyFull(energyName))
                {
                    result = ShopItem.BuyResult.EnergyFull;
                }
                else if (outfitBundle)
                {
                    // A bundle counts as already unlocked only when no entry can be given; with
                    // three entries of which two are unlocked, the purchase still succeeds.
                    if (item.BundleItems.Count > 0)
                    {
                        int unlocked = 0;
                        foreach (var bundleItem in item.BundleItems)
                        {
                            OutfitReward outfitReward = new OutfitReward(bundleItem.Item, 1, Tracking.IncomeSource.SHOP);
                            if (!outfitReward.CanGive(this))
                                unlocked++;
                        }
                        if (unlocked == item.BundleItems.Count)
                        {
                            result = ShopItem.BuyResult.OutfitBundleAlreadyUnlocked;
                        }
                    }
                    else
                    {
                        OutfitReward outfitReward = new OutfitReward(item.Name, 1, Tracking.IncomeSource.SHOP);
                        if (!outfitReward.CanGive(this))
                        {
                            result = ShopItem.BuyResult.OutfitAlreadyUnlocked;
                        }
                    }
                }

                // Status None selects the normal reward path below; Success means rewards come
                // from the roll.
                GachaResult gachaResult = new GachaResult()
                {
                    Status = GachaStatus.None
                };

                if (result == ShopItem.BuyResult.Success)
                {
                    // Crate items roll their loot table locally; a null reward leaves the status
                    // None, so the purchase goes on with the item's own rewards.
                    if (item.Name.Contains("CrateGacha"))
                    {
                        var reward = World.GetGlobalComponent<GachaComponent>()?.GetLootTable(item.Name)?.GetReward(this, gameDatabase, World.GetGlobalComponent<GearDataComponent>());
                        if (reward != null)
                        {
                            gachaResult.Rewards.Add(reward);
                            gachaResult.Status = GachaStatus.Success;

                            UpdateActionPoints(PointActions.SpecificSummonning, item.Name);
                        }
                    }
                    else if (item.Name.ToLower().Contains("gacha"))
                    {
                        // Other names containing gacha in any case go through GachaRequest; a
                        // missing gacha id or any non-Success status turns the result into
                        // Unknown, so nothing is spent or granted.
                        string gachaId = GetGachaIdByGameObjectId(item.Name);
                        if (gachaId != null)
                        {
                            gachaResult = await GachaRequest(ct, gachaId);
                        }

                        if (gachaResult.Status != GachaStatus.Success)
                        {
                            result = ShopItem.BuyResult.Unknown;
                        }
                    }
                }

                // Only filled from gacha rewards, and only returned in the response when the roll
                // succeeded.
                List<LevelRewardData> rewards = new List<LevelRewardData>();
                if (result == ShopItem.BuyResult.Success)
                {
                    // Holds what the purchase grants and is handed to SpendCurrencies together
                    // with the cost.
                    List<LevelRewardData> spendRewards = new List<LevelRewardData>();
                    if (gachaResult.Status == GachaStatus.None)
                    {
                        if (item.BundleItems.Count > 0)
                        {
                            foreach (var bundleItem in item.BundleItems)
                            {
                                addRewardToList(spendRewards, bundleItem.Item, bundleItem.Quantity);
                            }
                        }
                        else
                        {
                            addRewardToList(spendRewards, item.Name);
                        }
                    }
                    else
                    {
                        spendRewards = gachaResult.Rewards;
                    }

                    // Name tests run in order, so a name containing both "pvp_shop" and "_pack" is
                    // tracked as SHOP_PVP.
                    Tracking.Screen trackScreen = Tracking.Screen.SHOP_REFILL;
                    if (item.Name.Contains("pvp_shop"))
                    {
                        trackScreen = Tracking.Screen.SHOP_PVP;
                    }
                    else if (item.Name.Contains("_pack"))
                    {
                        trackScreen = Tracking.Screen.SHOP_SPECIAL;
                    }
                    else if (item.Name.Contains("special_boost"))
                    {
                        trackScreen = Tracking.Screen.SHOP_SPECIAL;
                    }
                    // The spend is recorded as a refill whenever an energy type was found, and as
                    // a buy otherwise.
                    SpendCurrencies(neededCurrencies, string.IsNullOrEmpty(energyName) ? Tracking.SpendAction.BUY : Tracking.SpendAction.REFILL, trackScreen, item.Name, spendRewards);

                    InboxMessage message = null;
                    // Rewards go into an inbox message only when the item's DeliveryType key is
                    // "Inbox"; otherwise message stays null for ProcessReward.
                    if (crm.FindItemKey(item, "DeliveryType") == "Inbox")
                    {
                        string Name = crm.FindItemKey(item, "StringId");
                        InboxMessage.LocInfo titleLocInfo = new InboxMessage.LocInfo(Name);
                        InboxMessage.LocInfo bodyLocInfo = new InboxMessage.LocInfo("menu.inbox_message_shop_purchase");
                        InboxMessage.LocInfo extraLocInfo = null;
                        if (Name?.Contains("champions.") == true)
                        {
                            // The greedy group runs to the last underscore:
                            // "champions.name_a_b_title" yields "a_b" and the extra key
                            // "menu.inbox_a_b_message".
                            var pattern = "name_(.*)_";
                            var match = System.Text.RegularExpressions.Regex.Match(Name, pattern);
                            if (match.Success && match.Groups.Count == 2)
                            {
                                extraLocInfo = new InboxMessage.LocInfo($"menu.inbox_{match.Groups[1].ToString()}_message");
                            }
                        }
                        
                        message = new InboxMessage(InboxMessage.Category.Inbox, titleLocInfo, bodyLocInfo, extraLocInfo, InboxMessage.Sender.Shop.ToString(), 99);
                    }

                    if (gachaResult.Status == GachaStatus.None)
                    {

                        if (item.BundleItems.Count > 0)
                        {
                            foreach (var bundleItem in item.BundleItems)
                            {
                                KeyValuePair<string, int> gaRewardItem;

                                // used to override rewards id and quantity from backend with actual rewards received from api
                                if (bundleItem.Item.ToString().ToUpper().Contains("SNK") && spendRewards.Count > 0)
                                {
                                    // Every matching entry takes spendRewards[0], so two such
                                    // entries in one bundle would both use the first reward's id
                                    // and amount.
                                    gaRewardItem = new KeyValuePair<string, int>(spendRewards[0].Id, spendRewards[0].Amount);
                                }
                                else
                                {
                                    gaRewardItem = new KeyValuePair<string, int>(bundleItem.Item, bundleItem.Quantity);
                                }
                                ProcessReward(message, gaRewardItem, Tracking.IncomeSource.SHOP);

                                // Marks the subscription on the first bundle holding this entry
                                // and records the item in UniqueIaps, which makes later buys of it
                                // return OverLimit from the check above.
                                if (!IsSubscriptionBought && bundleItem.Item.ToString().Contains("AllMobaChampions"))
                                {
                                    IsSubscriptionBought = true;
                                    UniqueIaps.Add(item.Name);
                                }
                            }
                        }
                        else
                        {
                            KeyValuePair<string, int> rewardItem = new KeyValuePair<string, int>(item.Name, 1);
                            ProcessReward(message, rewardItem, Tracking.IncomeSource.SHOP);
                        }
                    }
                    else
                    {
                        // Each gacha reward is processed separately and the value ProcessReward
                        // returns is collected for the response.
                        foreach (var reward in gachaResult.Rewards)
                        {
                            rewards.Add(ProcessReward(message, new KeyValuePair<string, int>(reward.Id, reward.Amount), Tracking.IncomeSource.SHOP, reward));
                        }
                    }

                    if (message != null)
                    {
                        if (message.Rewards.Count > 0) //do not create inbox message if no reward
                        {
                            AddMessage(message);
                        }
                    }

                    // Limit counters advance only after a successful purchase, using the values
                    // read before it.
                    if (cachedLimitation != BuyLimitation.NoLimitation)
                    {
                        UpdateItemsWithLimitations(shopId, cachedLimitation, cachedLimitationCount, cachedLimitationDays);
                    }

                    // Posted only after currencies, rewards, message and limits have all been
                    // applied.
                    await PostTransaction(ct, true);
                }

                if (result == ShopItem.BuyResult.Success)
                {
                    // The CRM purchase count and the shop event follow the posted transaction and
                    // happen only on success.
                    crm.OfflinePurchase(item.Name, 1);
                    OnBuyItemFromShop?.Invoke(this, crm.FindItemTab(item));
                }

                // A failed roll already forced a non-Success result, so rewards only reach the
                // response together with a successful gacha.
                if (gachaResult.Status == GachaStatus.Success)
                {
                    response = new ShopBuyResponse()
                    {
                        Result = result,
                        Rewards = rewards
                    };
                }
                else
                {
                    response = new ShopBuyResponse()
                    {
                        Result = result
                    };
                }
            }
            else
            {
                response = new ShopBuyResponse() { Result = ShopItem.BuyResult.Unknown };
            }

            return response;
        }

        public async Task<IrisRedeemRequestResponse> RedeemCoupon(System.Threading.CancellationToken ct, string coupon)
        {
            // Forwarded remotely with the coupon when ShouldInvoke is set; the local flow runs
            // only otherwise.
            var request = this.MakeRemote(ct, true);

            if (request.ShouldInvoke)
                return (IrisRedeemRequestResponse)await request.InvokeAsync(ct, coupon);

            IrisRedeemRequestResponse response = new IrisRedeemRequestResponse();

            List<string> PosibleResponses = new List<string>();
            // The command log gets a 0 entry before the request and a 1 entry after it, framing
            // the redeem attempt.
            Session.GetService<StorageService>().SetCommandLog(CommandLog.Category.CouponRedeem, DateTime.UtcNow, 0);
            PosibleResponses.Add("COUPON_NOT_FOUND");
            PosibleResponses.Add("COUPON_ALREADY_USED");
            PosibleResponses.Add("COUPON_EXPIRED");
            PosibleResponses.Add("COUPON_INVALID");

            bool success = false;
            List<string> itemsRedeemed = new List<string>();
            AssetsComponent assets = World.GetGlobalComponent<AssetsComponent>();
            var result = await assets.CouponRequest(coupon, CouponCodeType.IRIS_COUPON);
            // Only the status "OK" counts as success; any other status leaves the reward list
            // empty and sets FAILURE.
            if (result.Status == "OK")
            {
                success = true;
                response.SubStatus = IrisRedeemStatus.SUCCESS;

                // Shop items are read from the entry whose CouponId equals the code; other entries
                // are replaced by a newly constructed ResolvedCoupon before their items are read.
                foreach (var coupons in result.Coupons)
                {
                    IRISCoupon.ResolvedCoupon resolved = new IRISCoupon.ResolvedCoupon();
                    if (coupons.CouponId == coupon)
                    {
                        resolved = coupons;
                    }

                    foreach (var item in resolved.Shopitems)
                    {
                        addRewardToList(response.RewardList, item.Id, item.Amount);
                    }
                }

                // After a successful redeem, the profile change is turned into a coupon payload
                // and posted back through the client that served the request.
                var profile = await Session.GetService<StorageService>().AddMetaProfileChangeAsync();
                var json = AssetsComponent.GenerateCouponPayload(coupon, CouponCodeType.IRIS_COUPON, profile);
                await result._Client.PostCouponAfterApply(JsonUtils.ToJson(json));
            }
            else
            {
                response.SubStatus = IrisRedeemStatus.FAILURE;
            }

            if (success)
            {
                // Each reward has its own try block, so a failure is logged with the coupon and
                // the loop moves on; a reward granted before its message fails stays granted.
                for (int i = 0; i < response.RewardList.Count; i++)
                {
                    try
                    {
                        ProcessReward(response.RewardList[i].Id, response.RewardList[i].Amount, Tracking.IncomeSource.TRACKING_TODO);

                        InboxMessage message;
                        // Codes without an event name fall back to EVENT_COUPON; only the two
                        // listed event codes get event-keyed title and body, and all others get
                        // the generic gift texts.
                        string couponCode = GameEventDataComponent.GetSallyEventCodeName(coupon) ?? GameEventDataComponent.EVENT_COUPON;
                        if (couponCode == GameEventDataComponent.EVENT_COUPON_SALLY_FASHION_FIX || couponCode == GameEventDataComponent.EVENT_COUPON_SALLY_CHAMPIONS)
                        {
                            message = new InboxMessage(InboxMessage.Category.Inbox, new InboxMessage.LocInfo(couponCode), new InboxMessage.LocInfo(couponCode, $"{coupon}_reward"), null, InboxMessage.Sender.Ixtarex.ToString());
                        }
                        else
                        {
                            message = new InboxMessage(InboxMessage.Category.Inbox, new InboxMessage.LocInfo("menu.inbox_gift_from_dev", coupon), new InboxMessage.LocInfo("menu.inbox_gift_for_testing", coupon), null, InboxMessage.Sender.Ixtarex.ToString());
                        }
                        // The coupon code is stored as a message parameter in both branches.
                        message.parameters.Add(coupon);
                        AddMessage(message);
                    }
                    catch (Exception e)
                    {
                        Ixtarex.Log.Error(e.ToString(), null, coupon, e);
                    }
                }
            }

            // Written on both success and failure, closing the log entry opened before the
            // request.
            Session.GetService<StorageService>().SetCommandLog(CommandLog.Category.CouponRedeem, DateTime.UtcNow, 1);
            response.AddTimer = DateTime.UtcNow;


            // The transaction is posted whether or not the coupon was redeemed.
            await PostTransaction(ct, true);

            return response;
        }
    }
}
