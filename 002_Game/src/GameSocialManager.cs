using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// The game's social manager: sends a player's messages to the game's chat rooms.
	/// </summary>
	public class GameSocialManager : SocialManager
	{
		/// <summary>
		/// Sends the message to the chat room of kind T of the local player.
		/// </summary>
		public void SendMessage<T>(string message, CustomProperties customParams) where T : GameChatComponent
		{
			GetUserComponent<T>()?.OnSendMessage(message, customParams);
		}

		/// <summary>
		/// Sends the message to every chat room of the player that allows broadcasts.
		/// </summary>
		public Task BroadcastMessage(Credential fedId, string message)
		{
			GameObject user = GetUserComponent<Component>(fedId)?.GameObject;
			if (user != null)
			{
				foreach (GameChatComponent room in user.GetComponents<GameChatComponent>().Concat(user.AllChildren.SelectMany(x => x.GetComponents<GameChatComponent>())))
				{
					if (room.IsBroadcastAllowed)
						room.OnSendMessage(message);
				}
			}
			return Task.CompletedTask;
		}
	}
}
