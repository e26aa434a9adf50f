using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	// The group play invitations that friends send the player, kept a while.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The group play invitations received and kept, each with the time it came in.
		/// </summary>
		public List<InvitationParameters> Invitations { get; } = new List<InvitationParameters>();

		/// <summary>
		/// The kept invitation from the same friend, for the same room and in the same state.
		/// </summary>
		public InvitationParameters GetInvitation(InvitationParameters parameters)
		{
			return Invitations.FirstOrDefault(x => x.FriendCred == parameters.FriendCred && x.RoomId == parameters.RoomId && x.MessageStatus == parameters.MessageStatus);
		}

		public void RemoveInvitation(InvitationParameters invitation)
		{
			Invitations.Remove(invitation);
		}

		/// <summary>
		/// Keeps a received invitation. False, and nothing kept, while another invitation from the
		/// same friend is kept; kept invitations older than the client's block delay
		/// (GroupPlayNextInviteBlockDelaySec) are dropped first.
		/// </summary>
		public bool StoreInvitation(JObject messageData)
		{
			double now = GetCurrentTime();
			float blockDelay = (World.Client as GameClientComponent)?.GroupPlayNextInviteBlockDelaySec ?? 0;
			Invitations.RemoveAll(x => now - x.ExpirationTime >= blockDelay);

			var invitation = new InvitationParameters
			{
				FriendCred = (Credential)messageData.SafeGetString("fedId"),
				MessageStatus = GameClientComponent.GroupInviteFriendStatus.Received,
				RoomId = messageData.SafeGetString("roomId", ""),
				ExpirationTime = now
			};
			if (Invitations.Any(x => x.FriendCred == invitation.FriendCred))
			{
				return false;
			}
			Invitations.Add(invitation);
			return true;
		}
	}
}
