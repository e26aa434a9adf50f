using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Keeps a buff that resists death on the characters that got it: it remembers them by their
	/// spawn info, and a character that comes back (respawns) without the buff gets it again.
	/// </summary>
	[Component("Skill/Permanent Buff Manager")]
	public class PermanentBuffManagerComponent : Component
	{
		readonly HashSet<CharacterSpawnInfo> tracked = new HashSet<CharacterSpawnInfo>();

		public BuffData BuffData { get; set; }

		internal void NotifyTrackedBuffAdded(CharacterComponent character)
		{
			tracked.Add(character.SpawnInfo);
		}

		internal void NotifyTrackedBuffRemoved(CharacterComponent character)
		{
			tracked.Remove(character.SpawnInfo);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (BuffData == null || tracked.Count == 0)
				return;
			foreach (CharacterComponent character in World.EnumerateActiveComponents<CharacterComponent>().ToList())
			{
				if (character.SpawnInfo == null || !tracked.Contains(character.SpawnInfo) || character.IsDead)
					continue;
				BuffComponent buff = character.Buff;
				if (buff != null && !buff.IsBuffActive(BuffData))
					buff.AddBuff(BuffData, true);
			}
		}
	}
}
