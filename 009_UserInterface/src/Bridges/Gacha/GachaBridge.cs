using Game;
using System;
using UserInterface.Managers;

namespace UserInterface.Bridges.Gacha
{
	/// <summary>
	/// The summons' state as the summon screen shows it.
	/// </summary>
	public class GachaBridge : Bridge
	{
		public GachaBridge(RootManager root) : base(root)
		{
		}

		/// <summary>
		/// True while a time-limited summon (an event's custom gacha) is running.
		/// </summary>
		public bool HasNewGachaAvailable()
		{
			GachaComponent gacha = Stage.World.GetGlobalComponent<GachaComponent>();
			return gacha != null && Profile != null && gacha.GetCustomGachas(Profile).Count > 0;
		}
	}
}
