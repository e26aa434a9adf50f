using System;

namespace Game
{
	/// <summary>
	/// Base of the events a zone raises.
	/// </summary>
	public class ZoneEventArgs : EventArgs
	{
	}
}
