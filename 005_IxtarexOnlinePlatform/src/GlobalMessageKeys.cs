namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The keys of a message's custom data that name what it comes from: the event, its details
	/// (e.g. the leaderboard) and the income source of its rewards.
	/// </summary>
	public static class GlobalMessageKeys
	{
		public const string MsgCTIdKey = "ct_id";
		public const string MsgCTDetailsKey = "ct_details";
		public const string MsgCTSourceKey = "ct_source";
	}
}
