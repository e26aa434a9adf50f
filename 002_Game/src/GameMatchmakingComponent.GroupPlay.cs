using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Game
{
	public partial class GameMatchmakingComponent
	{
		/// <summary>
		/// Answers a group play invitation for the client's team room through the client's
		/// messages.
		/// </summary>
		public Task SendGroupPlayInvitationAnswer(Credential from, Credential recipient, int answerType)
		{
			var client = World.GameClient();
			return client.SendInviteMessage(recipient, from, (GameClientComponent.GroupInviteFriendStatus)answerType, client.GameplayServerLink?.TeamRoom?.Id);
		}
	}
}
