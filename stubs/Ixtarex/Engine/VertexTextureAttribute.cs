// Stand-in for the renderer's vertex layout: the field holds a vertex's texture coordinates (by channel index).
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class VertexTextureAttribute : Attribute
	{
		public VertexTextureAttribute(int index = 0)
		{
			Index = index;
		}

		public int Index { get; private set; }
	}
}
