using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// A group play invitation as the invited player keeps it: who sent it, for which room, its
	/// state, and the time (server seconds) it came in.
	/// </summary>
	public class InvitationParameters
	{
		public Credential FriendCred { get; set; }
		public GameClientComponent.GroupInviteFriendStatus MessageStatus { get; set; }
		public string RoomId { get; set; }
		public double ExpirationTime { get; set; }
	}
}
