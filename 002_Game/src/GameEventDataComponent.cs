using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's events' data: the inbox texts of the coupons that belong to an event.
	/// </summary>
	public class GameEventDataComponent : Component
	{
		public const string EVENT_COUPON = "menu.inbox_event_coupon";
		public const string EVENT_COUPON_SALLY_FASHION_FIX = "menu.inbox_event_coupon_sally_fashion";
		public const string EVENT_COUPON_SALLY_CHAMPIONS = "menu.inbox_event_coupon_sally_champions";

		/// <summary>
		/// The inbox text of the Sally event that a coupon code names (its outfits or its champions),
		/// or null when the code names no event.
		/// </summary>
		public static string GetSallyEventCodeName(string couponCode)
		{
			string code = couponCode?.ToLowerInvariant() ?? string.Empty;
			if (!code.Contains("sally"))
				return null;
			if (code.Contains("fashion"))
				return EVENT_COUPON_SALLY_FASHION_FIX;
			if (code.Contains("champion"))
				return EVENT_COUPON_SALLY_CHAMPIONS;
			return null;
		}
	}
}
