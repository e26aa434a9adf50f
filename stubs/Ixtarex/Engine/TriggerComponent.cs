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

		// The objects a trigger watches, and whether a position is in its zone: each frame the watched
		// objects that are in enter, and those that left (or are no longer watched) leave.
		protected virtual IEnumerable<GameObject> GetTargets() => System.Linq.Enumerable.Empty<GameObject>();

		protected virtual bool IsInZone(Vector3 position) => false;

		public override void OnUpdate()
		{
			base.OnUpdate();
			HashSet<GameObject> targets = new HashSet<GameObject>(GetTargets());
			foreach (GameObject target in targets)
			{
				if (IsInZone(target.WorldPosition))
					Enter(target);
				else
					Leave(target);
			}
			foreach (GameObject target in System.Linq.Enumerable.ToList(inside))
				if (!targets.Contains(target))
					Leave(target);
		}
	}
}
