// Stand-in for the engine's math: a rectangle on a plane, by its corners.
namespace Ixtarex.Engine
{
	public struct Rect
	{
		public Rect(float x, float y, float width, float height)
		{
			Min = new Vector2(x, y);
			Max = new Vector2(x + width, y + height);
		}

		public Rect(Vector2 min, Vector2 max)
		{
			Min = min;
			Max = max;
		}

		public Vector2 Min { get; set; }

		public Vector2 Max { get; set; }

		public float Width => Max.X - Min.X;

		public float Height => Max.Y - Min.Y;

		public bool Contains(Vector2 point) => point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y;

		// Whether the segment has a point in the rectangle (the segment is clipped to each side in turn).
		public bool Intersects(Line2 line)
		{
			float t0 = 0, t1 = 1;
			Vector2 d = line.End - line.Start;
			float[] p = { -d.X, d.X, -d.Y, d.Y };
			float[] q = { line.Start.X - Min.X, Max.X - line.Start.X, line.Start.Y - Min.Y, Max.Y - line.Start.Y };
			for (int i = 0; i < 4; i++)
			{
				if (p[i] == 0)
				{
					if (q[i] < 0)
						return false;
				}
				else
				{
					float t = q[i] / p[i];
					if (p[i] < 0)
						t0 = System.Math.Max(t0, t);
					else
						t1 = System.Math.Min(t1, t);
					if (t0 > t1)
						return false;
				}
			}
			return true;
		}
	}
}
