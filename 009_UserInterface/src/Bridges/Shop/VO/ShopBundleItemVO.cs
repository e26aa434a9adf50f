using System;

namespace UserInterface.Bridges.Shop.VO
{
	/// <summary>
	/// One entry of a shop bundle: its kind and the bonus amount it adds, if any.
	/// </summary>
	public class ShopBundleItemVO : VariableObject
	{
		public ShopItemViewTypes Type { get; set; }

		public int? BonusAmount { get; set; }
	}
}
