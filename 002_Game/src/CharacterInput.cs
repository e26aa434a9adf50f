using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The inputs that drive a character (the player's stick and buttons, or its AI writing them):
	/// the move input is the character's MoveInput, turn along X and forward along Y.
	/// </summary>
	public class CharacterInput
	{
		/// <summary>
		/// Writes the move input.
		/// </summary>
		public class InputWriter
		{
			readonly CharacterComponent character;

			internal InputWriter(CharacterComponent character)
			{
				this.character = character;
			}

			public float Forward
			{
				get { return character.MoveInput.Y; }
				set { character.MoveInput = new Vector2(character.MoveInput.X, value); }
			}

			public float Turn
			{
				get { return character.MoveInput.X; }
				set { character.MoveInput = new Vector2(value, character.MoveInput.Y); }
			}
		}

		public class InputButton
		{
			public bool IsPressed { get; set; }
		}

		readonly CharacterComponent character;

		public CharacterInput(CharacterComponent character)
		{
			this.character = character;
			Writer = new InputWriter(character);
		}

		public InputWriter Writer { get; private set; }

		public bool Moving => !character.MoveInput.IsZero;

		/// <summary>
		/// Held to make the auto attack pick minions and creeps first.
		/// </summary>
		public InputButton MOBAAutoAttackMinionTarget { get; } = new InputButton();

		/// <summary>
		/// Held to make the auto attack pick towers first.
		/// </summary>
		public InputButton MOBAAutoAttackTowerTarget { get; } = new InputButton();

		/// <summary>
		/// Held while the player aims a skill.
		/// </summary>
		public InputButton SkillButton { get; } = new InputButton();

		public bool isSkillPress() => SkillButton.IsPressed;

		/// <summary>
		/// Sets the move input (each part when asked to) and the target buttons.
		/// </summary>
		public void ApplyInputs(bool applyForward, float forward, bool applyTurn, float turn, bool minionTarget, bool towerTarget)
		{
			if (applyForward)
				Writer.Forward = forward;
			if (applyTurn)
				Writer.Turn = turn;
			MOBAAutoAttackMinionTarget.IsPressed = minionTarget;
			MOBAAutoAttackTowerTarget.IsPressed = towerTarget;
		}

		/// <summary>
		/// Stops the move input, and releases the buttons too when asked to.
		/// </summary>
		public void ResetInputs(bool releaseButtons = false)
		{
			character.MoveInput = Vector2.Zero;
			if (releaseButtons)
			{
				MOBAAutoAttackMinionTarget.IsPressed = false;
				MOBAAutoAttackTowerTarget.IsPressed = false;
			}
		}

		public void ResetMovementInputs(bool releaseButtons) => ResetInputs(releaseButtons);
	}
}
