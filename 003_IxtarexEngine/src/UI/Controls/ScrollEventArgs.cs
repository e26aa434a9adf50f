using System;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>A list's scroll: how far its items moved.</summary>
	public class ScrollEventArgs : EventArgs
	{
		public Vector2 Delta { get; }

		public ScrollEventArgs(Vector2 delta)
		{
			Delta = delta;
		}
	}
}
