// Stand-in for the engine runtime's input: the mouse, with its wheel, position and buttons (no
// device here: all stay at rest unless set).
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class Mouse
	{
		public enum Button
		{
			Left,
			Right,
			Middle
		}

		private readonly HashSet<Button> _down = new HashSet<Button>();

		public float Wheel { get; set; }
		public Vector2 Position { get; set; }

		// Whether the button is held now.
		public bool IsDown(Button button) => _down.Contains(button);

		// The device's report of a button going down or up.
		public void SetDown(Button button, bool down)
		{
			if (down) _down.Add(button);
			else _down.Remove(button);
		}
	}
}
