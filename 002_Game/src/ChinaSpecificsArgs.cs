using System;

namespace Game
{
	/// <summary>
	/// The notice board's new data finished loading (ChinaSpecificsComponent.LoadNoticeboadDoneEvent).
	/// </summary>
	public class ChinaSpecificsArgs : EventArgs
	{
	}
}
