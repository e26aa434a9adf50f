using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A character's heal landed: how much health it gave back to the receiver.
	/// </summary>
	public class HealDealtEventArgs : EventArgs
	{
		public float Amount { get; set; }

		public GameObject Healer { get; set; }

		public GameObject Receiver { get; set; }
	}
}
