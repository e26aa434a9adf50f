using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The MOBA's pings: a player marks a place of the minimap (or himself) with a kind of call
	/// (attack, defend, rally, ...); the HUD shows each ping on its minimap.
	/// </summary>
	[Component("Game Specific/MOBA/Ping")]
	public class PingComponent : Component
	{
		public class MOBAPingEventArgs : EventArgs
		{
			public MOBAPingType PingType { get; set; }

			// In the minimap's coordinates for a minimap ping; the character's place on the ground
			// (X, Z) for a ping on one's own character.
			public Vector2 PingPosition { get; set; }

			// The character pinged, for a ping on one's own character.
			public CharacterComponent Character { get; set; }
		}

		public event EventHandler<MOBAPingEventArgs> MOBAPingEvent;

		public void RequestMinimapPing(MOBAPingType pingType, Vector2 minimapPosition)
		{
			MOBAPingEvent?.Invoke(this, new MOBAPingEventArgs { PingType = pingType, PingPosition = minimapPosition });
		}

		/// <summary>
		/// A ping on the local player's character; none without a living one.
		/// </summary>
		public void RequestQuickPing(MOBAPingType pingType)
		{
			CharacterComponent character = World.GetGlobalComponent<MultiplayerComponent>()?.MyPlayer?.Character;
			if (character == null || character.IsDead)
				return;
			Vector3 position = character.GameObject.WorldPosition;
			MOBAPingEvent?.Invoke(this, new MOBAPingEventArgs { PingType = pingType, PingPosition = new Vector2(position.X, position.Z), Character = character });
		}
	}
}
