// Stand-in for the engine runtime's math: a line segment in 3D.
namespace Ixtarex.Engine
{
	public struct Line3
	{
		public Vector3 Start;
		public Vector3 End;

		public static Line3 FromPoints(Vector3 start, Vector3 end) => new Line3 { Start = start, End = end };
	}
}
