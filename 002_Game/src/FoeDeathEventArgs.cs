using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// One of a character's foes died.
	/// </summary>
	public class FoeDeathEventArgs : EventArgs
	{
		public GameObject Foe { get; set; }

		public DamageReceivedEventArgs Damage { get; set; }
	}
}
