/*
 * Event data for a received hit: its amount, who dealt it and who took it.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
	public class DamageReceivedEventArgs : EventArgs
	{
		public float Amount { get; set; }

		public GameObject Inflictor { get; set; }

		public GameObject Receiver { get; set; }
	}
}
