using Game;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;

namespace UserInterface.Bridges.Shop
{
	/// <summary>
	/// The shop's offers and purchases. An offer priced in a game currency is bought through the
	/// profile's BuyItemRequest; a real-money one goes to the player's app store (the
	/// GameIapStoreComponent of the player's CRM object), whose answer is handed back as is.
	/// </summary>
	public class ShopBridge : Bridge
	{
		public const string TAB_INDEX_SPECIAL = "menu.shop_tab_special";
		public const string TAB_INDEX_GUILD = "menu.shop_tab_guild";
		public const string TAB_INDEX_PVP = "menu.shop_tab_pvp";

		/// <summary>
		/// The shop's tabs by label id, in display order.
		/// </summary>
		public List<string> Categories { get; private set; } = new List<string>();

		/// <summary>
		/// The offers, as last refreshed.
		/// </summary>
		public List<ShopItemVO> Items { get; private set; } = new List<ShopItemVO>();

		/// <summary>
		/// Cascading offers by cascade id: pages of offers.
		/// </summary>
		public Dictionary<string, List<List<ShopItemVO>>> ShopCascadeItems { get; private set; } = new Dictionary<string, List<List<ShopItemVO>>>();

		public ShopBridge(RootManager root) : base(root)
		{
		}

		private GameCrmComponent Crm => (GameCrmComponent)Stage.World.CRM?.GetUserComponent<CRMComponent>(Profile.FedId);

		/// <summary>
		/// Reads the offers again from the CRM's app-store catalog and its offline store (priced in
		/// the game's currencies), the visible items; the tabs are the items' tabs, in order.
		/// </summary>
		public void Refresh()
		{
			GameCrmComponent crm = Crm;
			_starterPacks.Clear();
			_itemTabs.Clear();
			Items = new List<ShopItemVO>();
			Categories = new List<string>();
			ShopCascadeItems.Clear();
			foreach (var item in crm?.CrmConfig?.IapStore?.Items ?? Enumerable.Empty<IapStoreItem>())
			{
				if (item.Hidden)
					continue;
				ShopItemVO vo = new ShopItemVO { ID = item.EntryId, ItemTitle = item.Name, Currency = ShopItemVO.REAL_MONEY, DeliveryType = crm.FindItemKey(item, "DeliveryType") };
				AddItem(crm, item, vo);
				if (crm.IsStarterPack(item) && !crm.IsStarterPackBought(item.EntryId))
					_starterPacks.Add(vo);
			}
			foreach (var item in crm?.CrmConfig?.OfflineStore?.Items ?? Enumerable.Empty<OfflineStoreItem>())
			{
				ItemPrice price = item.BillingMethods.FirstOrDefault()?.ItemPrices.FirstOrDefault();
				if (!item.Hidden && price != null)
					AddItem(crm, item, new ShopItemVO { ID = item.EntryId, ItemTitle = item.Name, Currency = price.Currency, Cost = (float)price.Price });
			}
		}

		private void AddItem(GameCrmComponent crm, StoreItem item, ShopItemVO vo)
		{
			Items.Add(vo);
			// A cascade's offers, in their cascade order, make the cascade's one group.
			if (crm.IsCascadeItem(item))
			{
				string cascadeId = crm.FindItemKey(item, "cascade_id");
				if (!ShopCascadeItems.TryGetValue(cascadeId, out List<List<ShopItemVO>> groups))
					ShopCascadeItems[cascadeId] = groups = new List<List<ShopItemVO>> { new List<ShopItemVO>() };
				_cascadeIndex[vo.ID] = crm.GetCascadeIndex(item);
				groups[0].Add(vo);
				groups[0].Sort((a, b) => _cascadeIndex[a.ID].CompareTo(_cascadeIndex[b.ID]));
			}
			string tab = crm.FindItemTab(item);
			_itemTabs[vo] = tab;
			if (!string.IsNullOrEmpty(tab) && !Categories.Contains(tab))
				Categories.Add(tab);
		}

		// Each offer's tab (its label id).
		private readonly Dictionary<ShopItemVO, string> _itemTabs = new Dictionary<ShopItemVO, string>();

		/// <summary>
		/// The offers of a tab, by the tab's index.
		/// </summary>
		public List<ShopItemVO> GetCategoryItems(int index)
		{
			string tab = GetCategoryLabel(index);
			return Items.Where(x => _itemTabs[x] == tab).ToList();
		}

		private readonly List<ShopItemVO> _starterPacks = new List<ShopItemVO>();

		private readonly Dictionary<string, int> _cascadeIndex = new Dictionary<string, int>();

		// The delivery of an offer that a watched ad pays for (invented: the CRM's "DeliveryType" key).
		public const string DELIVERY_ADS = "Ads";

		/// <summary>
		/// Set when a starter pack was bought; the hub's shop tab shows it once and clears it.
		/// </summary>
		public bool StarterPackPurchased { get; set; }

		/// <summary>
		/// Whether an offer is on promotion now.
		/// </summary>
		public bool HasAnyPromoProduct => Items.Any(x => x.PromotionEndDate.HasValue && x.PromotionEndDate.Value > (Profile?.GetServerTime() ?? DateTime.UtcNow));

		/// <summary>
		/// Whether the black market's offers are due for a refresh.
		/// </summary>
		public bool IsBlackMarketExpired()
		{
			return Profile?.IsBlackMarketExpired() ?? false;
		}

		/// <summary>
		/// How many offers a watched ad pays for.
		/// </summary>
		public int GetAdsShopItemCount()
		{
			return Items.Count(x => x.DeliveryType == DELIVERY_ADS);
		}

		/// <summary>
		/// An amount of an item (a currency, an energy, a champion...) as a reward; null for no item.
		/// </summary>
		public RewardVO GetRewardByItemId(string itemId, int amount)
		{
			return string.IsNullOrEmpty(itemId) ? null : new RewardVO(new LevelRewardData { Id = itemId, Amount = amount }, Root.GetBridge<InventoryBridge>());
		}

		public int GetCategoryIndex(string label)
		{
			return Categories.IndexOf(label);
		}

		public string GetCategoryLabel(int index)
		{
			return Categories.ElementAtOrDefault(index);
		}

		/// <summary>
		/// The app store's localized price of a real-money offer, or null when the store has none.
		/// </summary>
		public string GetDisplayPrice(string id)
		{
			return Items.FirstOrDefault(x => x.ID == id)?.DisplayPrice;
		}

		public ShopItemVO GetEngagementItemById(string id)
		{
			return Items.FirstOrDefault(x => x.ID == id);
		}

		public ShopItemVO GetPromoBundle()
		{
			return Items.FirstOrDefault(x => x.Type == ShopItemViewTypes.Bundle && x.PromotionEndDate.HasValue);
		}

		public List<ShopItemVO> GetStarterPackItems()
		{
			return _starterPacks;
		}

		public ShopItemVO GetStarterPackItem(int index)
		{
			return GetStarterPackItems().ElementAtOrDefault(index);
		}

		/// <summary>
		/// The rewards that buying the offer gave, as reward VOs.
		/// </summary>
		public List<RewardVO> GetRewardsByShopId(string shopId, bool isIAP)
		{
			return _lastRewards.TryGetValue(shopId, out List<LevelRewardData> rewards)
				? rewards.Select(x => new RewardVO(x, Root.GetBridge<InventoryBridge>())).ToList()
				: new List<RewardVO>();
		}

		private readonly Dictionary<string, List<LevelRewardData>> _lastRewards = new Dictionary<string, List<LevelRewardData>>();

		/// <summary>
		/// A live-ops purchase ("iap:...:id"): real money unless the offer is priced otherwise.
		/// </summary>
		public void PurchaseItem(string itemId)
		{
			ShopItemVO item = Items.FirstOrDefault(x => x.ID == itemId) ?? new ShopItemVO { ID = itemId, Currency = ShopItemVO.REAL_MONEY };
			PurchaseItem(item, null);
		}

		public void PurchaseItem(ShopItemVO item, Action<BuyItemUserInterfaceRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(PurchaseItemTask(item, item.ID, callback));
		}

		/// <summary>
		/// An outfit offer bought for one element: the element's offer id is the offer's id with
		/// the element appended.
		/// </summary>
		public void PurchaseItem(ShopItemVO item, string element, Action<BuyItemUserInterfaceRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(PurchaseItemTask(item, item.ID + "_" + element.ToLower(), callback));
		}

		public async Task<BuyItemUserInterfaceRequestResponse> PurchaseItemTask(ShopItemVO item, string shopId, Action<BuyItemUserInterfaceRequestResponse> callback)
		{
			BuyItemUserInterfaceRequestResponse response = new BuyItemUserInterfaceRequestResponse { ShopId = shopId, IsIAP = item.IsIAP };
			if (item.IsIAP)
			{
				GameIapStoreComponent store = Stage.World.CRM?.GetUserComponent<IapStoreComponent>(Profile.FedId) as GameIapStoreComponent;
				response.Result = store == null ? ShopItem.BuyResult.Unknown : await store.BuyIap(shopId, Stage.World.CancellationToken);
			}
			else
			{
				ShopBuyResponse buy = await Profile.BuyItemRequest(shopId, Stage.World.CancellationToken);
				response.Result = buy.Result;
				response.Rewards = buy.Rewards ?? new List<LevelRewardData>();
			}
			if (response.Result != ShopItem.BuyResult.Success)
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			else
			{
				_lastRewards[shopId] = response.Rewards;
				StarterPackPurchased |= _starterPacks.Contains(item);
			}
			callback?.Invoke(response);
			return response;
		}

		public void ShowNotEnoughCurrencyPopUp(string currency, int amount)
		{
			NotEnoughCurrencyPopUp popUp = new NotEnoughCurrencyPopUp(currency, Root.MenuStack, amount, Root);
			Root.LayerPopUps.AddChild(popUp);
			popUp.Show();
		}
	}
}
