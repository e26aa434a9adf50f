namespace Game
{
	/// <summary>
	/// The kinds of generic achievements that the social component counts (see
	/// PlayerProfileComponent.InvokeGenericAchievement).
	/// </summary>
	public static class Constants
	{
		public const string AchivementAcceptFriend = "ACCEPT_FRIEND";
		public const string AchivementDeclineFriend = "DECLINE_FRIEND";
		public const string AchivementRemoveFriend = "REMOVE_FRIEND";
		public const string AchivementPinFriend = "PIN_FRIEND";
	}
}
