using Game;
using System;
using System.Collections.Generic;

namespace UserInterface.Bridges.Shop.VO
{
	/// <summary>
	/// A shop offer as the shop screens show it: its id, kind, price (a currency, or "RealMoney"
	/// with the store's display price), contents and limits.
	/// </summary>
	public class ShopItemVO : VariableObject
	{
		public const string REAL_MONEY = "RealMoney";

		public string ID { get; set; }

		public ShopItemViewTypes Type { get; set; }

		public string ItemTitle { get; set; }

		public string Icon { get; set; }

		public string DownloadedIcon { get; set; }

		public string Currency { get; set; }

		public float Cost { get; set; }

		public float? ReplacedPrice { get; set; }

		public string DisplayPrice { get; set; }

		public string DisplayReplacedPrice { get; set; }

		public string DeliveryType { get; set; }

		public string DisplayOutfitId { get; set; }

		public Element SelectedOutfitElement { get; set; }

		public List<string> AggregatedIDs { get; set; }

		public List<ShopBundleItemVO> BundleItems { get; set; } = new List<ShopBundleItemVO>();

		public BuyLimitation LimitationTime { get; set; }

		public int LimitationCount { get; set; }

		public int LimitationDays { get; set; }

		public DateTime? PromotionEndDate { get; set; }

		/// <summary>A cascading offer whose earlier step is not bought yet (the shop's CascadeItemLocked).</summary>
		public bool IsLocked { get; set; }

		/// <summary>While the offer's icon is still downloading (DownloadedIcon not there yet).</summary>
		public bool IsDownloading { get; set; }

		/// <summary>The element (an Element name) the offer's outfit is shown in.</summary>
		public string DisplayElement { get; set; }

		public bool IsIAP => Currency == REAL_MONEY;
	}
}
