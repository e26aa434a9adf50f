namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The commands whose last run a player's stored profile records (when, and how far it went).
	/// </summary>
	public static class CommandLog
	{
		public enum Category
		{
			CouponRedeem,
		}
	}
}
