using System;

namespace Game
{
	/// <summary>
	/// A character died (the world hears of every death).
	/// </summary>
	public class CharacterDeathEventArgs : EventArgs
	{
		public CharacterComponent Character { get; set; }

		public DamageReceivedEventArgs Damage { get; set; }

		public Ixtarex.Engine.GameObject Killer => Damage?.Inflictor;
	}
}
