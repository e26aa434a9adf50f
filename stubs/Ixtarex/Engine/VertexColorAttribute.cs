// Stand-in for the renderer's vertex layout: the field holds a vertex's colour (by channel index).
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class VertexColorAttribute : Attribute
	{
		public VertexColorAttribute(int index = 0)
		{
			Index = index;
		}

		public int Index { get; private set; }
	}
}
