using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A character was brought back to life by another (the world hears of every revive).
	/// </summary>
	public class AnyRevivedCharacterEventArgs : EventArgs
	{
		public GameObject Reviver { get; set; }

		public GameObject Revived { get; set; }
	}
}
