// Stand-in for the renderer's vertex layout: the field holds a vertex's position.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class VertexPositionAttribute : Attribute
	{
		public VertexPositionAttribute(int index = 0)
		{
			Index = index;
		}

		public int Index { get; private set; }
	}
}
