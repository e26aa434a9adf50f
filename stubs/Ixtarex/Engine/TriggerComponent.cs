// Stand-in for the engine's triggers: a zone that reports the objects entering and leaving it (no physics here:
// the reports come from whoever calls Enter and Leave).
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class TriggerComponent : Component
	{
		readonly HashSet<GameObject> inside = new HashSet<GameObject>();

		public event EventHandler<TriggerZoneEventArgs> Entered;

		public event EventHandler<TriggerZoneEventArgs> Left;

		public IEnumerable<GameObject> Inside => inside;

		public void Enter(GameObject target)
		{
			if (inside.Add(target))
				Entered?.Invoke(this, new TriggerZoneEventArgs(target));
		}

		public void Leave(GameObject target)
		{
			if (inside.Remove(target))
				Left?.Invoke(this, new TriggerZoneEventArgs(target));
		}
	}
}
