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
