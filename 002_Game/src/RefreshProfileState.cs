using System;

namespace Game
{
	/// <summary>
	/// The parts of the profile the client should read again from the server.
	/// </summary>
	[Flags]
	public enum RefreshProfileState
	{
		None = 0,
		CounterStuff = 1
	}
}
