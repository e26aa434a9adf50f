using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A character's sounds in a fight: its animation events' sounds, and a loop while it moves.
	/// </summary>
	[Component("Game Specific/Gameplay Character SFX")]
	internal class GameplayCharacterSFXComponent : CharacterSFXComponent
	{
		SoundEmitter movement;

		protected override FXContext Context => FXContext.Gameplay;

		/// <summary>
		/// The sound looped while the character moves (none when empty).
		/// </summary>
		public string MovementSoundLabel { get; set; }

		public void StartMovement()
		{
			if (movement != null || string.IsNullOrEmpty(MovementSoundLabel))
				return;
			movement = World.Audio?.CreateEmitter(MovementSoundLabel, GameObject.WorldPosition, loop: true);
			movement?.Play();
		}

		public void EndMovement()
		{
			movement?.Stop();
			movement = null;
		}

		public override void OnStop()
		{
			EndMovement();
			base.OnStop();
		}
	}
}
