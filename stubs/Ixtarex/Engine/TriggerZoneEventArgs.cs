// Stand-in for the engine's triggers: the object that entered or left a trigger zone.
using System;

namespace Ixtarex.Engine
{
	public class TriggerZoneEventArgs : EventArgs
	{
		public TriggerZoneEventArgs(GameObject target)
		{
			GameObject = target;
		}

		public GameObject GameObject { get; private set; }
	}
}
