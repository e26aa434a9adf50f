using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A fight of a level made of waves (the wave components under it): it runs them one after
	/// the other, tells of their pawns, and wakes them up when it is told to.
	/// </summary>
	[Component("Gameplay/Encounter")]
	public partial class EncounterComponent : TableComponent, IWakeUpTransmitter
	{
		bool shouldWakeUp;

		/// <summary>
		/// The spawn table its waves read when they name none.
		/// </summary>
		public string Table { get; set; }

		/// <summary>
		/// Set to wake the encounter's pawns up (a listener clears it once it has reacted).
		/// </summary>
		public bool ShouldWakeUp
		{
			get { return shouldWakeUp; }
			set
			{
				if (shouldWakeUp == value)
					return;
				shouldWakeUp = value;
				if (value)
					WakeUpEvent?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler WakeUpEvent;

		public event EventHandler AllWavesCompletedEvent;
	}
}
