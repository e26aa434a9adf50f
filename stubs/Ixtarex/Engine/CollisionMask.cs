// Stand-in for the engine runtime's physics: the kinds of collider a collision test looks for.
using System;

namespace Ixtarex.Engine
{
	[Flags]
	public enum CollisionMask
	{
		None = 0,
		Terrain = 1,
		Floor = 2,
		Wall = 4,
		Character = 8,
		All = ~0,
	}
}
