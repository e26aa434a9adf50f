using System;
using Game;

namespace UserInterface.Bridges.LiveOps
{
	/// <summary>
	/// An ad's pointcut and the state its ad is in now.
	/// </summary>
	public class AdsStateEventArgs : EventArgs
	{
		public string Pointcut { get; private set; }

		public GameAdsComponent.AdState State { get; private set; }

		public AdsStateEventArgs(string pointcut, GameAdsComponent.AdState state)
		{
			Pointcut = pointcut;
			State = state;
		}
	}
}
