// Stand-in for the renderer: the vertex streams of a mesh.
using System;

namespace Ixtarex.Engine
{
	[Flags]
	public enum VertexAttributes
	{
		None = 0,
		Position = 1,
		Normal = 2,
		Color0 = 4,
		Color1 = 8,
		TexCoord0 = 16,
	}
}
