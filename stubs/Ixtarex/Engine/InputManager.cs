// Stand-in for the engine runtime's input manager: the keyboard events the host reports, and
// the input devices that are connected.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.Input;

namespace Ixtarex.Engine
{
	public static class InputManager
	{
		public static Mouse Mouse { get; set; } = new Mouse();

		// The keyboard's layout as the host reports it.
		public static bool KeyboardIsAZERTY { get; set; }

		public static bool IsKeyboardAZERTY() => KeyboardIsAZERTY;

		public static float GetControllerCursorAxisX() => 0f;

		public static float GetControllerCursorAxisY() => 0f;

		/// <summary>A touch or mouse press injected as if from the device; no device reads them here.</summary>
		public static void TouchPressEvent(bool pressed, int id, int x, int y)
		{
		}

		public static void MousePressEvent(bool pressed, int id, int x, int y)
		{
		}

		public delegate void KeyboardEventHandler(object sender, KeyboardEventArgs e);

		static readonly List<IInputDevice> connectedDevices = new List<IInputDevice>();

		public static GamepadSettings GamepadSettings { get; set; } = new GamepadSettings();

		public static IReadOnlyList<IInputDevice> ConnectedDevices => connectedDevices;

		public static event Action<IInputDevice> OnDeviceConnect;

		public static event Action<IInputDevice> OnDeviceDisconnect;

		/// <summary>
		/// What the host reports: a device was plugged in, or was unplugged.
		/// </summary>
		public static void ConnectDevice(IInputDevice device)
		{
			connectedDevices.Add(device);
			OnDeviceConnect?.Invoke(device);
		}

		public static void DisconnectDevice(IInputDevice device)
		{
			if (connectedDevices.Remove(device))
				OnDeviceDisconnect?.Invoke(device);
		}

		/// <summary>
		/// The host reports connections as they happen; there is nothing to poll.
		/// </summary>
		public static void CheckConnectedDevices()
		{
		}

		public static void UpdateGamepadState()
		{
		}

		/// <summary>Any input from a device, as the host reports it.</summary>
		public static event Action<IInputDevice> OnInputReceived;

		/// <summary>A gamepad's button or stick, with how far it is pressed (0 to 1).</summary>
		public static event Action<Gamepad.InputSource, float> OnGamepadInputReceived;

		/// <summary>A hardware keyboard was plugged in (true) or unplugged (false).</summary>
		public static event Action<bool> OnHardKeyboardConnection;

		public static void HardKeyboardConnection(bool isConnected) => OnHardKeyboardConnection?.Invoke(isConnected);

		/// <summary>A gamepad was plugged in (true) or unplugged (false).</summary>
		public static event Action<bool> OnGamepadConnection;

		static readonly HashSet<int> connectedGamepads = new HashSet<int>();

		public static bool IsGamepadConnected(int index) => connectedGamepads.Contains(index);

		static bool cursorVisible = true;

		public static bool IsCursorVisible() => cursorVisible;

		public static void ShowCursor(bool visible)
		{
			cursorVisible = visible;
		}

		/// <summary>What the host reports: input from a device, a gamepad's input, a gamepad (un)plugged.</summary>
		public static void InputReceived(IInputDevice device) => OnInputReceived?.Invoke(device);

		public static void GamepadInputReceived(Gamepad.InputSource source, float value) => OnGamepadInputReceived?.Invoke(source, value);

		public static void GamepadConnection(int index, bool isConnected)
		{
			if (isConnected)
				connectedGamepads.Add(index);
			else
				connectedGamepads.Remove(index);
			OnGamepadConnection?.Invoke(isConnected);
		}

		public static event KeyboardEventHandler KeyboardWillShow;
		public static event KeyboardEventHandler KeyboardWillHide;

		public static void OnKeyboardWillShow(int screenWidth, int screenHeight, int x, int y, int width, int height)
		{
			KeyboardWillShow?.Invoke(null, new KeyboardEventArgs(screenWidth, screenHeight, x, y, width, height));
		}

		public static void OnKeyboardWillHide(int screenWidth, int screenHeight, int x, int y, int width, int height)
		{
			KeyboardWillHide?.Invoke(null, new KeyboardEventArgs(screenWidth, screenHeight, x, y, width, height));
		}
	}
}
