using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Which parts of the nav mesh each faction may walk: a permission closes nav mesh flags to a
	/// faction (in one area, or everywhere when it names none); the include flags of a query are
	/// all the flags the faction is not closed out of.
	/// </summary>
	[Component("Gameplay/Area Permission")]
	public class AreaPermissionComponent : Component
	{
		public class Permission
		{
			public FactionComponent Faction { get; set; }

			public string AreaName { get; set; }

			public int ExcludedFlags { get; set; }
		}

		public List<Permission> Permissions { get; set; } = new List<Permission>();

		public int GetAreaIncludeFlags(FactionComponent faction, string areaName = null)
		{
			int excluded = 0;
			foreach (Permission permission in Permissions)
				if (permission.Faction == faction && (permission.AreaName == null || permission.AreaName == areaName))
					excluded |= permission.ExcludedFlags;
			return ~excluded;
		}

		public int GetAreaIncludeFlags(CharacterComponent character, string areaName = null)
		{
			return GetAreaIncludeFlags(character?.Faction, areaName ?? FindContainingArea(character?.GameObject.WorldPosition ?? Vector3.Zero)?.AreaName);
		}

		/// <summary>
		/// The level's area that holds the position (null when none does).
		/// </summary>
		public AreaComponent FindContainingArea(Vector3 position)
		{
			return World.EnumerateActiveComponents<AreaComponent>().FirstOrDefault(a => a.Contains(position));
		}
	}
}
