// Stand-in for the engine runtime's math: a 3D line segment between two points.
namespace Ixtarex.Engine
{
	public struct Segment3
	{
		public Vector3 Start;
		public Vector3 End;

		public Segment3(Vector3 start, Vector3 end)
		{
			Start = start;
			End = end;
		}

		public Vector3 NearestPointToPosition(Vector3 position)
		{
			Vector3 direction = End - Start;
			float lengthSq = Vector3.Dot(direction, direction);
			float t = lengthSq <= 0 ? 0 : System.Math.Clamp(Vector3.Dot(position - Start, direction) / lengthSq, 0f, 1f);
			return Start + direction * t;
		}
	}
}
