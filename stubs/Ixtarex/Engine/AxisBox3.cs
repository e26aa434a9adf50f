// Stand-in for the engine's math: an axis-aligned box, by its corners.
namespace Ixtarex.Engine
{
	public struct AxisBox3
	{
		public AxisBox3(Vector3 min, Vector3 max)
		{
			Min = min;
			Max = max;
		}

		public Vector3 Min { get; set; }

		public Vector3 Max { get; set; }

		// The box's size on each axis.
		public Vector3 Extent => Max - Min;

		public static AxisBox3 FromPointSize(Vector3 center, Vector3 size)
		{
			return new AxisBox3(center - size * 0.5f, center + size * 0.5f);
		}

		public static AxisBox3 FromPointSize(Vector3 center, float size)
		{
			return FromPointSize(center, new Vector3(size, size, size));
		}

		public bool Intersects(AxisBox3 other)
		{
			return Min.X <= other.Max.X && Max.X >= other.Min.X
				&& Min.Y <= other.Max.Y && Max.Y >= other.Min.Y
				&& Min.Z <= other.Max.Z && Max.Z >= other.Min.Z;
		}
	}
}
