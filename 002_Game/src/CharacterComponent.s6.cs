using Ixtarex.Engine;

namespace Game
{
	public partial class CharacterComponent
	{
		// The level's MOBA synchronization that the character's state goes through.
		internal MOBASynchronizationComponent MultiplayerSynchronization => World.LevelComponents.GetComponent<MOBASynchronizationComponent>();

		// Whether the server's position may replace the character's own, or the character may
		// slide there (its current state decides).
		public bool CanOverridePosition => StateMachine.CanOverridePosition;

		public bool CanSlideToDestination => StateMachine.CanSlideToDestination;

		/// <summary>
		/// Turns the character to this angle around the up axis (from the world's front).
		/// </summary>
		public void RotateCharacterHorizontally(Angle angle)
		{
			RotateCharacter(Quaternion.FromAngleAxis(angle, Vector3.Up));
			HorizontalRotation = angle;
		}
	}
}
