using System;
using Ixtarex.Engine;

using Ixtarex;

namespace Game
{
	public class ZonePresenceEventArgs : ZoneEventArgs
	{
		public GameObject Object {
			get; 
			set;
		}

		/// <summary>
		/// Sets nothing, so callers must assign Object through its public setter.
		/// </summary>
		public ZonePresenceEventArgs()
		{
		}
	}
}
