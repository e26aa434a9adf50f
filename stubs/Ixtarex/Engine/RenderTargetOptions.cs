// Stand-in for the renderer: how a render target is created.
using System;

namespace Ixtarex.Engine
{
	[Flags]
	public enum RenderTargetOptions
	{
		None = 0,
		WithoutMips = 1,
		Manual = 2,
	}
}
