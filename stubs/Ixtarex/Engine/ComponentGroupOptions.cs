// Stand-in for the engine runtime's component model: how a group of components is gathered.
using System;

namespace Ixtarex.Engine
{
	[Flags]
	public enum ComponentGroupOptions
	{
		NONE = 0,
		None = NONE,
		IncludeLocalComponents = 1,
		UpdateDirtyAttributes = 2,
	}
}
