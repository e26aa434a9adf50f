using System;

namespace Game
{
	public partial class CharacterComponent
	{
		public bool IsMobaBuilding => (CharacterType & CharacterType.MobaBuilding) != 0;

		/// <summary>
		/// Raised when a neutral boss (the MOBA's jungle boss) dies.
		/// </summary>
		public static event EventHandler<TrackProgressionDeathEventArgs> TrackJungleBossDeathEvent;

		void TrackJungleBossDeath(HealthComponent health, DamageReceivedEventArgs damage)
		{
			if ((CharacterType & CharacterType.NeutralBoss) != 0)
				TrackJungleBossDeathEvent?.Invoke(this, new TrackProgressionDeathEventArgs(damage, health, World.TotalTime));
		}

		/// <summary>
		/// The MOBA damage cheat of a developer, switched on and off.
		/// </summary>
		public bool MobaCheatDamageMultiplier { get; set; }

		/// <summary>
		/// Whether the player steers the character with the touch controls in a multiplayer match.
		/// </summary>
		public bool MultiplayerTouchControl { get; private set; }

		public void EnableMultiplayerTouchControl(bool enable)
		{
			MultiplayerTouchControl = enable;
		}
	}
}
