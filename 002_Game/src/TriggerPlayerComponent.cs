using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A trigger that watches the players' characters (its zone is the subclass's).
	/// </summary>
	public abstract class TriggerPlayerComponent : TriggerComponent
	{
		protected override IEnumerable<GameObject> GetTargets()
		{
			return World.EnumerateActiveComponents<CharacterComponent>().Where(c => c.IsPlayer && !c.IsDead).Select(c => c.GameObject);
		}
	}
}
