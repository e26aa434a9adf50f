using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The player's controls of the main character (touch or pad): they can be unbound while the
	/// party is being spawned, and they pick the target the party focuses its fire on.
	/// </summary>
	[Component("Game Specific/Main Character Controls")]
	public class MainCharacterControlsComponent : Component
	{
		public class FocusFireEventArgs : EventArgs
		{
			/// <summary>
			/// The object the party focuses on (null when the focus is cleared).
			/// </summary>
			public GameObject Focus { get; set; }
		}

		/// <summary>
		/// Whether the player steers with the touch screen (rather than a pad).
		/// </summary>
		public bool UseTouchControl { get; set; } = true;

		public bool ControlsBound { get; private set; } = true;

		public GameObject FocusTarget { get; private set; }

		public event EventHandler<FocusFireEventArgs> FocusFireEvent;

		public bool IsUsingTouchControl() => ControlsBound && UseTouchControl;

		/// <summary>
		/// The inputs of the character these controls drive (none without one).
		/// </summary>
		public CharacterInput characterInput => GetComponent<CharacterComponent>()?.Input;

		/// <summary>
		/// The game mode whose extra pad buttons are bound (the MOBA's targeting of minions and
		/// towers); none until the HUD asks.
		/// </summary>
		public GameMode? ExtraGamepadBindingsMode { get; private set; }

		public bool HasMOBATargetBindings => ExtraGamepadBindingsMode == GameMode.MOBA;

		public void AddExtraGamepadBindings(GameMode gameMode)
		{
			ExtraGamepadBindingsMode = gameMode;
		}

		public void BindControls()
		{
			ControlsBound = true;
		}

		public void UnbindControls()
		{
			ControlsBound = false;
		}

		/// <summary>
		/// Sets the party's focus (choosing the focused target again clears it).
		/// </summary>
		public void SetFocusFire(GameObject target)
		{
			FocusTarget = target == FocusTarget ? null : target;
			FocusFireEvent?.Invoke(this, new FocusFireEventArgs { Focus = FocusTarget });
		}
	}
}
