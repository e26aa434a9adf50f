using Game.ForcedMovements;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The movement a skill forces on the character (one at a time): it runs each frame until it
	/// is over, and the character counts as being moved meanwhile.
	/// </summary>
	[Component("Game Specific/Character Forced Movement")]
	public class CharacterForcedMovementComponent : Component
	{
		internal Movement CurrentMovement { get; private set; }

		/// <summary>
		/// Starts a movement, once the current one lets itself be interrupted; false otherwise.
		/// </summary>
		internal bool StartMovement(Movement movement)
		{
			if (CurrentMovement != null)
			{
				if (!CurrentMovement.TryToInterrupt())
					return false;
				EndMovement();
			}
			CurrentMovement = movement;
			movement.Character.IsBeingMoved = true;
			return true;
		}

		void EndMovement()
		{
			CurrentMovement.Finish();
			CurrentMovement.Cleanup();
			CurrentMovement.Character.IsBeingMoved = false;
			CurrentMovement = null;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (CurrentMovement != null && CurrentMovement.Update(World.DeltaTime))
				EndMovement();
		}
	}
}
