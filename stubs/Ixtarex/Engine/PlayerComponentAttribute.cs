// Stand-in for the engine runtime's component model: marks a component kind that a player's
// object may hold, with where it shows (its visibility).
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class PlayerComponentAttribute : Attribute
	{
		public PlayerComponentAttribute(PlayerComponentVisibility visibility)
		{
			Visibility = visibility;
		}

		public PlayerComponentVisibility Visibility { get; private set; }
	}
}
