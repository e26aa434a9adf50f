using Game;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social.VO;

namespace UserInterface.Bridges.Chat.VO
{
	/// <summary>
	/// A user of a chat room or private chat: who it is, taken from a clan member, a lobby
	/// player, a friend or a player's profile, and the guild it is in.
	/// </summary>
	public class ChatUserVO : VariableObject
	{
		public string FedId { get; set; }

		public string PlayerName { get; set; }

		public string GuildAlias { get; set; }

		public ChatUserVO()
		{
		}

		public ChatUserVO(ClanMember member)
		{
			FedId = (string)member.FedId;
			PlayerName = member.Name;
		}

		public ChatUserVO(PlayerVO player)
		{
			FedId = player.FedId;
			PlayerName = player.PlayerName;
		}

		public ChatUserVO(FriendVO friend)
		{
			FedId = friend.FedID;
			PlayerName = friend.Name;
		}

		public ChatUserVO(MatcherComponent.MatcherPlayerProfileItem profile)
		{
			FedId = profile?.FedId;
			PlayerName = profile?.PlayerName;
		}
	}
}
