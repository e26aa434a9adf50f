// Stand-in for the engine runtime: the frame tick, told once a frame (the UI's frames run it).
using System;

namespace Ixtarex.Engine
{
	public class Ticker
	{
		public static Ticker Instance { get; } = new Ticker();

		public event EventHandler Tick;

		/// <summary>One frame went by.</summary>
		public void OnTick()
		{
			Tick?.Invoke(this, EventArgs.Empty);
		}
	}
}
