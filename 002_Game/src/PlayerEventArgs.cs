using System;

namespace Game
{
	/// <summary>
	/// A player of a match was created or destroyed.
	/// </summary>
	public class PlayerEventArgs : EventArgs
	{
		public PlayerComponent Player { get; set; }
	}
}
