namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// What a clan wall post notifies.
	/// </summary>
	public enum ClanNotifictionType
	{
		Default,
		Engine,
		InfoChange,
		ClanLevelUp,
		MemberJoined,
		MemberLeft,
		MemberKicked,
		MemberPromoted,
		MemberDemoted,
		MemberGiftSend,
		SendToAllPlayers
	}
}
