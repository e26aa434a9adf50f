using Game;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Multiplayer.VO
{
	/// <summary>
	/// A multiplayer room: its id, owner, size, players and lobby state.
	/// </summary>
	public class MobaRoomVO : VariableObject
	{
		public string RoomId { get; set; }

		public string OwnerId { get; set; }

		public string OwnerName { get; set; }

		public int Capacity { get; set; }

		public List<PlayerVO> Players { get; set; } = new List<PlayerVO>();

		public GameMatchmakingComponent.MultiplayerLobbyState CurrentLobbyState { get; set; }
	}
}
