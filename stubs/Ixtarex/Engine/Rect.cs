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
	}
}
