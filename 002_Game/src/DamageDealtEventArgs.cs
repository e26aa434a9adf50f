using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A character's hit landed: how much health it took from the receiver.
	/// </summary>
	public class DamageDealtEventArgs : EventArgs
	{
		public float Amount { get; set; }

		public GameObject Inflictor { get; set; }

		public GameObject Receiver { get; set; }
	}
}
