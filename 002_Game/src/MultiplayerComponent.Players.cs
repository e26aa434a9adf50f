using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	public partial class MultiplayerComponent
	{
		/// <summary>
		/// The human player the match's bots play for: the owner of the game server's room.
		/// </summary>
		public PlayerComponent GetBotOwner()
		{
			var owner = World.Server?.Room?.Owner;
			if (owner == null)
				return null;
			return Players?.FirstOrDefault(x => !x.IsBot && x.FedId == owner.FedId);
		}

		/// <summary>
		/// Input came from the peer: its player counts as active again.
		/// </summary>
		public void ResetPlayerAFKActivity(RemoteSource peer)
		{
			GetNetworkPlayerForPeer(peer)?.InitPlayerActivityFlag();
		}
	}
}
