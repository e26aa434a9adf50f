// Stand-in for the engine's math: an axis-aligned 2D box between two corners.
namespace Ixtarex.Engine
{
	public struct AxisBox2
	{
		public Vector2 MinEdge;
		public Vector2 MaxEdge;

		public AxisBox2(Vector2 minEdge, Vector2 maxEdge)
		{
			MinEdge = minEdge;
			MaxEdge = maxEdge;
		}

		public Vector2 Center => new Vector2((MinEdge.X + MaxEdge.X) / 2, (MinEdge.Y + MaxEdge.Y) / 2);

		public bool Contains(Vector2 point) => point.X >= MinEdge.X && point.X <= MaxEdge.X && point.Y >= MinEdge.Y && point.Y <= MaxEdge.Y;
	}
}
