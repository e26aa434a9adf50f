using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	// The store: what the player bought under a limitation, the cascades' offers, the in-app
	// purchases delivered and refunded, the coupons redeemed, and the black market's offers.
	public partial class PlayerProfileComponent
	{
		public BlackMarketData BlackMarket { get; set; } = new BlackMarketData();

		// The offers run until the next server day.
		public bool IsBlackMarketExpired()
		{
			return GetServerTime() >= BlackMarket.ExpirationDate;
		}

		/// <summary>
		/// New offers on every bought slot, rolled from the loot table of the player's level.
		/// </summary>
		public void OpenBlackMarket()
		{
			var definition = World.GetGlobalComponent<BlackMarketComponent>()?.GetCurrentDefinition(this);
			if (definition == null)
			{
				return;
			}
			var gameDb = World.GetGlobalComponent<GameDatabase>();
			var gearDataComp = World.GetGlobalComponent<GearDataComponent>();
			BlackMarket.Slots.Clear();
			for (int i = 0; i < BlackMarket.NumSlots; i++)
			{
				var loot = LootTableData.Generate(this, definition.LootTable, gameDb, gearDataComp, i);
				if (loot == null)
				{
					continue;
				}
				loot.Source = IncomeSource.BLACK_MARKET;
				if (loot is HeroReward && loot.Amount == 0)
				{
					loot.Amount = 1;
				}
				BlackMarket.Slots.Add(new BlackMarketSlot { SellPrice = loot.SellPrice, Item = loot });
			}
			BlackMarket.ExpirationDate = GetServerTime().Date.AddDays(1);
		}

		// A store item bought under a limitation: how often since its period began.
		public class ItemLimitation
		{
			public BuyLimitation Limitation { get; set; }
			public int MaxCount { get; set; }
			public int Days { get; set; }
			public DateTime PeriodStart { get; set; }
			public int Bought { get; set; }
		}

		// By item id or name.
		public Dictionary<string, ItemLimitation> ItemsWithLimitations { get; set; } = new Dictionary<string, ItemLimitation>();

		// By cascade id: the index of the offer that the player may buy now; the cascades start
		// again each UTC day.
		public Dictionary<string, int> CascadeItems { get; set; } = new Dictionary<string, int>();
		public DateTime CascadeItemsDay { get; set; }

		public bool IsSubscriptionBought { get; set; }

		// The last in-app purchase delivered, and whether its rewards still wait to be shown.
		public string LastItemId { get; set; }
		public bool HasNewItemsAfterRestartingApp { get; set; }
		public bool HasNewItemsInInboxAfterRestartingApp { get; set; }

		public void ResetHasNewItemsAfterRestartingApp()
		{
			HasNewItemsAfterRestartingApp = false;
			HasNewItemsInInboxAfterRestartingApp = false;
		}

		// The tracking's id of the purchase under way, once the store's tracking tells it.
		public string LastTrackingTransactionID { get; set; }

		async Task<string> GetLastTrackingTransactionID(CancellationToken ct)
		{
			while (LastTrackingTransactionID == null)
				await Task.Delay(50, ct);
			return LastTrackingTransactionID;
		}

		// A purchase redeemed from a Google code, always delivered through the inbox.
		public bool IsGoogleRedeem { get; set; }

		static DateTime LimitationPeriodEnd(ItemLimitation limitation)
		{
			switch (limitation.Limitation)
			{
				case BuyLimitation.PerDay: return limitation.PeriodStart.AddDays(1);
				case BuyLimitation.PerWeek: return limitation.PeriodStart.AddDays(7);
				case BuyLimitation.Per2Weeks: return limitation.PeriodStart.AddDays(14);
				case BuyLimitation.PerMonth: return limitation.PeriodStart.AddMonths(1);
				case BuyLimitation.PerDays: return limitation.PeriodStart.AddDays(limitation.Days);
				default: return DateTime.MaxValue;
			}
		}

		// Drops the limitations whose period is over.
		void RefreshItemsWithLimitations(DateTime now)
		{
			foreach (var key in ItemsWithLimitations.Where(x => now >= LimitationPeriodEnd(x.Value)).Select(x => x.Key).ToList())
				ItemsWithLimitations.Remove(key);
		}

		void RefreshCascadeItems(DateTime now)
		{
			if (now.Date > CascadeItemsDay.Date)
			{
				CascadeItems.Clear();
				CascadeItemsDay = now.Date;
			}
		}

		bool IsOverBuyLimit(string itemId, BuyLimitation limitation, int maxCount, int days)
		{
			if (limitation == BuyLimitation.None)
				return false;
			RefreshItemsWithLimitations(GetServerTime());
			ItemLimitation bought;
			return ItemsWithLimitations.TryGetValue(itemId, out bought) && bought.Bought >= Math.Max(maxCount, 1);
		}

		void UpdateItemsWithLimitations(string itemId, BuyLimitation limitation, int maxCount, int days)
		{
			var now = GetServerTime();
			RefreshItemsWithLimitations(now);
			ItemLimitation bought;
			if (!ItemsWithLimitations.TryGetValue(itemId, out bought))
				ItemsWithLimitations[itemId] = bought = new ItemLimitation { Limitation = limitation, MaxCount = maxCount, Days = days, PeriodStart = now };
			bought.Bought++;
		}

		// An in-app item: its limitation as the CRM sets it.
		void UpdateItemsWithLimitations(string entryId)
		{
			var crm = World.CRM?.GetUserComponent<GameCrmComponent>(FedId);
			var item = crm?.GetItem(entryId);
			if (item != null)
				UpdateItemsWithLimitations(entryId, crm.GetLimitation(item), crm.GetLimitationCount(item), crm.GetLimitationDays(item));
		}

		bool IsCurrentCascadeItem(string cascadeId, int index)
		{
			RefreshCascadeItems(GetServerTime());
			int current;
			return (CascadeItems.TryGetValue(cascadeId, out current) ? current : 0) == index;
		}

		// Buying an offer of a cascade unlocks the next one.
		void SetCurrentCascadeItem(string cascadeId, int boughtIndex)
		{
			RefreshCascadeItems(GetServerTime());
			CascadeItems[cascadeId] = boughtIndex + 1;
		}

		// The refunded purchases already taken back, the refunds still to take back, and those
		// that the tracking has still to tell.
		public List<string> RefundTransactions { get; set; } = new List<string>();
		public List<string> RefundMessages { get; set; } = new List<string>();
		public List<MessageContentForIAPRefundArgs> RefundTracking { get; set; } = new List<MessageContentForIAPRefundArgs>();

		// The coupon pools the player redeemed (each pool once).
		public List<string> RedeemedTwitchCouponPools { get; set; } = new List<string>();

		// A developer's switch for the Twitch goods' processing.
		public bool DebugTwitchGoodProcessAny { get; set; }

		// Redeems a coupon code and hands the answer to the callback.
		public void UseRedeemCoupon(string coupon, Action<IrisRedeemRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(UseRedeemCouponTask(World.CancellationToken, coupon, callback));
		}

		async Task UseRedeemCouponTask(CancellationToken ct, string coupon, Action<IrisRedeemRequestResponse> callback)
		{
			var response = await RedeemCoupon(ct, coupon);
			IrisRedeemTracking?.Invoke(coupon, response);
			callback?.Invoke(response);
		}

		// A purchase that went through: the bought item's bundle is delivered as its items.
		void IapStore_PurchaseCompleted(object sender, IapStoreComponent.PurchaseCompletedArgs e)
		{
			CurrentItemId = e.Item;
			IsGoogleRedeem = false;
			var item = World.CRM?.GetUserComponent<GameCrmComponent>(FedId)?.GetItem(e.Item);
			if (item != null)
				MoreAsync.FireAndForgetTask(_AddItems(item.BundleItems.GroupBy(x => x.Item).ToDictionary(x => x.Key, x => x.Sum(y => y.Quantity)), "menu.inbox_message_shop_purchase"));
		}

		// A code redeemed in the device's store: its items come through the inbox.
		void IapStore_GoogleRedeemCodeClaimed(object sender, EventArgs e)
		{
			IsGoogleRedeem = true;
		}
	}
}
