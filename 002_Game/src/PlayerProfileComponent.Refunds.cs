using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.RemoteAttribute;
using Ixtarex.Engine.Math;
using Ixtarex.CorePlugins;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Api;
using System.Threading.Tasks;
#if UNITY_PC
using UnityEngine;
#endif
using System.Threading;
using Ixtarex.Util;


namespace Game
{
	public partial class PlayerProfileComponent : MainProfileComponent, IFastAccess
	{
        public async Task OnRefundsComplete(Dictionary<string, int> diff)
        {
            var profile = World.GetGlobalComponent<Game.PlayerProfileComponent>();
            var currentRefundTransactions = profile.RefundTransactions;
            var refunds = profile.RefundMessages;
            if (refunds.Count == 0)
            {
                var cmpt = await World?.Messaging?.GetUserComponentAsync<GameMessagingSessionComponent>(FedId, CancellationToken.None);
                var session = cmpt?.GetTransport(MessagingTransportType.Default).Session.GetService<MessagingService>().GetMessaging(MessagingTransportType.Default.ToString());
                MessageList list = await session?.RetrieveMessages(CancellationToken.None);
                foreach (var message in list.Messages)
                {
                    if (message.Type == "refundIAP")
                    {
                        var body = message.AdditionalData.SafeGetString("body", null);
                        if (body != null)
                        {
                            string transactionId = JObject.Parse(body)["transaction"]?.ToString();
                            if (!currentRefundTransactions.Contains(transactionId))
                            {
                                refunds.Add(body);
                            }
                        }
                    }
                }
            }

            foreach (var refund in refunds)
            {
                if (refund != null)
                {
                    var refundObj = JObject.Parse(refund);
                    string transactionId = refundObj["transaction"]?.ToString();

                    if (!currentRefundTransactions.Contains(transactionId))
                    {
                        currentRefundTransactions.Add(transactionId);
                        float refundPrice = 0;
                        float.TryParse(refundObj["price"]?.ToString(), out refundPrice);
                        float baseEurPerAGems = 0.042f;
                        float eurPerGem = baseEurPerAGems;
                        var crmCmp = World.CRM?.GetUserComponent<GameCrmComponent>(FedId);
                        if (crmCmp != null)
                        {
                            eurPerGem = crmCmp.GetEURPerAGems(baseEurPerAGems);
                        }
                        int gemsToRevert = -(int)(refundPrice / eurPerGem);

                        profile.ResetCurrency("Hard", profile.GetCurrencyAmount("Hard") + gemsToRevert);
                        profile.RefundTracking.Add(new MessageContentForIAPRefundArgs { MessageBody = refund, FedId = (string)FedId });

                        InboxMessage.LocInfo title = new InboxMessage.LocInfo("android.refund_title");
                        InboxMessage.LocInfo subtitle = new InboxMessage.LocInfo("android.refund_subtitle");
                        InboxMessage.LocInfo message = new InboxMessage.LocInfo("android.refund_message")
                            .Add("\n").Add("menu.common_currency_gems").Add($": {gemsToRevert} " + "{icon.currency_hard}");
                        InboxMessage item = new InboxMessage(InboxMessage.Category.Inbox, title, subtitle, message, InboxMessage.Sender.Ixtarex.ToString(), 99);
                        profile.AddMessage(item);

                        JArray gifts = refundObj["gifts"] as JArray;
                        if (gifts != null)
                        {
                            foreach (var gift in gifts)
                            {
                                string giftName = gift["name"]?.ToString();
                                string giftQty = gift["value"]?.ToString();
                                int giftQtyValue = 0;
                                if (giftName != null && giftQty != null && int.TryParse(giftQty, NumberStyles.Integer, CultureInfo.InvariantCulture, out giftQtyValue))
                                {
                                    int diffVal = 0;
                                    if (diff.TryGetValue(giftName, out diffVal))
                                        diff[giftName] = diffVal + (-giftQtyValue);
                                    else
                                        diff.Add(giftName, -giftQtyValue);
                                }
                            }
                        }
                    }
                }
            }
            profile.RefundMessages.Clear();

            var toRemove = diff.Where(kvp => kvp.Value == 0).ToList();
            foreach (var zero in toRemove)
            {
                diff.Remove(zero.Key);
            }
        }

        [Remote(Role.Server)]
        public async Task OnIAPRefundTrackingCompleted(CancellationToken ct)
        {
            var playerProfile = World.GetGlobalComponent<PlayerProfileComponent>();
            playerProfile.RefundTracking.Clear();
            await PostTransaction(ct, true);
        }

        [Remote(Role.Server)]
        public async Task ClearRewardReceived(CancellationToken ct)
        {
            AdItems = new Dictionary<string, int>();
            World.Synchronization.RequestSynchronization();
        }

        [Remote(Role.Server)]
        public async Task RewardReceived(string itemId, string subtitleLocId, CancellationToken ct)
        {
            var crmComponent = await World.CRM.GetUserComponentAsync<GameCrmComponent>(FedId, World.CancellationToken);

            if(crmComponent != null)
            {
                var item = crmComponent.GetOfflineStoreItem(itemId);

                if(item != null)
                {
                    InboxMessage message = null;

                    var itemDeliveryType = crmComponent.FindItemKey(item, "DeliveryType");
                    if(itemDeliveryType == null || itemDeliveryType == "Inbox")
                    {
                        InboxMessage.LocInfo title = new InboxMessage.LocInfo(crmComponent.FindItemKey(item, "StringId"));
                        InboxMessage.LocInfo subtitle = new InboxMessage.LocInfo(subtitleLocId);
                        message = new InboxMessage(InboxMessage.Category.Inbox, title, subtitle, null, InboxMessage.Sender.Shop.ToString(), 99);
                    }

                    int offerIndex;
                    if (crmComponent.IsCascadeItem(item) 
                        && int.TryParse(crmComponent.FindItemKey(item, "cascade_index"), out offerIndex))
                    {
                        SetCurrentCascadeItem(crmComponent.FindItemKey(item, "cascade_id"), offerIndex);
                    }

                    if (crmComponent.IsItemUnique(itemId))
                    {
                        UniqueIaps.Add(itemId);
                    }

                    if (crmComponent.GetLimitation(itemId) != BuyLimitation.None)
                    {
                        UpdateItemsWithLimitations(itemId);
                    }

                    foreach (var bundleItem in item.BundleItems)
                    {
                        var reward = new KeyValuePair<string, int>(bundleItem.Item, bundleItem.Quantity);
                        ProcessReward(message, reward, Tracking.IncomeSource.TRACKING_TODO);
                    }

                    if (message != null && message.Rewards.Count > 0)
                    {
                        AddMessage(message);
                    }

                    HasNewItemsAfterRestartingApp = true;
                    HasNewItemsInInboxAfterRestartingApp = message != null;

                    await PostTransaction(World.CancellationToken, true);
                }
            }
        }
	}
}
