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
		/// A player's social object holds what the game reads from it: the social network's login
		/// (the game's kind of the engine's), the friends' requests, the social profile, the holos
		/// sessions and the chat rooms.
		/// </summary>
		public GameSocialManager()
		{
			UserComponentTypes.AddRange(new[]
			{
				typeof(SocialComponent), typeof(GameSocialComponent), typeof(SocialProfileComponent), typeof(GameHolosSessionsComponent),
				typeof(GameGlobalChatComponent), typeof(GameRecruitmentChatComponent), typeof(GameClanChatComponent), typeof(GameGuildwarChatComponent),
				typeof(GameCoopChatComponent), typeof(GameCoopLFGChatComponent), typeof(GameMobaLFGChatComponent),
			});
		}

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
