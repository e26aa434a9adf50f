// Stand-in for the renderer: how a mesh part built from code is kept (updated by the code or not).
using System;

namespace Ixtarex.Engine
{
	[Flags]
	public enum MeshOptions
	{
		None = 0,
		Manual = 1,
	}
}
