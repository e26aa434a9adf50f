using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// How the player steers the champion: the on-screen stick (the default), touch alone, or a
	/// gamepad. The mode is the game's, one for the whole app; each change is told to the screens
	/// that listen on the world's ControlModeManager.
	/// </summary>
	public class ControlModeManager : Component
	{
		public enum ControlMode
		{
			Manual,
			TOUCH_DRAG,
			MODE_STATIC_TOUCH,
			NavCursor
		}

		static ControlMode currentControlMode = ControlMode.Manual;

		static event EventHandler<ControlChangeEventArgs> ControlChanged;

		public ControlMode CurrentControlMode => currentControlMode;

		public event EventHandler<ControlChangeEventArgs> ControlChangeEvent
		{
			add => ControlChanged += value;
			remove => ControlChanged -= value;
		}

		public static bool IsGamePadMode() => currentControlMode == ControlMode.NavCursor;

		/// <summary>The on-screen stick.</summary>
		public static void ControlMode_Default() => SetControlMode(ControlMode.Manual);

		/// <summary>Touch alone: the champion goes where the player drags.</summary>
		public static void ControlMode_Touch() => SetControlMode(ControlMode.TOUCH_DRAG);

		/// <summary>The gamepad: a cursor moves over the screens.</summary>
		public static void ControlMode_Gamepad() => SetControlMode(ControlMode.NavCursor);

		static void SetControlMode(ControlMode mode)
		{
			if (currentControlMode == mode)
				return;
			currentControlMode = mode;
			ControlChanged?.Invoke(null, new ControlChangeEventArgs(mode));
		}
	}

	public class ControlChangeEventArgs : EventArgs
	{
		public ControlModeManager.ControlMode ControlMode { get; }

		public ControlChangeEventArgs(ControlModeManager.ControlMode controlMode)
		{
			ControlMode = controlMode;
		}
	}
}
